/*
 * Exposes a Word bookmark's start, end and name as read-only properties that read the live
 * bookmark on every access.
 */
using WordBookmark = Microsoft.Office.Interop.Word.Bookmark;
namespace milefen.Court.Client.Office
{
    public class BookMarkWrapper
    {
        // 注意：书签无法序列化
        public WordBookmark bookMark;
        public BookMarkWrapper(WordBookmark bookMark)
        {
            this.bookMark = bookMark;
        }
        public int Start => bookMark.Start;
        public int End => bookMark.End;
        public string Name => bookMark.Name;
    }
}
