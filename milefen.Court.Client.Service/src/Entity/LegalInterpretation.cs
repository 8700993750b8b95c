/*
 * Holds one annotation of a legal article, read from keys prefixed with twsy_; the JsonProperty
 * names reuse those keys, so serialising writes the same shape.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 法条注释
    /// </summary>
    public class LegalInterpretation
    {
        public LegalInterpretation()
        { 
        }

        /// <summary>
        /// All five keys must exist, since a missing one makes Value throw on a null token;
        /// LegalArticle does not catch that exception, so it passes up to its own caller.
        /// </summary>
        public LegalInterpretation(JToken jToken)
        {
            Content = jToken["twsy_content"].Value<string>();
            Id = jToken["twsy_id"].Value<string>();
            Title = jToken["twsy_title"].Value<string>();
            Author = jToken["twsy_author"].Value<string>();
            Comefrom = jToken["twsy_comefrom"].Value<string>();
        }

        /// <summary>
        /// 法条注解解析内容
        /// </summary>
        [JsonProperty("twsy_content")]
        public string Content
        { get; set; }

        /// <summary>
        /// 法条注解id
        /// </summary>
        [JsonProperty("twsy_id")]
        public string Id
        { get; set; }

        /// <summary>
        ///法条注解标题 
        /// </summary>
        [JsonProperty("twsy_title")]
        public string Title
        { get; set; }

        /// <summary>
        /// 法条注解发表者
        /// </summary>
        [JsonProperty("twsy_author")]
        public string Author
        { get; set; }

        /// <summary>
        /// 法条注解发来源
        /// </summary>
        [JsonProperty("twsy_comefrom")]
        public string Comefrom
        { get; set; }
    }
}
