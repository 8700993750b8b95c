/*
 * Data holder for a list of hot words; the constructor does not create the list, so it stays null
 * until set.
 */
using System.Collections.Generic;
using milefen.Court.Client.Service.Entity;
namespace milefen.Court.Client.Service.Entity
{
    public class HotWordsMessage
    {
        public HotWordsMessage()
        {
        }
        /// <summary>
        /// 热词
        /// </summary>
        public List<string> HotWords { get; set; }
    }
}
