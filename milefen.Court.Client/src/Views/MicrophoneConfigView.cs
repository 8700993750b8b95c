namespace milefen.Court.Client.Views
{
    /// <summary>
    /// Pane of the main window's navigation bar. No view model or caller of it stands in the code,
    /// so it is an empty pane.
    /// </summary>
    public class MicrophoneConfigView : DevExpress.XtraEditors.XtraUserControl
    {
    }
}
