/*
 * Describes a screen-share message: court, meeting, topic and evidence ids, the operator, a page
 * and file name, a capture time and a picture string. TryParse fills seven of these from JSON and
 * leaves CourtId, MeetingId and Time null, so a caller that needs them must set them itself.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 屏幕共享消息
    /// </summary>
    public class ScreenShareMessage
    {
        /// <summary>
        /// 法院Id
        /// </summary>
        public string CourtId { get; set; }

        /// <summary>
        /// 庭审Id
        /// </summary>
        public string MeetingId { get; set; }

        /// <summary>
        /// 字符串数据集合
        /// </summary>
        public string PicString
        {
            get;
            set;
        }

        /// <summary>
        /// 截图时间
        /// </summary>
        public string Time
        {
            get;
            set;
        }

        /// <summary>
        /// 操作者Id
        /// </summary>
        public string UserId
        {
            get;
            set;
        }

        /// <summary>
        /// 操作人名称
        /// </summary>
        public string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// 页号
        /// </summary>
        public string Page
        {
            get;
            set;
        }

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName
        {
            get;
            set;
        }

        /// <summary>
        /// 案件Id
        /// </summary>
        public string TopicId
        {
            get;
            set;
        }

        /// <summary>
        /// 举证Id
        /// </summary>
        public string JzId
        {
            get;
            set;
        }

        public static bool TryParse(JObject obj, out ScreenShareMessage shareScreenInfo)
        {
            shareScreenInfo = new ScreenShareMessage();
            try
            {
                // Each key is read by indexing and then calling Value<string>(), which throws when
                // the key is missing. Every one of userName, userId, picString, page, fileName,
                // topicId and jzId is therefore required. On failure, the keys read before the
                // missing one stay filled in the returned object.
                shareScreenInfo.UserName = obj["userName"].Value<string>();
                shareScreenInfo.UserId = obj["userId"].Value<string>();
                shareScreenInfo.PicString = obj["picString"].Value<string>();
                shareScreenInfo.Page = obj["page"].Value<string>();
                shareScreenInfo.FileName = obj["fileName"].Value<string>();
                shareScreenInfo.TopicId = obj["topicId"].Value<string>();
                // The key is jzId with a capital I, while the other evidence classes in this
                // namespace use jzid.
                shareScreenInfo.JzId = obj["jzId"].Value<string>();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
