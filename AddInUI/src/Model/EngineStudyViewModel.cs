using System;
using System.Collections.ObjectModel;
using System.IO;

namespace AddInUI.Model
{
    /// <summary>The training texts window: the texts (files in directory) and the training state.</summary>
    public class EngineStudyViewModel : ViewModelBase
    {
        /// <summary>The folder of the training texts, one file per text.</summary>
        public static string directory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "AddInUI", "EngineStudy");
        public static string fileExtention = ".txt";

        private string trainStatus;

        public ObservableCollection<EngineStudyModel> EngineStudyModels { get; set; }

        public EngineStudyModel currentModel { get; set; }

        public static string getFileName(FileInfo file)
        {
            return Path.GetFileNameWithoutExtension(file.Name);
        }

        /// <summary>Set to the proxy's status code ("-2" when the texts changed); reads as the text the window shows.</summary>
        public string TrainStatusView
        {
            get
            {
                switch (TrainStatus)
                {
                    case TrainStatusEnum.Training: return "训练中";
                    case TrainStatusEnum.AfterTrain: return "训练完成";
                    case TrainStatusEnum.TrainError: return "训练失败";
                    default: return "未训练";
                }
            }
            set
            {
                trainStatus = value;
                OnPropertyChanged("TrainStatusView");
            }
        }

        public TrainStatusEnum TrainStatus
        {
            get
            {
                int code;
                if (!int.TryParse(trainStatus, out code) || code < -1) return TrainStatusEnum.UnTrain;
                return code > 0 ? TrainStatusEnum.Training : (TrainStatusEnum)code;
            }
        }
    }
}
