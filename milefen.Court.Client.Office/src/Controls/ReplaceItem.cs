/*
 * Opens Word's replace dialog through the dialog manager, then calls Activate on the host control.
 */
using System;

namespace milefen.Court.Client.Office.Controls
{
    /// <summary>
    /// 查找替换，替换功能
    /// </summary>
    public class ReplaceItem : WordBarButtonItemBase
    {
        protected override void ProcessChange()
        {
            this.WordControl.DialogManager.Replace();
            this.WordControl.Activate();
        }
    }
}
