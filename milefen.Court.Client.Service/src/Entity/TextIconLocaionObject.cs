/*
 * Reads an icon position from JSON, taking each key only when it is present, and flags an empty
 * position as a stop of transcription.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    //文本图标对象（srt和txt文件中图标坐标）
    public class TextIconLocaionObject
    {
        /// <summary>
        /// The parameterless constructor leaves IsTransforStop false.
        /// </summary>
        public TextIconLocaionObject()
        { 
        }

        public TextIconLocaionObject(JToken jToken)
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
                Content = jToken["content"].Value<string>();
            }

            // When paragraph and location are both 0 and content is null or empty, IsTransforStop
            // becomes true. A missing key counts the same as 0 or empty, and page is not checked,
            // so a token holding only page 5 still marks a stop.
            if (Paragraph == 0 && Location == 0 && string.IsNullOrEmpty(Content))
            {
                IsTransforStop = true;
            }
        }

        /// <summary>
        /// 段号
        /// </summary>
        public int Paragraph
        { get; set; }

        /// <summary>
        /// 页号
        /// </summary>
        public int Page
        { get; set; }

        /// <summary>
        /// 坐标
        /// </summary>
        public int Location
        { get; set; }

        /// <summary>
        /// PGS语音转写消息
        /// </summary>
        public string PGSMessage
        { get; set; }

        /// <summary>
        /// 文本信息
        /// </summary>
        public string Content
        { get; set; }

        /// <summary>
        /// 表示是否停止文字转写
        /// </summary>
        public bool IsTransforStop
        { get; set; }
    }
}
