/*
 * Shows the court's fuzzy words read-only, the case's words in an editable box, and a save button,
 * all wired to a FuzzySearchViewModel through an MVVMContext. The list is refilled whenever the
 * view model raises CourtWords, the box is bound to CaseWords, and the button runs Save, which
 * reloads afterwards.
 */
using DevExpress.Utils.MVVM;
using DevExpress.XtraEditors;
using System.Windows.Forms;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// The fuzzy-search panel beside the notes (shown by AudioTransformerViewModel.FuzzySearchVisible):
    /// the court's fuzzy words, the case's in a box to edit, and 保存.
    /// </summary>
    public class FuzzySearchView : XtraUserControl
    {
        private readonly MVVMContext mvvmContext1;
        private readonly ListBoxControl listCourtWords = new ListBoxControl { Name = "listCourtWords", Dock = DockStyle.Top, Height = 150 };
        private readonly TextBox memoCaseWords = new TextBox { Name = "memoCaseWords", Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };
        private readonly SimpleButton btnSave = new SimpleButton { Name = "btnSave", Dock = DockStyle.Bottom, Height = 26, Text = "保存" };

        public FuzzySearchView()
        {
            Width = 200;
            // The order of adding matters because docking is laid out from the last control added:
            // the button takes the bottom, then the labels and list stack from the top, and the
            // box fills what remains.
            Controls.Add(memoCaseWords);
            Controls.Add(new Label { Dock = DockStyle.Top, Height = 20, Text = "本案模糊词（每行一个）" });
            Controls.Add(listCourtWords);
            Controls.Add(new Label { Dock = DockStyle.Top, Height = 20, Text = "本院模糊词" });
            Controls.Add(btnSave);
            mvvmContext1 = new MVVMContext { ContainerControl = this, ViewModelType = typeof(FuzzySearchViewModel) };
            var fluent = mvvmContext1.OfType<FuzzySearchViewModel>();
            fluent.SetTrigger(x => x.CourtWords, words =>
            {
                // Clearing first makes each load replace the list instead of appending to it.
                listCourtWords.Items.Clear();
                listCourtWords.Items.AddRange(words);
            });
            fluent.SetBinding(memoCaseWords, m => m.Text, x => x.CaseWords);
            fluent.BindCommand(btnSave, x => x.Save());
        }

        /// <summary>Shows the panel with the words the server holds now, or hides it.</summary>
        public async void ShowWords(bool visible)
        {
            Visible = visible;
            // Every showing reloads, so case words edited but not saved are replaced by the
            // server's.
            if (visible)
                await mvvmContext1.OfType<FuzzySearchViewModel>().ViewModel.Load();
        }
    }
}
