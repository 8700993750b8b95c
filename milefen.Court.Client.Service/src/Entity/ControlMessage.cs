namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 客户端控制消息
    /// </summary>
    public class ControlMessage
    {
        public ControlType ControlContent { get; set; }
        public string SystemDescription { get; set; }
    }
}
