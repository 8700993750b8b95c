/*
 * Toggles comment display in the hosted Word document: each click flips a flag, swaps the caption,
 * raises an event, updates the document manager and gives focus back to Word.
 */
using milefen.Court.Client.Core;
using System;

namespace milefen.Court.Client.Office.Controls
{
    public class ChangeCommentsShowItem : WordBarButtonItemBase
    {
        /// <summary>
        /// Starts false, so the first click shows comments and sets the caption to the hide text.
        /// </summary>
        private bool isShow=false;
        public event EventHandler<EventArgs<bool>> ChangeCommentsShowItemClick;
        protected override void ProcessChange()
        {
            isShow = !isShow;
            this.Caption = isShow ? "隐藏批注" : "显示批注";
            ChangeCommentsShowItemClick?.Invoke(this, new EventArgs<bool>()
            {
                Data = isShow
            });
            this.WordControl.DocumentManager.ChangeCommentsShow(isShow);
            this.WordControl.Activate();
        }
    }
}
