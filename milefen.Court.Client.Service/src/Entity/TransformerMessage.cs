namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 转写内容消息
    /// </summary>
    public class TransformerMessage
    {
        public string TransformerContent { get; set; }
        public string Title { get; set; }
    }
}
