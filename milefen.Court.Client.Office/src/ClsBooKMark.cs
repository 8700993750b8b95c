using Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office
{
    /// <summary>
    /// 每个角色上一次高亮的书签
    /// </summary>
    public class ClsBooKMark
    {
        public string PreBookMarkName { get; set; }

        /// <summary>
        /// Kept so this range's highlight can be cleared when the same role moves on.
        /// </summary>
        public Range PreBookMarkRange { get; set; }
    }
}
