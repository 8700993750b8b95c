using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 整篇txt的分页内容
    /// </summary>
    public class TextPagesObject
    {
        public TextPagesObject()
        {
            Pages = new List<JToken>();
        }

        public TextPagesObject(JToken pages)
        {
            // For an array each element becomes one page; a null pages argument throws.
            Pages = pages.Children().ToList();
        }

        public List<JToken> Pages { get; set; }

        public void clear()
        {
            Pages.Clear();
        }
    }
}
