namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 显示设置窗体消息
    /// </summary>
    public class ShowFormMessage
    {
        public bool IsMicSet { get; set; }
        public bool IsHotWords { get; set; }
    }
}
