/*
 * Describes a cursor position in text: paragraph, page, location in the list, text content and
 * selection length. The JToken constructor reads each key only when it is present, so missing keys
 * leave 0 or null instead of failing.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    public class TextCursorLocationObject
    {

        public TextCursorLocationObject()
        {
            
        }

        /// <summary>
        /// Runs the JToken constructor first, then sets IsSameParagraph from the extra argument.
        /// </summary>
        public TextCursorLocationObject(JToken jToken,int IsSamePara):this(jToken)
        {
            IsSameParagraph = IsSamePara;
        }

        /// <summary>
        /// A present key whose value cannot be converted still throws, and nothing in this
        /// constructor catches it.
        /// </summary>
        public TextCursorLocationObject(JToken jToken)
        {
            if (jToken["paragraph"] != null)
            {
                Paragraph = jToken["paragraph"].Value<int>();
            }
            if (jToken["page"] != null)
            {
                Page = jToken["page"].Value<int>();
            }
            if (jToken["location"] != null)
            {
                Location = jToken["location"].Value<int>();
            }
            if (jToken["content"] != null)
            {
                Contenet = jToken["content"].Value<string>();
            }
            // A missing SelectionLength is set to 0 explicitly, so both branches leave a defined
            // value.
            if (jToken["SelectionLength"] != null)
            {
                SelectionLength = jToken["SelectionLength"].Value<int>();
            }
            else
                SelectionLength = 0;
        }
        /// <summary>
        /// 段落号
        /// </summary>
        public int Paragraph
        { get; set; }
        /// <summary>
        /// 页号
        /// </summary>
        public int Page
        { get; set; }
        /// <summary>
        /// 列表中位置
        /// </summary>
        public int Location
        { get; set; }

       
        /// <summary>
        /// 具体文字内容
        /// </summary>
        public string Contenet
        { get; set; }

        /// <summary>
        /// Set only by the two-argument constructor; the JToken constructor leaves it at 0.
        /// </summary>
        public int IsSameParagraph
        { get; set; }

        /// <summary>
        /// PGS2txt时用到的段号
        /// </summary>
        public int PgsParagraph 
        { get; set; }
        //光标跟随设置时使用
        public int SelectionLength { get; set; }

    }
}
