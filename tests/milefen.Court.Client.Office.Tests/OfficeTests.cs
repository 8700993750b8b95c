using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using milefen.Court.Client.Office;
using milefen.Court.Client.Office.Controls;
using Xunit;

namespace milefen.Court.Client.Office.Tests
{
    /// <summary>The notes editor (WordControl and its managers) on the Word stand-in, as the client starts it.</summary>
    public class OfficeTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, deleted in Dispose.
        /// </summary>
        private readonly string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile", Guid.NewGuid().ToString("N"));
        private readonly WordControl control = new WordControl();
        private DocumentManager Dm => control.DocumentManager;
        private Document Doc => Dm.App.ActiveDocument;
        private const string Mark = " 正在转写...";
        private static readonly WdColor Automatic = WdColor.wdColorAutomatic;

        public OfficeTests()
        {
            control.InitWordApp(new ApplicationClassWrapper(new ApplicationClass()));
        }

        public void Dispose()
        {
            // Quits Word without saving so no prompt blocks the test.
            Dm.App.Quit(false);
            try { Directory.Delete(dir, true); } catch (IOException) { }
        }

        private static void Until(Func<bool> done, string what)
        {
            // Polls up to 100 × 50 ms = 5 s, then checks once more so the assert reports the final
            // state.
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(50);
            Assert.True(done(), what);
        }

        private string NewNotes(string text)
        {
            var path = Path.Combine(dir, "notes.docx");
            // The file does not exist yet; the test below expects LoadDocument to create it and
            // report its path through FileChanged.
            Dm.LoadDocument(path);
            Dm.InsertText(text);
            return path;
        }

        [Fact]
        public void OpenEditAndSaveTheNotes_ReopensWithTheText()
        {
            string opened = null;
            Dm.FileChanged += (s, e) => opened = e.Data;
            var path = NewNotes("审判长：现在开庭。");
            Assert.Equal(path, opened);
            Assert.True(File.Exists(path));
            Dm.InsertText("书记员：记录。", true);
            Dm.Save();
            var copy = Path.Combine(dir, "copy.docx");
            Dm.SaveAs(copy);
            Dm.SaveAs(Path.Combine(dir, "copy.html"));

            Dm.LoadDocument(path);
            // The expected text records the "：" left after the second InsertText with true and
            // Word's closing paragraph mark "\r".
            Assert.Equal("审判长：现在开庭。书记员：记录。：\r", Doc.Content.Text);
            Dm.LoadDocument(copy);
            Assert.Equal(copy, Dm.GetFullName());
            Assert.StartsWith("审判长：现在开庭。", Dm.GetDigestText());
            Assert.Contains("<span", File.ReadAllText(Path.Combine(dir, "copy.html")));
        }

        [Fact]
        public void SpeechGoesInBeforeTheTransformMark_WithSpeakerAndBookmark()
        {
            NewNotes("审判长：现在开庭。\r");
            var mark = Dm.InsertTransformMark(null);
            Assert.Equal(Mark, mark.Text);
            string speaker = "书记员";
            // The asserts below expect a colon after the speaker name, although the inserted text
            // has none.
            Assert.False(Dm.ParagraphStartWith(ref speaker));
            var first = Dm.InsertTextAtTransformMark(speaker + "核对身份", "clerk_stream_1");
            Dm.HighligtText(first);
            var second = Dm.InsertTextAtTransformMark("完毕。");

            Assert.Equal("审判长：现在开庭。\r书记员：核对身份完毕。" + Mark + "\r", Doc.Content.Text);
            Assert.Equal("书记员：核对身份", first.Text);
            Assert.NotEqual(Automatic, first.Range.Font.Shading.BackgroundPatternColor);
            Assert.Equal(Mark, Dm.GetTransformRange2().Text);
            // The bookmark appears some time after the insert, so it is polled for.
            Until(() => Doc.Bookmarks.Exists("clerk_stream_1"), "the bookmark is added");
            Assert.Equal("书记员：核对身份", Doc.Bookmarks["clerk_stream_1"].Range.Text);
            Dm.ClearTransformMark();
            Assert.DoesNotContain(Mark, Doc.Content.Text);
        }

        [Fact]
        public void PlaybackShadesEachSpeakersSentence_AndMarksFollowTheCursor()
        {
            NewNotes("甲一。乙一。甲二。");
            // Each bookmark covers 3 characters. The letter is the speaker and the number is the
            // position where the sentence starts.
            Doc.Bookmarks.Add("a_1", Doc.Range(0, 3));
            Doc.Bookmarks.Add("b_3", Doc.Range(3, 6));
            Doc.Bookmarks.Add("a_5", Doc.Range(6, 9));
            Func<string, WdColor> shade = n => Doc.Bookmarks[n].Range.Font.Shading.BackgroundPatternColor;
            // Must run after the bookmarks are added, since the highlight calls below rely on it.
            Dm.GetBookMarkDicByMicName();

            // The asserts expect, for each speaker, the last bookmark with a number not above the
            // position to be shaded. At 2 that is only a_1. At 6 it is a_5 and b_3. At 0 nothing
            // is shaded.
            Dm.HighlightBookmark(2);
            Assert.NotEqual(Automatic, shade("a_1"));
            Assert.Equal(Automatic, shade("b_3"));
            Dm.HighlightBookmark(6);
            Assert.Equal(Automatic, shade("a_1"));
            Assert.NotEqual(Automatic, shade("a_5"));
            Assert.NotEqual(Automatic, shade("b_3"));
            Dm.HighlightBookmark(0);
            Assert.True(new[] { "a_1", "b_3", "a_5" }.All(n => shade(n) == Automatic));

            Doc.Range(4, 4).Select();
            var at = Dm.GetCurrentBookMark();
            Assert.Equal("b_3", at.Name);
            // The first Mark at a time returns null. A second Mark at the same time returns the
            // message and adds nothing to MarkTimes.
            Assert.Null(Dm.Mark(12, at));
            Assert.Equal("当前音频位置已标记", Dm.Mark(12, at));
            Assert.Equal((WdColor)255, Doc.Range(3, 5).Font.Color);
            Assert.Equal(new[] { 12 }, Dm.MarkTimes);
            // Cancelling the mark restores automatic colour and removes the time.
            Assert.Null(Dm.MarkCancel(12, at));
            Assert.Equal(Automatic, Doc.Range(3, 5).Font.Color);
            Assert.Empty(Dm.MarkTimes);
        }

        [Fact]
        public void RibbonItemsFormatTheSelection_AndFollowIt()
        {
            NewNotes("格式文字\r普通文字");
            var bold = new ChangeFontBoldItem { WordControl = control };
            var italic = new ChangeFontItalicItem { WordControl = control };
            var underline = new ChangeFontUnderlineItem { WordControl = control };
            var name = new ChangeFontNameItem { WordControl = control };
            var size = new ChangeFontSizeItem { WordControl = control };
            var color = new Controls.ChangeFontColorItem { WordControl = control };
            var highlight = new Controls.ChangeFontHighlightColorItem { WordControl = control };
            var center = new ToggleParagraphAlignmentCenterItem { WordControl = control };
            var bullets = new ChangeBulletsItem { WordControl = control };
            var indent = new IncreaseIndentItem { WordControl = control };
            var sel = Dm.App.Selection;
            Doc.Range(0, 4).Select();

            bold.PerformClick();
            // Word reports true font flags as -1.
            Until(() => sel.Font.Bold == -1, "bold");
            italic.PerformClick();
            Until(() => sel.Font.Italic == -1, "italic");
            underline.PerformClick();
            Until(() => sel.Font.Underline == WdUnderline.wdUnderlineSingle, "underline");
            name.EditValue = "黑体";
            Until(() => sel.Font.Name == "黑体", "font name");
            size.EditValue = 16f;
            Until(() => sel.Font.Size == 16f, "font size");
            color.SelectedColor = Color.Blue;
            // Colour and highlight take effect without polling. The colour is compared in OLE
            // form.
            Assert.Equal((WdColor)ColorTranslator.ToOle(Color.Blue), sel.Font.Color);
            highlight.SelectedColor = Color.Lime;
            Assert.Equal(WdColorIndex.wdBrightGreen, sel.Range.HighlightColorIndex);
            center.PerformClick();
            Until(() => sel.ParagraphFormat.Alignment == WdParagraphAlignment.wdAlignParagraphCenter, "centre");
            bullets.PerformClick();
            Until(() => sel.Range.ListFormat.ListType == WdListType.wdListBullet, "bullets");
            indent.PerformClick();
            Until(() => sel.ParagraphFormat.LeftIndent > 0, "indent");
            // The second paragraph must keep its plain text and formatting.
            Assert.Equal("普通文字", Doc.Paragraphs[2].Range.Text.TrimEnd('\r'));
            Assert.Equal(0, Doc.Paragraphs[2].Range.Font.Bold);

            Doc.Range(6, 8).Select();
            // Called directly so the ribbon items refresh from the new selection without waiting
            // for Word's event.
            control.WordSelectionManager.ProcessSelectionChange();
            Assert.False(bold.Checked || italic.Checked || underline.Checked || center.Checked || bullets.Checked);
            // 10.5 is the size the asserts expect for the unformatted second paragraph.
            Assert.Equal(10.5f, size.EditValue);
            Thread.Sleep(300);
            // A selection inside the formatted run must turn every toggle back on.
            Doc.Range(1, 3).Select();
            control.WordSelectionManager.ProcessSelectionChange();
            Assert.True(bold.Checked && italic.Checked && underline.Checked && center.Checked && bullets.Checked);
            Assert.Equal(16f, size.EditValue);
            Assert.Equal("黑体", name.EditValue);
        }

        /// <summary>The comments before and across a position are counted in that position's paragraph.</summary>
        [Fact]
        public void CommentOffset_CountsTheCommentsInTheGivenParagraph()
        {
            NewNotes("第一段\r原告：陈述。");
            // The asserts expect a 1-based start within the paragraph, then a length: (1, 1, 2) in
            // "原告：陈述。" covers "原告".
            Dm.AddComment(1, 1, 2, "首段", "书记员");
            Dm.AddComment(2, 1, 2, "核实", "书记员");
            Dm.AddComment(2, 4, 3, "跨过", "书记员");
            // Paragraph 2 holds comments at 1–2 and 4–6. For position 5 the expected result is 1
            // with length 1, and the comment in paragraph 1 is not counted.
            Assert.Equal(1, Dm.CommentOffset(2, 5, out var length));
            Assert.Equal(1, length);
        }

        [Fact]
        public void CommentsHeaderFooterFieldsUndoRedoAndFind()
        {
            // The two page breaks give three pages, which the footer "1 / 3" and GetPagesCount
            // rely on.
            NewNotes("原告：陈述。\f被告：答辩。\f法官：休庭。");
            Dm.AddComment(1, 1, 2, "核实", "书记员");
            Assert.Equal("原告", Doc.Comments.Cast<Comment>().Single().Scope.Text);
            // Comments are found by their current text, so the removal must use the updated text.
            Dm.UpdateComment("核实", "已核实");
            Assert.Equal("已核实", Doc.Comments.Cast<Comment>().Single().Range.Text);
            Dm.RemoveComment("已核实");
            Assert.Equal(0, Doc.Comments.Count);

            Dm.InsertHeader();
            var header = Doc.Sections[1].Headers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
            Assert.Equal("在此键入", header.Text);
            Assert.Equal(WdParagraphAlignment.wdAlignParagraphCenter, header.ParagraphFormat.Alignment);
            Dm.InsertFooter(WdFieldType.wdFieldPage);
            Assert.Equal("1 / 3", Doc.Sections[1].Footers[WdHeaderFooterIndex.wdHeaderFooterPrimary].Range.Text);
            Assert.Equal(3, Dm.GetPagesCount());

            Dm.InsertText("【补充】");
            Assert.Contains("【补充】", Doc.Content.Text);
            Dm.Undo();
            Assert.DoesNotContain("【补充】", Doc.Content.Text);
            Dm.Redo();
            Assert.Contains("【补充】", Doc.Content.Text);

            Doc.Range(0, 0).Select();
            new FindItem { WordControl = control }.PerformClick();
            Form find = null;
            // The dialog is found by its title among the open forms. It opens asynchronously, so
            // it is polled for.
            Until(() => (find = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "查找")) != null, "the find dialog opens");
            // The dialog's controls are touched only through Invoke, on the thread that owns the
            // form.
            find.Invoke((Action)(() =>
            {
                find.Controls.OfType<TextBox>().First().Text = "答辩";
                find.Controls.OfType<Button>().First().PerformClick();
            }));
            Until(() => Dm.App.Selection.Text == "答辩", "find selects the text");
            find.Invoke((Action)find.Close);
        }
    }
}
