/*
 * Parses a handwriting message into a base64 picture string, a page number, an identifier and a
 * flag, each read by its exact key name from the JSON.
 */
using System;
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 手写数据对象
    /// </summary>
    public class HandWritingMessage
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public HandWritingMessage()
        {
        }

        /// <summary>
        /// 将json对象转为手写数据对象
        /// </summary>
        /// <param name="json"></param>
        /// <param name="hwm"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out HandWritingMessage hwm)
        {
            hwm = new HandWritingMessage();
            try
            {
                // Missing string keys give null, a missing PageNum gives 0 and a missing IsJuror
                // gives false, and all of these still return true; only a value that fails to
                // convert, such as text in PageNum, makes the method return false.
                hwm.PicString = json.Value<string>("PicString");
                hwm.PageNum = json.Value<int>("PageNum");
                hwm.GuId = json.Value<string>("GuId");
                hwm.IsJuror = json.Value<bool>("IsJuror");//是否是自由心证
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 手写base64字符串
        /// </summary>
        public string PicString
        { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        public int PageNum
        { get; set; }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public string GuId
        { get; set; }

        /// <summary>
        /// 是否是自由心证
        /// </summary>
        public bool IsJuror
        { get; set; }
    }
}
