/*
 * Represents one legal article with its annotations and some UI display state. The JToken
 * constructor and TryParseLegalArticle fill the same fields from the same keys; the second reuses
 * an existing instance. Both need every article key to be present, since a missing one throws.
 * IsShowDetail, LegalBackGround and LegalBorderColor call RaisePropertyChanged only when their
 * value changes, while the other properties are plain. The JsonProperty names match the keys read
 * by hand, so serialising the object writes them back under the same names.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 法条对象
    /// </summary>
    public class LegalArticle : NotificationObject
    {
        /// <summary>
        /// The annotation list starts empty so callers can add to it without a null check.
        /// </summary>
        public LegalArticle()
        {
            LegalInterpretationList = new List<LegalInterpretation>();
        }

        /// <summary>
        /// gid, pdate, articleID, fdate, name and content must all be present, or Value throws on
        /// the null token and the exception leaves this constructor. twsyVoList is optional, and
        /// each of its entries becomes a LegalInterpretation in JSON order.
        /// </summary>
        public LegalArticle(JToken jToken)
        {
            LegalInterpretationList = new List<LegalInterpretation>();
            GId = jToken["gid"].Value<string>();
            Pdate = jToken["pdate"].Value<string>();
            ArticleID = jToken["articleID"].Value<string>();
            Fdate = jToken["fdate"].Value<string>();
            Name = jToken["name"].Value<string>();
            Content = jToken["content"].Value<string>();
            if (jToken["twsyVoList"] != null && jToken["twsyVoList"].HasValues)
            {
                foreach (JToken twsyVoList in jToken["twsyVoList"])
                {
                    LegalInterpretation legalInterpretation = new LegalInterpretation(twsyVoList);
                    LegalInterpretationList.Add(legalInterpretation);
                }
            }
        }

        /// <summary>
        /// Replaces the annotation list before reading, so a second call on the same instance drops
        /// the earlier annotations instead of appending to them. A missing key throws part way
        /// through, and the fields already read stay overwritten.
        /// </summary>
        public void TryParseLegalArticle(JToken jToken)
        {
            LegalInterpretationList = new List<LegalInterpretation>();
            GId = jToken["gid"].Value<string>();
            Pdate = jToken["pdate"].Value<string>();
            ArticleID = jToken["articleID"].Value<string>();
            Fdate = jToken["fdate"].Value<string>();
            Name = jToken["name"].Value<string>();
            Content = jToken["content"].Value<string>();
            if (jToken["twsyVoList"] != null && jToken["twsyVoList"].HasValues)
            {
                foreach (JToken twsyVoList in jToken["twsyVoList"])
                {
                    LegalInterpretation legalInterpretation = new LegalInterpretation(twsyVoList);
                    LegalInterpretationList.Add(legalInterpretation);
                }
            }
        }


        /// <summary>
        /// Id
        /// </summary>
        [JsonProperty("gid")]
        public string GId { get; set; }

        /// <summary>
        /// 生效日期
        /// </summary>
        [JsonProperty("pdate")]
        public string Pdate { get; set; }

        /// <summary>
        /// ArticleId
        /// </summary>
        [JsonProperty("articleID")]
        public string ArticleID { get; set; }

        /// <summary>
        /// 废弃日期
        /// </summary>
        [JsonProperty("fdate")]
        public string Fdate { get; set; }

        /// <summary>
        /// 条数——名字
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 法条内容
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }


        /// <summary>
        /// id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 法条全称
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// 侧边栏展示
        /// </summary>
        [JsonProperty("twsyVoList")]
        public List<LegalInterpretation> LegalInterpretationList { get; set; }

        //UI交互
        private bool isShowDetail;
        /// <summary>
        /// Assigning the current value again raises nothing; only a real change stores the new
        /// value and calls RaisePropertyChanged.
        /// </summary>
        public bool IsShowDetail
        {
            get { return isShowDetail; }
            set
            {
                if (isShowDetail != value)
                {
                    isShowDetail = value;
                    RaisePropertyChanged("IsShowDetail");
                }
            }
        }

        private string legalBackGround;
        /// <summary>
        /// Strings are compared by value here, so assigning an equal string raises no notification.
        /// </summary>
        public string LegalBackGround
        {
            get { return legalBackGround; }
            set
            {
                if (legalBackGround != value)
                {
                    legalBackGround = value;
                    // The name passed here is the property name "LegalBackGround", so bindings
                    // that listen by property name are notified.
                    RaisePropertyChanged("LegalBackGround");
                }
            }
        }

        private string legalBorderColor;
        /// <summary>
        /// Follows the same change-only rule as the two properties above.
        /// </summary>
        public string LegalBorderColor
        {
            get { return legalBorderColor; }
            set
            {
                if (legalBorderColor != value)
                {
                    legalBorderColor = value;
                    // The property name "LegalBorderColor" is passed here as well.
                    RaisePropertyChanged("LegalBorderColor");
                }
            }
        }

        /// <summary>
        /// 法条一半长度的简称 兼容PC端法条解析
        /// </summary>
        public string PartFullName { get; set; }

        /// <summary>
        /// 法条一半长度的内容 兼容PC端法条解析
        /// </summary>
        public string PartContent { get; set; }
    }
}
