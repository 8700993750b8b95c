/*
 * Holds a whole text document as paragraph and page counts, its pages and a clear-screen point.
 * TryParse builds it from JSON, filling only the parts whose keys are present, and it logs any
 * exception and returns false. clear resets the object so it can be reused.
 */
using milefen.Court.Client.Core;
using Newtonsoft.Json.Linq;
using System;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 整篇txt对象
    /// </summary>
    public class TextFullObject
    {
        public TextFullObject()
        {
            // Both nested objects start non-null, so clear can call into them and a parse that
            // skips pages or clearIconPoint still leaves usable objects.
            TextPagesObject = new TextPagesObject();
            ClearScreenPoint = new ClearScreenPoint();
            
        }

        /// <summary>
        /// 将json对象装换为整篇对象
        /// </summary>
        /// <param name="json"></param>
        /// <param name="tf"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out TextFullObject tf)
        {
            tf = new TextFullObject();
            // A null json returns false before the try, with tf already set to a fresh object.
            if (json == null)
                return false;

            try
            {
                if (json["allparagraph"] != null)
                {
                    tf.Allparagraph = json.Value<int>("allparagraph");
                }

                if (json["allpage"] != null)
                {
                    tf.Allpage = json.Value<int>("allpage");
                }

                // pages is used only when present and non-empty; otherwise the empty
                // TextPagesObject from the constructor remains.
                if (json["pages"] != null && json["pages"].HasValues)
                {
                    TextPagesObject textpage = new TextPagesObject(json["pages"]);
                    tf.TextPagesObject = textpage;
                }

                //加载清除屏显
                if (json["clearIconPoint"] != null && json["clearIconPoint"].HasValues)
                {
                    ClearScreenPoint clearScreenPoint = new ClearScreenPoint(json["clearIconPoint"]);
                    tf.ClearScreenPoint = clearScreenPoint;
                }

                return true;
            }
            catch(Exception ex)
            {
                // Failures are logged through LogManager before false is returned.
                LogManager.SystemLogger.Error(ex, "TextFullObject.TryParse error");
                return false;
            }
        }

        public int Allparagraph
        { get; set; }
        public int Allpage
        { get; set; }

        public TextPagesObject TextPagesObject {get;set;}

        /// <summary>
        /// 大屏同步画笔所在位置对象
        /// </summary>
        public ClearScreenPoint ClearScreenPoint { get; set; }

        /// <summary>
        /// 清空
        /// </summary>
        public void clear()
        {
            // Zeroes the counts and clears the nested objects in place rather than replacing them,
            // so the same instances are kept.
            this.Allparagraph = 0;
            this.Allpage = 0;
            this.TextPagesObject.clear();
            this.ClearScreenPoint.clear();

        }

    }
}
