/*
 * Renders speech-to-text output into a DevExpress rich-edit control as a running transcript.
 * InsertPgsText appends interim text with a pale background and rewrites it in place through
 * pgsRange. InsertFullTranformText removes that interim run, adds a bold timestamped speaker
 * header when the microphone changes, then appends the final text and bookmarks it under a name
 * built from the microphone and start time. StrollToEnd follows the tail only while isAutoScroll
 * holds; the scroll bar and focus handlers clear that flag when the user scrolls away or clicks
 * in, and set it again when the view returns to the bottom. A replaced context menu raises
 * InsertContent and ListenBack for the host to handle.
 */
using System;
using System.Linq;
using System.Threading;
using DevExpress.XtraRichEdit;
using DevExpress.Utils.Menu;
using milefen.Court.Client.Service.Entity;
using DevExpress.XtraRichEdit.API.Native;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using milefen.Court.Client.Core;
using static milefen.Court.Client.Core.LogManager;

namespace milefen.Court.Client
{
    public class TransformManager
    {
        /// <summary>
        /// Header colour toggle: it is 0 before the first header, then alternates 1, 2, 1, 2. Even
        /// values pick DodgerBlue and odd values the grey-blue, so consecutive headers differ.
        /// </summary>
        private int colorIndex = 0;
        /// <summary>
        /// True while the view should follow newly appended text. It is cleared when the user
        /// focuses the editor or scrolls off the bottom.
        /// </summary>
        private bool isAutoScroll = true;
        private DevExpress.XtraEditors.VScrollBar scrollBar;
        private RichEditControl richEditControl1;
        /// <summary>
        /// Range of the current interim text, or null when none is shown. It is reset whenever that
        /// run is removed for final text or the whole document is cleared.
        /// </summary>
        private DocumentRange pgsRange;
        /// <summary>
        /// Microphone of the last header written, so a new header is added only when the speaker
        /// changes.
        /// </summary>
        private string mic_name;
        private TrialInfoObject currentTrial;

        public TransformManager(RichEditControl richEditControl)
        {
            this.richEditControl1 = richEditControl;
            richEditControl1.Document.UpdateDocVariablesBeforePrint = UpdateDocVariablesBeforePrint.Always;
            richEditControl1.LayoutUnit = DocumentLayoutUnit.Document;
            // May still be null here; InsertFullTranformText looks the trial up again before it
            // builds a bookmark name.
            currentTrial = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo;
            // The hearing opened after the panel was made: its trial names the bookmarks.
            DevExpress.Mvvm.ServiceContainer.Default.GetService<Events.IEventAggregator>()?.Subscribe<Messages.TrialMessage>(x => currentTrial = x.Parameter);
            InitializeBindings();
        }

        public event EventHandler<EventArgs<string>> InsertContent;
        public event EventHandler<EventArgs<DocumentRange>> ListenBack;

        private void InitializeBindings()
        {

            // VerticalScrollBar is a non-public property of RichEditControl, so it is read by
            // reflection in order to watch the scroll position.
            System.Reflection.PropertyInfo pi = typeof(RichEditControl).GetProperty("VerticalScrollBar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            scrollBar = pi.GetValue(richEditControl1, null) as DevExpress.XtraEditors.VScrollBar;
            scrollBar.ValueChanged += ScrollBar_ValueChanged;
            scrollBar.Scroll += ScrollBar_Scroll;
            richEditControl1.Options.DocumentCapabilities.Undo = DocumentCapability.Disabled;
            richEditControl1.Document.Sections[0].Margins.Left = 2;
            richEditControl1.Document.Sections[0].Margins.Top = 2;
            richEditControl1.Document.Sections[0].Margins.Right = 2;
            richEditControl1.Document.Sections[0].Margins.Bottom = 2;
            richEditControl1.Document.DefaultCharacterProperties.FontName = "仿宋";
            richEditControl1.Document.DefaultCharacterProperties.FontSize = 13F;
            // Replaces the default context menu with four items that act on the current selection
            // or on the whole document.
            richEditControl1.PopupMenuShowing += (s, e) =>
            {
                e.Menu.Items.Clear();
                e.Menu.Items.Insert(0, new DXMenuItem("插入正文", (s1, e1) =>
                {
                    if (richEditControl1.Document.Selection is DocumentRange range)
                    {
                        string text = richEditControl1.Document.GetText(range);
                        SendInsertContentMessage(text);
                    }
                }, Properties.Resources.insert));
                e.Menu.Items.Insert(1, new DXMenuItem("复制", (s1, e1) =>
                {
                    if (richEditControl1.Document.Selection is DocumentRange range)
                    {
                        string text = richEditControl1.Document.GetText(range);
                        // An empty selection clears the clipboard instead, because
                        // Clipboard.SetText rejects empty strings.
                        if (!string.IsNullOrEmpty(text))
                            System.Windows.Forms.Clipboard.SetText(text);
                        else
                            System.Windows.Forms.Clipboard.Clear();
                    }
                }, Properties.Resources.projectfile_16x16));
                e.Menu.Items.Insert(2, new DXMenuItem("回听", (s1, e1) =>
                 {
                     if (richEditControl1.Document.Selection is DocumentRange range)
                     {
                         ListenBack?.Invoke(this, new EventArgs<DocumentRange> { Data=range});
                     }
                 }, Properties.Resources.回听_小));
                e.Menu.Items.Insert(3, new DXMenuItem("清空", (s1, e1) =>
                {
                    DocumentRange range = richEditControl1.Document.Range;
                    richEditControl1.Document.Delete(range);
                    // The interim run was deleted along with everything else, so a later call must
                    // append a fresh one rather than replace a stale range.
                    pgsRange = null;
                }, Properties.Resources.clear));
            };

            richEditControl1.GotFocus += RichEditControl1_GotFocus;
        }


        private void RichEditControl1_GotFocus(object sender, EventArgs e)
        {
            // Placing the caret in the editor stops StrollToEnd from moving it, which keeps the
            // user's position.
            if (richEditControl1.Focused)
                isAutoScroll = false;
        }

        private void ScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            if (e.Type == ScrollEventType.EndScroll)
            {
                // At the bottom, Value + LargeChange equals Maximum + 1. For example, Maximum 99,
                // LargeChange 20 and Value 80 give 100 == 100 and turn auto-scroll back on, while
                // Value 70 turns it off.
                if (scrollBar.Value + scrollBar.LargeChange == scrollBar.Maximum + 1)
                    isAutoScroll = true;
                else
                    isAutoScroll = false;
            }
        }

        private void ScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // Same bottom test as ScrollBar_Scroll, applied on every change of value rather than
            // only when a scroll ends.
            if (scrollBar.Value + scrollBar.LargeChange == scrollBar.Maximum + 1)
                isAutoScroll = true;
            else
                isAutoScroll = false;
        }

        private void SendInsertContentMessage(string text)
        {
            InsertContent?.Invoke(this, new EventArgs<string>
            {
                Data = text
            });
        }

        /// <summary>
        /// Appends one finished utterance, removing the interim run first so the final text takes
        /// its place. A header is written for the very first text (an empty document still has one
        /// paragraph, hence Count() &lt; 2) or whenever micName differs from the last speaker. Any
        /// exception is swallowed, leaving the document as far as it got.
        /// </summary>
        public void InsertFullTranformText(string micName, SpeakMessage msg)
        {
            try
            {
                if (richEditControl1.Document == null) return;
                if (pgsRange != null)
                {
                    richEditControl1.Document.Replace(pgsRange, string.Empty);
                    pgsRange = null;
                }

                if (richEditControl1.Document.Paragraphs.Count() < 2)
                {
                    mic_name = micName;
                    InsertHeader(micName, true);
                }
                else
                {
                    if (mic_name != micName)
                    {
                        mic_name = micName;
                        InsertHeader(micName, false);
                    }
                }
                DocumentRange range = richEditControl1.Document.AppendText(msg.Text);
                // Falls back to the principal's trial if no TrialMessage has supplied one yet.
                if (currentTrial == null)
                    currentTrial = (Thread.CurrentPrincipal as LoginPrincipal)?.TrialInfo;
                // The bookmark name joins the microphone with msg.BeginTime combined with
                // currentTrial.LastAudioSize, so the range of this final text can be found again
                // by speaker and time.
                richEditControl1.Document.CreateBookmark(range, $"BK{micName}_{msg.BeginTime + currentTrial.LastAudioSize}");
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes "micName：HH:mm:ss" in bold in the current colour, then starts a new paragraph for
        /// the text. For later headers, a paragraph is appended first so the header does not run on
        /// from the previous text.
        /// </summary>
        public void InsertHeader(string micName,bool isFirst=false)
        {
            if (!isFirst)
            {
                var paragraphs = richEditControl1.Document.Paragraphs.Append();
            }
            DocumentRange range = richEditControl1.Document.AppendText($"{micName}：{DateTime.Now.ToString("HH:mm:ss")}");
            CharacterProperties cp = richEditControl1.Document.BeginUpdateCharacters(range);
            cp.Bold = true;
            // colorIndex 0 gives DodgerBlue, then 1 gives the grey-blue, then 2 gives DodgerBlue
            // again.
            cp.ForeColor = colorIndex % 2== 0 ? Color.DodgerBlue:Color.FromArgb(112, 146, 190);
            richEditControl1.Document.EndUpdateCharacters(cp);
            var para = richEditControl1.Document.Paragraphs.Append();
            colorIndex =  colorIndex % 2+1;
        }

        /// <summary>
        /// Shows interim recognition text. The first call appends it and shades it light blue;
        /// later calls overwrite the same range until InsertFullTranformText removes it or the
        /// document is cleared.
        /// </summary>
        public void InsertPgsText(string text)
        {
            try
            {
                if (richEditControl1.Document == null) return;
                if (pgsRange != null)
                {
                    richEditControl1.Document.Replace(pgsRange, text);
                }
                else
                {
                    pgsRange = richEditControl1.Document.AppendText(text);
                    CharacterProperties cp = richEditControl1.Document.BeginUpdateCharacters(pgsRange);
                    cp.BackColor = Color.FromArgb(233, 247, 255);
                    richEditControl1.Document.EndUpdateCharacters(cp);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves the caret to the document end and scrolls to it only while auto-scroll is on.
        /// Errors are logged rather than thrown.
        /// </summary>
        public void StrollToEnd()
        {
            try
            {
                if (isAutoScroll)
                {
                    this.richEditControl1.Document.CaretPosition = this.richEditControl1.Document.Range.End;
                    this.richEditControl1.ScrollToCaret();
                }
            }
            catch (System.Exception ex)
            {
                SystemLogger.Error(ex);
            }
        }
    }
}
