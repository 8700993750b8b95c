using DevExpress.XtraRichEdit.API.Native;

namespace milefen.Court.Client.Html
{
    /// <summary>
    /// 每个角色上一次高亮的书签（实时转写面板）
    /// </summary>
    public class ClsBookMark
    {
        /// <summary>
        /// Both properties stay null until set, and nothing here keeps name and range consistent.
        /// </summary>
        public string PreBookMarkName { get; set; }

        public DocumentRange PreBookMarkRange { get; set; }
    }
}
