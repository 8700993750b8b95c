namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 标记位置消息
    /// </summary>
    public class MarkPosMessage
    {
        public int MarkPosition { get; set; }
        public int OpType { get; set; }
    }
}
