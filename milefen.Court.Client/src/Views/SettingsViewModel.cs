namespace milefen.Court.Client.Views
{
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using milefen.Court.Client.Core;
    using milefen.Court.Client.Events;
    using milefen.Court.Client.Messages;
    using milefen.Court.Client.Service;
    using milefen.Court.Client.Service.Entity;
    using milefen.Court.Client.Service.Local;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    /// <summary>
    /// The settings the client reads: the system settings (SystemSettingsManage), the three announcements
    /// and their speed (BroadcastManager), and each of the court's microphones' name (on the server) and
    /// language (MicLanguageMessage). The switches are worded as what they turn on.
    /// </summary>
    [POCOViewModel]
    public class SettingsViewModel : ViewModelBase
    {
        private readonly SystemSettings saved = SystemSettingsManage.GetSystemSettings();
        private readonly BusinessService businessService = new BusinessService();
        /// <summary>MicId → the new name typed (and passed by MicNameValidationRules).</summary>
        private readonly Dictionary<string, string> names = new Dictionary<string, string>();

        public SettingsViewModel()
        {
            Learning = saved.Pattern == 1;
            Pgs = saved.PGS == 1;
            AutoSave = saved.AutoSave == 0;
            SaveInterval = saved.SaveInterval;
            Merge = saved.Merge == 0;
            KeepSelection = saved.Selection == 1;
            MouseCopy = saved.CopyType == 0;
            TrailRules = BroadcastManager.GetText(BroadcastType.TrailRules);
            WitnessesArrived = BroadcastManager.GetText(BroadcastType.WitnessesArrived);
            JugeArrived = BroadcastManager.GetText(BroadcastType.JugeArrived);
            Speak = BroadcastManager.GetInt(BroadcastType.Speak);
        }

        public bool Learning { get; set; }
        public bool Pgs { get; set; }
        public bool AutoSave { get; set; }
        public int SaveInterval { get; set; }
        public bool Merge { get; set; }
        public bool KeepSelection { get; set; }
        public bool MouseCopy { get; set; }

        public string TrailRules { get; set; }
        public string WitnessesArrived { get; set; }
        public string JugeArrived { get; set; }
        /// <summary>0 (slowest) to 10; the announcements are spoken at Speak * 6553.</summary>
        public int Speak { get; set; }

        /// <summary>The court's microphones, from the server.</summary>
        public IList<Microphone> Microphones { get; set; }

        /// <summary>MicId → MicLanguageType name: as last saved here, else the server's (mandarin when it has none).</summary>
        public Dictionary<string, string> Languages { get; set; }

        private IMicrophoneManager MicrophoneManager => GetService<IMicrophoneManager>();

        private IEventAggregator EventAggregator => GetService<IEventAggregator>();

        public async Task Init()
        {
            try
            {
                Microphone.TryParse(await businessService.GetMicrPhoneInfo(ConfigurationService.CourtId), out IList<Microphone> mics);
                Languages = MicrophoneManager.MicLanguage ?? await DefaultMicLanguageManager.GetDefaultLanguage(ConfigurationService.CourtId);
                Microphones = mics;
                this.RaisePropertyChanged(() => Microphones);
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "话筒列表获取失败");
            }
        }

        public void Rename(string micId, string name) => names[micId] = name;

        /// <summary>
        /// Saves the settings and tells their readers: the mode flags name the mode entered, if it changed.
        /// The microphones' new names go to the server and to the client's list; the languages (none when
        /// no microphone was listed) go with MicLanguageMessage, whose handler also takes up the speed.
        /// </summary>
        public void Save(Dictionary<string, string> languages)
        {
            var settings = new SystemSettings
            {
                Pattern = Learning ? 1 : 0, PGS = Pgs ? 1 : 0, AutoSave = AutoSave ? 0 : 1, SaveInterval = SaveInterval,
                Merge = Merge ? 0 : 1, Selection = KeepSelection ? 1 : 0, CopyType = MouseCopy ? 0 : 1
            };
            SystemSettingsManage.SaveSystemSettings(settings);
            EventAggregator.Notify(new SystemSettingsChangedMessage
            {
                Message = settings, IsLearning = Learning && saved.Pattern != 1, IsSkilled = !Learning && saved.Pattern == 1
            });
            BroadcastManager.Save(TrailRules, WitnessesArrived, JugeArrived, Speak.ToString());
            foreach (var name in names)
                businessService.RenameMicName(name.Key, name.Value);
            foreach (var mic in MicrophoneManager.Where(m => names.ContainsKey(m.MicId)))
                mic.Name = names[mic.MicId];
            MicrophoneManager.MicLanguage = languages.Count > 0 ? languages : null;
            EventAggregator.Notify(new MicLanguageMessage { MicLanguage = MicrophoneManager.MicLanguage });
        }
    }
}
