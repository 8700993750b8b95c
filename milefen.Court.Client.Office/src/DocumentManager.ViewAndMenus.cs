using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office
{
    public partial class DocumentManager
    {
        /// <summary>
        /// 高亮书签所在语句："stop" 清除所有角色的高亮；否则清除同一角色（书签名最后一个“_”之前的部分）上一句的高亮，再高亮该书签
        /// </summary>
        private void GotoBookMark(string name)
        {
            try
            {
                if (document == null) return;
                if (name == "stop")
                {
                    foreach (var pre in dicPreBookMarkByRole.Values)
                    {
                        HighligtText(pre.PreBookMarkRange, true);
                    }
                    // Emptied only after every range is un-highlighted, so a second "stop" has
                    // nothing left to undo.
                    dicPreBookMarkByRole.Clear();
                    sPreBookMarkName = null;
                    return;
                }
                if (!document.Bookmarks.Exists(name)) return;
                // For "judge_3" the role is "judge_" (underscore kept); a name without "_" gives
                // an empty role, so all such bookmarks share one slot.
                string role = name.Substring(0, name.LastIndexOf("_") + 1);
                ClsBooKMark preBookMark;
                if (dicPreBookMarkByRole.TryGetValue(role, out preBookMark))
                {
                    // The same bookmark is already highlighted, so it is left as is rather than
                    // cleared and redone.
                    if (preBookMark.PreBookMarkName == name) return;
                    HighligtText(preBookMark.PreBookMarkRange, true);
                }
                Range range = document.Bookmarks[name].Range;
                HighligtText(range);
                // Overwrites the role's entry so that the role's next bookmark can clear this
                // range.
                dicPreBookMarkByRole[role] = new ClsBooKMark { PreBookMarkName = name, PreBookMarkRange = range };
                sPreBookMarkName = name;
                if (isFolow) document.ActiveWindow.ScrollIntoView(range);
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// 切换视图
        /// </summary>
        public void ChangeViewType(WdViewType type)
        {
            try
            {
                if (document == null) return;
                document.ActiveWindow.View.Type = type;
            }
            catch (COMException ex)
            {
                OnComExceptionOccur(ex);
            }
        }

        /// <summary>
        /// 在右键菜单中添加按钮，点击时执行handler
        /// </summary>
        private void RegistDocumentTextHandler(CommandBar cb, string name, Action handler, Dictionary<string, CommandBarButtonWrapper> buttons)
        {
            // Removing any button with the same caption first keeps repeated registration from
            // adding duplicates.
            UnRegistDocumentTextHandler(cb, name, buttons);
            var button = (CommandBarButton)cb.Controls.Add(MsoControlType.msoControlButton, Missing.Value, Missing.Value, Missing.Value, true);
            button.Caption = name;
            // Every button shares one click handler; buttons keeps the caption and handler
            // together under the name.
            button.Click += Control_Click;
            buttons[name] = new CommandBarButtonWrapper { Button = button, Handler = handler, Name = name };
        }
    }
}
