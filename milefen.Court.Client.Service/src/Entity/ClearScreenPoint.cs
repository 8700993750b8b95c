/*
 * Holds a section, a position and a full-text position read from a JSON token. clear() returns all
 * three to 0.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class ClearScreenPoint
    {
        public ClearScreenPoint()
        {

        }

        public ClearScreenPoint(JToken jToken)
        {
            // Any failure is swallowed. A missing key stops the assignments at that point, so
            // earlier values are kept and later ones stay 0.
            try
            {
                Section = jToken["section"].Value<int>();
                Pos = jToken["pos"].Value<int>();
                PosByFullText = jToken["posByFullText"].Value<int>();
            }
            catch
            {

            }
        }

        public int Section { get; set; }
        public int Pos { get; set; }

        public int PosByFullText { get; set; }

        public void clear()
        {
            Section = 0;
            Pos = 0;
            PosByFullText = 0;
        }
    }
}
