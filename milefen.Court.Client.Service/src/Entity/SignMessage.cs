/*
 * Parses a sign-in summary: total, attended and absent counts, plus three lists of UserInfo
 * entries taken from the host, meetingAttandence and recorder arrays. The lists are created before
 * parsing, so they are non-null in the returned object even when TryParse returns false.
 */
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 签名数据消息
    /// </summary>
    public class SignMessage
    {
        public SignMessage()
        {

        }
        /// <summary>
        /// 尝试将json转换为签到消息体
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static bool TryParse(JObject json, out SignMessage sm)
        {
            sm = new SignMessage();
            sm.Host = new List<UserInfo>();
            sm.MeetingAttandence = new List<UserInfo>();
            sm.Recorder = new List<UserInfo>();
            try
            {
                // The three counts are required: a missing key makes the indexer-then-Value<int>()
                // read throw, and TryParse returns false. The counts are taken as sent and not
                // checked against the list lengths.
                sm.TotalPeople = json["totalPeople"].Value<int>();
                sm.AttendPeople = json["attendPeople"].Value<int>();
                sm.AbsentPeople = json["absentPeople"].Value<int>();
                // Each array is optional. When the key is absent or its array is empty, HasValues
                // is false and the list stays empty. If building any UserInfo throws, parsing
                // stops with false and the entries added so far remain.
                if (json["host"] != null && json["host"].HasValues)
                {
                    foreach (var item in json["host"])
                    {
                        UserInfo ui = new UserInfo(item);
                        sm.Host.Add(ui);
                    }
                }

                if (json["meetingAttandence"] != null && json["meetingAttandence"].HasValues)
                {
                    foreach (var item in json["meetingAttandence"])
                    {
                        UserInfo ui = new UserInfo(item);
                        sm.MeetingAttandence.Add(ui);
                    }
                }

                if (json["recorder"] != null && json["recorder"].HasValues)
                {
                    foreach (var item in json["recorder"])
                    {
                        UserInfo ui = new UserInfo(item);
                        sm.Recorder.Add(ui);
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
        /// 总人数
        /// </summary>
        public int TotalPeople
        {
            get; set;
        }
        /// <summary>
        /// 已签到人数
        /// </summary>
        public int AttendPeople
        {
            get; set;
        }
        /// <summary>
        /// 未签到人数
        /// </summary>
        public int AbsentPeople { get; set; }
        public List<UserInfo> Host { get; set; }
        public List<UserInfo> MeetingAttandence { get; set; }
        public List<UserInfo> Recorder { get; set; }
    }
}
