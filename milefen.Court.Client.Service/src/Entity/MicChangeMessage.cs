/*
 * Pairs a microphone list with a Resend string. The list stays null until assigned.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 麦克状态变更消息体
    /// </summary>
    public class MicChangeMessage
    {
        public List<Microphone> Microphones{ get; set; }
        public string Resend { get; set; }
    }
}
