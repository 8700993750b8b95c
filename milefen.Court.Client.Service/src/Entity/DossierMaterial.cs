/*
 * Parses a paged dossier listing from JSON. TryParse copies the paging fields as strings and
 * builds one Pages entry for each element of the pages array. A missing field or a non-iterable
 * pages value falls into the catch, and TryParse then returns false.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace milefen.Court.Client.Service.Entity
{
    public class DossierMaterial
    {
        /// <summary>
        /// Starts with an empty list, so a default instance never has a null Pages.
        /// </summary>
        public DossierMaterial()
        {
            Pages = new List<Pages>();
        }

        public static bool TryParse(JObject obj, out DossierMaterial dm)
        {
            // Created before the try, so on failure dm is a partly filled object rather than null.
            // For example, if totalPage is missing, PageNumber, PageSize and TotalSize are already
            // set.
            dm = new DossierMaterial();
            try
            {
                dm.PageNumber = obj["pageNumber"].Value<string>();
                dm.PageSize = obj["pageSize"].Value<string>();
                dm.TotalSize = obj["totalSize"].Value<string>();
                dm.TotalPage = obj["totalPage"].Value<string>();
                dm.PageNumber = obj["pageNumber"].Value<string>();
                dm.Pages = new List<Pages>();
                // A missing "pages" key throws here, and TryParse returns false.
                foreach (JToken item in obj["pages"])
                {
                    Pages p = new Pages(item);
                    dm.Pages.Add(p);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 分页号
        /// </summary>
        public string PageNumber { get; set; }

        /// <summary>
        /// 每页条数
        /// </summary>
        public string PageSize { get; set; }

        /// <summary>
        /// 总条数
        /// </summary>
        public string TotalSize { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public string TotalPage { get; set; }

        public List<Pages> Pages { get; set; }

    }

    public class Pages
    {
        private string Jzid;
        private string File;

        /// <summary>
        /// Reads jzid and file from one list element; a missing key throws, and TryParse catches
        /// that.
        /// </summary>
        public Pages(JToken token)
        {
            Jzid = token["jzid"].Value<string>();
            File = token["file"].Value<string>();
        }
    }
}
