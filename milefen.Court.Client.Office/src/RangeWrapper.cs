using Microsoft.Office.Interop.Word;

namespace milefen.Court.Client.Office
{
    /// <summary>
    /// Word区域包装类，供不引用Word互操作的调用方使用
    /// </summary>
    public class RangeWrapper
    {
        public RangeWrapper(Range range)
        {
            Range = range;
        }

        public Range Range { get; }

        /// <summary>
        /// Start and End are read from Word on each access, not cached.
        /// </summary>
        public int Start => Range.Start;

        public int End => Range.End;

        public string Text
        {
            get { return Range.Text; }
            // Setting Text replaces the range's content in the document.
            set { Range.Text = value; }
        }

        public void Select()
        {
            Range.Select();
        }
    }
}
