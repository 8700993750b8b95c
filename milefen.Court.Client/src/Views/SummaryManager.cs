using System;
using System.Linq;
using System.Configuration;
using System.Threading;
using System.Threading.Tasks;
using milefen.Court.Client.Office;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Service.State;
using Newtonsoft.Json;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// Writes live speech into the summary record at the transform mark: a speaker line when
    /// the speaker changes, then each final sentence with its bookmark BK{mic}_{second}; projects
    /// the record to the big screen. This manager inserts final results only; PgsSummaryManager
    /// also shows the partial ones.
    /// </summary>
    public class SummaryManager
    {
        private readonly object sync = new object();
        protected readonly DocumentManager documentManager;
        protected readonly TransformContentManager transformContentManager;
        protected readonly bool isNewCloudSync = ConfigurationManager.AppSettings["CloudSync"] == "1";
        /// <summary>The last sentence written.</summary>
        protected RangeWrapper lastRang;
        /// <summary>Characters of the record around the mark sent to the big screen.</summary>
        protected int ProjectionTextLength = 500;

        public SummaryManager(DocumentManager documentManager, TransformContentManager transformContentManager)
        {
            this.documentManager = documentManager;
            this.transformContentManager = transformContentManager;
        }

        /// <summary>Whether partial results (pgs 0) are written.</summary>
        protected virtual bool InsertPgs => false;

        public void ProcessSpeakMessage(string micName, SpeakMessage msg)
        {
            if (string.IsNullOrEmpty(msg.Text) || (msg.Pgs == 0 && !InsertPgs)) return;
            lock (sync)
            {
                ApendSpeaker(msg.Pgs, micName);
                string bookMark = null;
                if (msg.Pgs == 1)
                {
                    var lastAudioSize = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo?.LastAudioSize ?? 0;
                    var mic = new string((msg.MicroId ?? string.Empty).Where(char.IsLetterOrDigit).ToArray());
                    bookMark = $"BK{mic}_{msg.BeginTime + lastAudioSize}";
                }
                AppendText(msg.Pgs, msg.Text, bookMark, micName);
            }
            if (StateBase.IsProjectionScreen && !isNewCloudSync)
                transformContentManager.SendMessage(GetTransformerMessage());
        }

        /// <summary>Writes "name：" at the mark unless the mark's paragraph already belongs to name; true when written.</summary>
        protected virtual bool ApendSpeaker(int pgs, string name)
        {
            var speaker = name;
            if (documentManager.ParagraphStartWith(ref speaker)) return false;
            return documentManager.InsertTextAtTransformMark(speaker) != null;
        }

        protected virtual void AppendText(int pgs, string text, string bookMark, string name)
        {
            if (pgs == 0) return;
            var range = documentManager.InsertTextAtTransformMark(text, bookMark);
            if (range == null) return;
            lastRang = range;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    SendHighFrequencyParagraphMessage();
                }
                catch
                {
                }
            });
        }

        /// <summary>The live text around the mark, as the big screen shows it.</summary>
        protected virtual string GetTransformerMessage() => documentManager.GetTransformerText(ProjectionTextLength);

        public virtual void Clear()
        {
            lastRang = null;
        }

        /// <summary>Keeps a selection out of the transform mark: one that reaches into it is cut back to end before it.</summary>
        public virtual void CheckSelection(RangeWrapper range)
        {
            var mark = documentManager.GetTransformRange2();
            if (mark == null || range == null) return;
            if (range.End > mark.Start && range.Start <= mark.End)
                documentManager.GetRange(Math.Min(range.Start, mark.Start), mark.Start)?.Select();
        }

        public virtual void SendHighFrequencyParagraphMessage(RangeWrapper selection = null)
        {
            if (!StateBase.IsProjectionScreen || isNewCloudSync) return;
            var paragraph = documentManager.GetHighFrequencyParagraphText3(selection ?? documentManager.GetSelection());
            transformContentManager.SendMessage("true1" + JsonConvert.SerializeObject(paragraph));
        }

        public virtual void SendFullTransformerMessage()
        {
            if (!StateBase.IsProjectionScreen || isNewCloudSync) return;
            transformContentManager.SendMessage("true0" + JsonConvert.SerializeObject(documentManager.GetFullTransformerText3(null, true)));
        }

        public virtual void SendFullTransformerMessage2()
        {
            if (!StateBase.IsProjectionScreen || isNewCloudSync) return;
            transformContentManager.SendMessage("true2" + JsonConvert.SerializeObject(documentManager.GetFullTransformerText3(null, false)));
        }

        public void Save() => documentManager.Save();
    }

    /// <summary>Sends the projected record to the big screen (topic {court}PS, messageType Transformer).</summary>
    public class TransformContentManager
    {
        private readonly TransformerMessageProcessor processor = new TransformerMessageProcessor();

        public TransformContentManager(IMessageService messageService)
        {
            messageService?.RegisterProcesser<TransformerMessage>(ConfigurationService.ScreenTopic, processor);
        }

        /// <summary>Throws while the queue is not connected.</summary>
        public void SendMessage(string text)
        {
            processor.Send(new TransformerMessage
            {
                TransformerContent = text,
                Title = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo?.CaseNo
            });
        }
    }
}
