using System;
using System.Windows.Forms;
using DevExpress.Utils.MVVM;
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.MQ;

namespace milefen.Court.Client
{
    static class Program
    {
        /// <summary>
        /// Reads the settings, registers the services every view model fetches, connects to the
        /// queue (MQHost) and runs the main window, which opens the host's control channel
        /// (ListenPort, WebSocketListenPort) when it loads; closes the channel and the queue once the
        /// window is closed.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            ConfigurationService.LoadFormAppconfig();

            // In-process messages sent from other threads are handled on this (the UI) thread.
            var uiThread = new Control { Visible = false };
            var handle = uiThread.Handle;
            var events = new EventAggregator(new ControlDispatcherFacade(uiThread));
            var messages = new ActiveMQMessageService();
            MVVMContext.RegisterDefaultService(events);
            MVVMContext.RegisterDefaultService(messages);
            MVVMContext.RegisterDefaultService(new MicrophoneManager());
            try
            {
                messages.Open(ConfigurationService.MQHost);
            }
            catch (Exception ex)
            {
                // Opening the court connects again (MainViewModel.MQConnection).
                LogManager.MQLogger.Error(ex, "连接消息队列失败");
            }

            var host = new PreposeService();
            var view = new MainView();
            view.ViewLoadCompleted += (s, e) => host.SendMessage(e.Data);
            // The host's commands are taken once the window (and its handle) is there.
            view.Load += (s, e) =>
            {
                host.Open();
                host.IsServiceStart = true;
            };
            events.Notify(new AbutmentServiceMessage { SendReplyMessage = host.SendMessage });
            Application.Run(view);
            host.Close();
            messages.Close();
        }
    }
}
