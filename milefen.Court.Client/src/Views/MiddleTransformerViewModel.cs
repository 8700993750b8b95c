/*
 * Shows live transcription for a court session: the latest recognised text, a label for the
 * microphone it came from, and the current voice level. Two processors are registered on the
 * message service under the court id, either at once if the id is already set or when a
 * CourtIdInitMessage arrives. Processor callbacks update the properties and raise change
 * notifications through the dispatcher. Court state messages toggle IsHide.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.MQ;
using DevExpress.Mvvm;
using System;
using System.Linq;

namespace milefen.Court.Client.Views
{
    public class MiddleTransformerViewModel : ViewModelBase
    {
        readonly IMessageService messageConsumer;
        readonly IEventAggregator eventAggregator;
        readonly IMicrophoneManager microphoneManager;
        readonly IDispatcherService dispatherService;

        SpeakMessageProcessor smProcesser;
        AudioEnergyMessageProcessor aemProcesser;

        public MiddleTransformerViewModel()
        {
            this.messageConsumer = GetService<IMessageService>();
            this.eventAggregator = GetService<IEventAggregator>();
            this.microphoneManager = GetService<IMicrophoneManager>();
            this.dispatherService = GetService<IDispatcherService>();

            this.smProcesser = new SpeakMessageProcessor();
            this.aemProcesser = new AudioEnergyMessageProcessor();
            // Both the immediate and the deferred path must register the same pair of processors
            // under one id, so registration is kept in one delegate.
            Action<string> Func_MQInit = (x) =>
            {
                this.messageConsumer.RegisterProcesser<SpeakMessage>(x, this.smProcesser);
                this.messageConsumer.RegisterProcesser<AudioEnergyMessage>(x, this.aemProcesser);
            };

            if (ConfigurationService.IsInitCourtId)
            {
                Func_MQInit(ConfigurationService.CourtId);
            }
            else
            {
                // Each CourtIdInitMessage received registers the processors again under that
                // message's id.
                this.eventAggregator.Subscribe<CourtIdInitMessage>(x =>
                {
                    Func_MQInit(x.CourtId);
                });
            }

            this.smProcesser.MessageRecieved += (s, e) =>
            {
                var microphone = this.microphoneManager
                    .GetAvaliavle()
                    .Where(x => x.MicId == e.Data.MicroId)
                    .FirstOrDefault();
                // With no matching available microphone the label is "待定". A match with an empty
                // name gives "待定" plus its Seq, so Seq 3 gives "待定3". Otherwise the microphone's
                // own name is used.
                string microphoneName = microphone == null ? "待定" : string.IsNullOrEmpty(microphone.Name) ? "待定" + microphone.Seq : microphone.Name;
                this.TransformerContent = e.Data.Text;
                this.RolerTag = microphoneName;
                this.RolerText = this.ShowText(microphoneName);
                // The values are set on the callback's thread, and only the change notification is
                // marshalled through the dispatcher.
                dispatherService.BeginInvoke(() =>
                 {
                     this.RaisePropertiesChanged(() => this.RolerText, ()=> this.TransformerContent, ()=> this.RolerTag);
                 });
            };

            this.aemProcesser.MessageRecieved += (s, e) =>
            {
                dispatherService.BeginInvoke(() =>
                {
                    // If energy arrives before any speech, RolerText is still empty, so the
                    // placeholder label is shown.
                    if (string.IsNullOrEmpty(this.RolerText))
                    {
                        this.RolerText = "待定";
                        this.RaisePropertyChanged(() => this.RolerText);
                    }
                    this.VoiceEnery = e.Data.Energy;
                    this.RaisePropertyChanged(() => this.VoiceEnery);
                });
            };

            eventAggregator.Subscribe<StateChangedMessage>(x =>
            {
                // Any status not listed leaves IsHide unchanged, but the notification is still
                // raised.
                switch (x.State.Status)
                {
                    case CourtState.Paused:
                    case CourtState.Ready:
                    case CourtState.Closed:
                        this.IsHide = true;
                        break;
                    case CourtState.Started:
                        this.IsHide = false;
                        break;
                }
                this.RaisePropertyChanged(() => this.IsHide);
            });
        }

        /// <summary>
        /// These auto-properties raise no notifications themselves; the handlers above raise them
        /// explicitly.
        /// </summary>
        public string RolerText { get; set; }

        public int VoiceEnery { get; set; }

        public string TransformerContent { get; set; }

        public object RolerTag { get; set; }

        public bool IsHide { get; set; }

        /// <summary>
        /// Names longer than five characters become their first four plus "...", so "Defendant"
        /// becomes "Defe...". A name of exactly five characters is kept whole.
        /// </summary>
        public string ShowText(string name)
        {
            if (name.Length > 5)
            {
                name = name.Substring(0, 4) + "...";
            }
            return name;
        }
    }
}
