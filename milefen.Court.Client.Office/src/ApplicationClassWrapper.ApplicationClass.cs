using WordClass = Microsoft.Office.Interop.Word.ApplicationClass;

namespace milefen.Court.Client.Office
{
    public partial class ApplicationClassWrapper
    {
        /// <summary>
        /// 包装的Word应用
        /// </summary>
        public WordClass ApplicationClass { get; set; }
    }
}
