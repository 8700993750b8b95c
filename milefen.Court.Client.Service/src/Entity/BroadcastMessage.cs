namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 广播消息
    /// </summary>
    public class BroadcastMessage
    {
        public string BroadcastText { get; set; }
        public bool IsStopBroadcast { get; set; }
    }
}
