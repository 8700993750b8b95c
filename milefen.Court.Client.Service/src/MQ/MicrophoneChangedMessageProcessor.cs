/*
 * Sends and receives the whole microphone list as JSON. Send serialises the list under messageMap
 * with messageType MicrophoneChangedMessage, and OnListener hands that messageMap to
 * Microphone.TryParse and raises the resulting list.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
namespace milefen.Court.Client.Service.MQ
{
    /// <summary>
    /// 麦克风状态消息处理器
    /// </summary>
    public class MicrophoneChangedMessageProcessor : MessageProcesserBase<IList<Microphone>>
	{
		protected override void OnListener(string message)
		{
			IList<Microphone> mic = null;

			try
			{
				dynamic m = JsonConvert.DeserializeObject(message);
				// Messages of other types fall through without raising anything, and parse or
				// binding errors are logged by the catch below.
				if (m.messageType == "MicrophoneChangedMessage")
				{
					Microphone.TryParse(m.messageMap, out mic);
					OnMessageRecieved(mic);
				}
			}
			catch (Exception ex)
			{
				LogManager.SystemLogger.Error(ex);
			}
		}

		public override void Send(IList<Microphone> message)
		{
			if (message == null || Producer == null)
				return;

			//生产消息并设置消息内容
			ITextMessage request = Producer.CreateTextMessage();

			request.Text = JsonConvert.SerializeObject(new { messageType = "MicrophoneChangedMessage", messageMap = message });
			Producer.Send(request);
		}
    }
}
