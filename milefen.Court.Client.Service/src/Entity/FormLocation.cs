/*
 * Plain holder for an X and Y position plus a width and height, with no parsing of its own.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class FormLocation
    {
        public int LocationX { set; get; }
        public int LocationY { set; get; }
        public int Width { set; get; }
        public int Height { set; get; }
    }
}
