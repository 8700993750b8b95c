// Stand-in for Word's built-in dialogs (Microsoft.Office.Interop.Word.Dialog): Find, Replace and
// Go To are small WinForms dialogs that search the active document from the cursor with Range.Find
// and select what they find, or move the cursor to a page with Range.GoTo; they run on the thread
// of the form that shows Word's window, and Show() blocks until the dialog is closed, as Word's
// does. Print prints the active document at once, as if its dialog were accepted; there is no
// printer, so the print-out (the text with its fields updated) is kept in ApplicationClass.PrintOuts.
// The other dialogs (font, paragraph, save as) need Word's own UI and close at once, as if
// cancelled (Show returns 0).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.Office.Interop.Word
{
    internal class WordDialog : Dialog
    {
        private readonly ApplicationClass app;
        private readonly WdWordDialog kind;
        internal WordDialog(ApplicationClass app, WdWordDialog kind) { this.app = app; this.kind = kind; }

        public int Show(ref object TimeOut)
        {
            if (kind != WdWordDialog.wdDialogEditFind && kind != WdWordDialog.wdDialogEditReplace && kind != WdWordDialog.wdDialogEditGoTo && kind != WdWordDialog.wdDialogFilePrint) return 0;
            var doc = app.Active ?? throw ApplicationClass.NoDocument();
            if (kind == WdWordDialog.wdDialogFilePrint)
            {
                doc.UpdateFields();
                lock (app.PrintOuts) app.PrintOuts.Add(doc.Main.Text(0, doc.Main.Length));
                return -1;
            }
            // Word's dialogs run in Word's UI, whatever thread asks.
            return app.OnUi(() => { using (var form = new FindForm(app, kind)) return form.ShowDialog() == DialogResult.OK ? -1 : 0; });
        }
    }

    internal class FindForm : Form
    {
        private readonly ApplicationClass app;
        internal readonly TextBox What = new TextBox(), With = new TextBox();
        internal readonly Button FindNext = new Button { Text = "查找下一处(&F)" }, Replace = new Button { Text = "替换(&R)" }, ReplaceAll = new Button { Text = "全部替换(&A)" };
        internal readonly Label Status = new Label { AutoSize = true };

        internal FindForm(ApplicationClass app, WdWordDialog kind)
        {
            this.app = app;
            bool replace = kind == WdWordDialog.wdDialogEditReplace, go = kind == WdWordDialog.wdDialogEditGoTo;
            Text = replace ? "查找和替换" : go ? "定位" : "查找";
            ClientSize = new Size(420, replace ? 130 : 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Text = go ? "输入页号:" : "查找内容:", Location = new Point(8, 12), AutoSize = true });
            What.SetBounds(90, 8, 200, 22);
            FindNext.SetBounds(300, 8, 110, 26);
            Controls.AddRange(new Control[] { What, FindNext, Status });
            Status.Location = new Point(8, replace ? 105 : 75);
            if (go) FindNext.Text = "定位(&T)";
            FindNext.Click += (s, e) => { if (go) GoToPage(); else Next(); };
            if (replace)
            {
                Controls.Add(new Label { Text = "替换为:", Location = new Point(8, 44), AutoSize = true });
                With.SetBounds(90, 40, 200, 22);
                Replace.SetBounds(300, 38, 110, 26);
                ReplaceAll.SetBounds(300, 68, 110, 26);
                Controls.AddRange(new Control[] { With, Replace, ReplaceAll });
                Replace.Click += (s, e) => { var sel = (RangeImpl)app.Selection.Range; if (sel.Text == What.Text && sel.e > sel.s) { sel.Text = With.Text; sel.Select(); } Next(); };
                ReplaceAll.Click += (s, e) =>
                {
                    var doc = app.Active;
                    object what = What.Text, with = With.Text, all = 2, m = null;
                    var n = doc.Content.Find.Execute(ref what, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref with, ref all, ref m, ref m, ref m, ref m);
                    Status.Text = n ? "已全部替换" : "未找到";
                };
            }
            AcceptButton = FindNext;
        }

        /// <summary>Moves the cursor to the start of the page whose number is typed.</summary>
        private void GoToPage()
        {
            var doc = app.Active;
            if (doc == null || !int.TryParse(What.Text, out var page)) return;
            object what = WdGoToItem.wdGoToPage, which = WdGoToDirection.wdGoToAbsolute, count = page, m = null;
            doc.Content.GoTo(ref what, ref which, ref count, ref m).Select();
        }

        /// <summary>Searches from the end of the selection, then once more from the top.</summary>
        private void Next()
        {
            var doc = app.Active;
            if (doc == null || What.Text.Length == 0) return;
            var sel = doc.Sel.R;
            foreach (var from in new[] { sel.S == doc.Main ? sel.e : 0, 0 })
            {
                var r = new RangeImpl(doc.Main, from, doc.Main.Length);
                object what = What.Text, m = null;
                if (r.Find.Execute(ref what, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m, ref m))
                {
                    r.Select();
                    Status.Text = "";
                    return;
                }
            }
            Status.Text = "未找到 " + What.Text;
        }
    }
}
