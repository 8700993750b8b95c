/*
 * Reads the name, text and enlarge flag of a legal code from JSON into a CodexRetrieveMessage,
 * reporting failure as false instead of throwing.
 */
using System;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 法典消息对象
    /// 包含法典名字，法典内容，法典在大屏展示的最大最小化
    /// </summary>
    public class CodexRetrieveMessage
    {
        public CodexRetrieveMessage()
        {
        }

        /// <summary>
        /// 将json对象转换为法典消息对象
        /// </summary>
        /// <param name="json"></param>
        /// <param name="crm"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out CodexRetrieveMessage crm)
        {
            crm = new CodexRetrieveMessage();
            try
            {
                // Keys are matched exactly, capital letters included. A missing CodeName or
                // CodeText gives null and a missing Enlarge gives false, and both still return
                // true; a value that cannot be converted throws and is caught.
                crm.CodeName = json.Value<string>("CodeName");
                crm.CodeText = json.Value<string>("CodeText");
                crm.Enlarge = json.Value<bool>("Enlarge");
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 法典名称
        /// </summary>
        public string CodeName
        { get; set; }

        /// <summary>
        /// 法典内容
        /// </summary>
        public string CodeText
        { get; set; }

        /// <summary>
        /// 法典显示
        /// </summary>
        public bool Enlarge
        { get; set; }

    }
}
