namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 开始签字、签章消息
    /// </summary>
    public class BeginSignMessage
    {
        public string NoticeMessage { get; set; }
        public string SignName { get; set; }
        public string SignRole { get; set; }
        public bool IsTouch { get; set; }
    }
}
