namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 消息处理器
    /// </summary>
    public interface IMessageProcesser
    {
    }
}
