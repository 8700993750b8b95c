/*
 * Parses a law and its articles from JSON: the law name, the article id and, under legalArticleVo,
 * a list of LegalArticle objects.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class LegalMessage
    {
        public LegalMessage()
        {
            LegalArticleList = new List<LegalArticle>();
        }

        /// <summary>
        /// 将json对象装换为legalMessage对象
        /// </summary> 
        /// <param name="json"></param>
        /// <param name="lm"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out LegalMessage lm)
        {
            // lm always comes back non-null with a list, so a false result still leaves an object,
            // possibly partly filled.
            lm = new LegalMessage();
            try
            {
                lm.LegalName = json.Value<string>("legal");
                lm.ArticleId = json.Value<string>("articleID");
                // legalArticleVo is optional. An entry missing any article key throws inside the
                // LegalArticle constructor, and the whole parse returns false, keeping the
                // articles added before that entry.
                if (json["legalArticleVo"] != null && json["legalArticleVo"].HasValues)
                {
                    foreach (JToken legalToken in json["legalArticleVo"])
                    {
                        LegalArticle legalArticle = new LegalArticle(legalToken);
                        lm.LegalArticleList.Add(legalArticle);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 一部法律名称
        /// </summary>
        [JsonProperty("legal")]
        public string LegalName
        { get; set; }

        /// <summary>
        /// 大屏播放时，一部法律或一部法律下某一法条的Id
        /// </summary>
        [JsonProperty("articleID")]
        public string ArticleId
        { get; set; }

        /// <summary>
        /// 法律下所有法条
        /// </summary>
        [JsonProperty("legalArticleVo")]
        public List<LegalArticle> LegalArticleList
        { get; set; }
    }
}
