/*
 * Has no properties and only a parameterless constructor.
 */
using Newtonsoft.Json.Linq;

namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 声卡异常断开消息类
    /// </summary>
    public class SoundCardWebSocketCloseMessage
    {
        public SoundCardWebSocketCloseMessage()
        {
        }
    }
}
