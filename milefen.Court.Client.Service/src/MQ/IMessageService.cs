using System;

namespace milefen.Court.Client.Service.MQ
{
    public interface IMessageService
    {
        /// <summary>
        /// 打开ActiveMQ通讯
        /// </summary>
        void Open(string url);

        /// <summary>
        /// 关闭ActiveMQ通讯
        /// </summary>
        void Close();

        /// <summary>
        /// 注册
        /// </summary>
        void RegisterProcesser<TMessage>(String topic, IMessageProcesser processer);
    }
}
