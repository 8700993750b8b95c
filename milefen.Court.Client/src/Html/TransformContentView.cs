namespace milefen.Court.Client.Html
{
    /// <summary>
    /// Pane the main window shows in pattern mode on a big screen (MainView.ViewModelCallbacks.cs SetLayoutClosed,
    /// SetPatternMode). No view model for it stands in the code, so it only shows and hides.
    /// </summary>
    public class TransformContentView : DevExpress.XtraEditors.XtraUserControl
    {
        public void ShowControl()
        {
            this.Visible = true;
        }

        public void HideControl()
        {
            this.Visible = false;
        }
    }
}
