namespace milefen.Court.Client.Html
{
    /// <summary>
    /// Item of the main window's layout. No view model or caller of it stands in the code, so it is
    /// an empty control.
    /// </summary>
    public class BtnControl : DevExpress.XtraEditors.XtraUserControl
    {
    }
}
