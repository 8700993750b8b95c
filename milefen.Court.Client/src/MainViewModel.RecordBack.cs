using System.IO;
using System.Windows.Forms;
using DevExpress.Mvvm;
using milefen.Court.Client.Service.Enums;
using milefen.Court.Client.Service.Local;

namespace milefen.Court.Client
{
    public partial class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// 记录恢复: after a confirm, the record reopens from its memory copy (kept by CheckCourtClose
        /// after each save and stamped with its time); without one, a notice says so.
        /// </summary>
        public void RecordBack()
        {
            DataBuryingManager.AddOperationData(OperationType.RecordBack, OperationArea.RecordBack);
            var memory = trialNotesManager?.GetMemoryFile();
            if (!File.Exists(memory))
                ProcessMessageText("没有可恢复的笔录记录");
            else if (Infrastructure.Notify.MessageBoxService.ShowMessage("是否将笔录恢复为" + File.GetLastWriteTime(memory).ToString("yyyy-MM-dd HH:mm:ss") + "保存的记录？", MessageBoxButtons.YesNo) == DialogResult.Yes)
                OpenFile(memory);
        }
    }
}
