/*
 * Contract for a microphone collection that is itself a list of Microphone entries. On top of the
 * list, it offers filtered queries, replaces its contents through Refresh, and raises a change
 * notification. It also holds per-channel language settings and the sound card's channel count.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace milefen.Court.Client.Service
{
    public interface IMicrophoneManager : IList<Entity.Microphone>
    {
        /// <summary>
        /// 获取所有的麦克风
        /// </summary>
        IEnumerable<Entity.Microphone> QueryAll();

        /// <summary>
        /// 获取可用的的麦克风
        /// </summary>
        IEnumerable<Entity.Microphone> GetAvaliavle();

        /// <summary>
        /// Takes a new microphone set to replace the current contents.
        /// </summary>
        void Refresh(IEnumerable<Entity.Microphone> mics);

        /// <summary>
        /// 麦克风更新
        /// </summary>
        event EventHandler MicrophoneChnaged;

        /// <summary>
        /// 话筒语种（话筒通道id--语种），设置窗口保存的
        /// </summary>
        Dictionary<string, string> MicLanguage { get; set; }

        /// <summary>
        /// 声卡通道数
        /// </summary>
        int ChannelCount { get; set; }
    }
}
