/*
 * Keeps one pending text range (pgsRange) at the document's transform mark and sends JSON
 * snapshots of the document to a projection channel. AppendText with pgs 0 rewrites that range in
 * place; a nonzero pgs adds a bookmark, keeps a clone in lastRang, resets the range and sends a
 * paragraph message on a background task. A speaker-name change or a newly inserted transform mark
 * empties the pending text and drops the range. CheckSelection keeps a selection out of the
 * pending text by moving it just before it, and the send methods pass pgsRange to the document
 * manager.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using milefen.Court.Client.Core;
using milefen.Court.Client.Office;
using milefen.Court.Client.Office.CloudSynchronization;
using Newtonsoft.Json;
using System.Threading.Tasks;
using milefen.Court.Client.Infrastructure;
using milefen.Court.Client.Service.State;

namespace milefen.Court.Client.Views
{
    public class PgsSummaryManager : SummaryManager
    {
        /// <summary>
        /// Range holding the current pending text; null means the next AppendText call inserts a
        /// new range at the transform mark.
        /// </summary>
        private RangeWrapper pgsRange;
        /// <summary>
        /// Last speaker name seen; starts empty, so the first non-empty name counts as a change and
        /// clears any pending text.
        /// </summary>
        private string speakName = string.Empty;
        public PgsSummaryManager(DocumentManager documentManager, TransformContentManager transformContentManagerr)
            : base(documentManager, transformContentManagerr)
        {
            // A new transform mark makes the old range stale, so it is emptied, and the name is
            // reset so the next named speaker also counts as a change.
            documentManager.InsertedTransformMark += (s, e) =>
            {
                speakName = string.Empty;
                ClearPgs();
            };
        }

        /// <summary>
        /// Returns false for pgs 0 without touching speakName or the range.
        /// </summary>
        protected override bool ApendSpeaker(int pgs, string name)
        {
            if (pgs == 0)
                return false;
            // Clearing happens before the base call, so the previous speaker's pending text is
            // removed before the new speaker is appended.
            if (speakName != name)
            {
                speakName = name;
                ClearPgs();
            }
            return base.ApendSpeaker(pgs, name);
        }

        /// <summary>
        /// Any exception drops pgsRange, so the next call inserts a fresh range instead of reusing
        /// a broken one.
        /// </summary>
        protected override void AppendText(int pgs, string text, string bookMark, string name)
        {
            try
            {
                // Zero pgs rewrites the pending text in place, with no bookmark, and the range
                // stays pending for the next call.
                if (pgs == 0)
                {
                    if (pgsRange == null)
                    {
                        pgsRange = documentManager.InsertTextAtTransformMark(text);
                        if (pgsRange != null)
                        {
                            documentManager.HighligtText(pgsRange, false);
                        }
                    }
                    else
                    {
                        pgsRange.Text = text;
                        documentManager.HighligtText(pgsRange, false);
                    }
                }
                else
                {
                    // Nonzero pgs: the text is written, tied to the bookmark, then the range is
                    // highlighted with true and replaced by ResetPgsRange, so the next call starts
                    // a new pending range.
                    if (pgsRange == null)
                    {
                        pgsRange = documentManager.InsertTextAtTransformMark(text, bookMark);
                        if (pgsRange != null)
                        {
                            documentManager.HighligtText(pgsRange, false);
                        }
                    }
                    else
                    {
                        pgsRange.Text = text;
                        documentManager.HighligtText(pgsRange, false);
                        documentManager.AddBookmark2(pgsRange, bookMark);
                    }
                    // The clone is taken before ResetPgsRange replaces pgsRange.
                    lastRang = documentManager.Clone(pgsRange);
                    documentManager.HighligtText(pgsRange, true);
                    pgsRange = documentManager.ResetPgsRange();

                    // Runs on a worker task with errors swallowed;
                    // SendHighFrequencyParagraphMessage then reads pgsRange, which by now is the
                    // range from ResetPgsRange.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            this.SendHighFrequencyParagraphMessage();
                        }
                        catch
                        {
                        }
                    });
                }

            }
            catch
            {
                pgsRange = null;
            }
        }

        /// <summary>
        /// Highlights with true and empties the text before dropping the reference; does nothing
        /// when there is no pending range.
        /// </summary>
        private void ClearPgs()
        {
            if (pgsRange != null)
            {
                documentManager.HighligtText(pgsRange, true);
                var str = pgsRange.Text;
                pgsRange.Text = string.Empty;
                pgsRange = null;
            }
        }

        protected override bool InsertPgs
        {
            get { return true; }
        }

        /// <summary>
        /// Passes the pending range to the document manager only when one exists; otherwise the
        /// one-argument overload is used.
        /// </summary>
        protected override string GetTransformerMessage()
        {
            return pgsRange == null ? documentManager.GetTransformerText(ProjectionTextLength) : documentManager.GetTransformerText(ProjectionTextLength, pgsRange);
        }

        /// <summary>
        /// Base state is cleared first; the pending text is then emptied as in ClearPgs, but any
        /// exception is swallowed here.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            try
            {
                if (pgsRange != null)
                {
                    documentManager.HighligtText(pgsRange, true);
                    pgsRange.Text = string.Empty;
                    pgsRange = null;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 检查是否需要处理的选中区域
        /// </summary>
        /// <param name="range"></param>
        public override void CheckSelection(RangeWrapper range)
        {
            // Both branches move the selection so it ends just before the protected text and,
            // where needed, a separating space.
            try
            {
                var transformRng = documentManager.GetTransformRange2();
                if (transformRng == null || range == null)
                    return;
                var end = range.End;
                var start = range.Start;

                if (pgsRange != null)
                {
                    var tranformStart = pgsRange.Start;
                    var transformEnd = pgsRange.End;
                    // Triggers when the selection end lies inside the pending range or up to 8
                    // characters past it, or when the selection covers the range. Example: range
                    // 100..120 triggers for end 100..128, but not for 129.
                    if ((end <= transformEnd + 8 && end >= tranformStart) || (start <= tranformStart && end >= transformEnd))
                    {
                        var prevRange = documentManager.GetRange(tranformStart - 1, tranformStart);
                        var curRang = documentManager.GetRange(tranformStart, tranformStart);
                        // When the character before the range is not whitespace, a space is
                        // inserted at the range start, so the range is fetched again one position
                        // later (101..121 in the example above).
                        if (!string.IsNullOrWhiteSpace(prevRange.Text))
                        {
                            documentManager.InsertText(" ", curRang);
                            pgsRange = documentManager.GetRange(tranformStart + 1, transformEnd + 1);
                            // The selection is cut to end at the old start, which is now just
                            // before the inserted space; a selection starting inside the range
                            // collapses to a caret there.
                            if (start < tranformStart)
                            {
                                var selRang = documentManager.GetRange(start, tranformStart);
                                selRang?.Select();
                            }
                            else
                            {
                                var selRang = documentManager.GetRange(tranformStart, tranformStart);
                                selRang?.Select();
                            }
                        }
                        else
                        {
                            // The preceding character is already whitespace, so the selection is
                            // cut to end before it, at start minus 1.
                            if (start < tranformStart)
                            {
                                var selRang = documentManager.GetRange(start, tranformStart - 1);
                                selRang?.Select();
                            }
                            else
                            {
                                var selRang = documentManager.GetRange(tranformStart - 1, tranformStart - 1);
                                selRang?.Select();
                            }
                        }
                    }
                }
                else
                {
                    // With no pending range, the transform mark range is used instead, with no
                    // 8-character allowance and no range to shift after inserting the space.
                    var transformEnd = transformRng.End;
                    var transformStart = transformRng.Start;
                    if ((end <= transformEnd && end >= transformStart) || (start <= transformStart && end >= transformEnd))
                    {
                        var prevRange = documentManager.GetRange(transformStart - 1, transformStart);
                        var curRang = documentManager.GetRange(transformStart, transformStart);
                        // Returns early if either range cannot be built, for example at the very
                        // start of the document.
                        if (prevRange == null || curRang == null)
                            return;
                        if (!string.IsNullOrWhiteSpace(prevRange.Text))
                        {
                            documentManager.InsertText(" ", curRang);
                            if (start < transformStart)
                            {
                                var selRang = documentManager.GetRange(start, transformStart);
                                selRang?.Select();
                            }
                            else
                            {
                                var selRang = documentManager.GetRange(transformStart, transformStart);
                                selRang?.Select();
                            }
                        }
                        else
                        {
                            if (start < transformStart)
                            {
                                var selRang = documentManager.GetRange(start, transformStart - 1);
                                selRang?.Select();
                            }
                            else
                            {
                                var selRang = documentManager.GetRange(transformStart - 1, transformStart - 1);
                                selRang?.Select();
                            }
                        }
                    }
                }
                // Runs after every check that got this far, whether or not the selection was
                // changed.
                GC.Collect();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Does nothing unless the projection screen state is on and the new cloud sync flag is
        /// off; with no selection argument, the current selection is used.
        /// </summary>
        public override void SendHighFrequencyParagraphMessage(RangeWrapper selection = null)
        {
            try
            {
                if (!StateBase.IsProjectionScreen || isNewCloudSync)
                    return;
                if (selection == null) selection = documentManager.GetSelection();
                var highFrequencyParagraph = documentManager.GetHighFrequencyParagraphText3(selection, pgsRange);
                // The message is the literal prefix "true1" followed by the JSON of the paragraph
                // data.
                var messageText = string.Format("{0}{1}", "true1", JsonConvert.SerializeObject(highFrequencyParagraph));
                transformContentManager.SendMessage(messageText);
                messageText = null;
                GC.Collect();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Sends the full document snapshot, computed with the flag true, behind the prefix
        /// "true0"; skipped when not projecting or when new cloud sync is on.
        /// </summary>
        public override void SendFullTransformerMessage()
        {
            try
            {
                if (!StateBase.IsProjectionScreen)
                    return;
                if (!isNewCloudSync)
                {
                    var fullTransformer = documentManager.GetFullTransformerText3(pgsRange, true);
                    var messageText = string.Format("{0}{1}", "true0", JsonConvert.SerializeObject(fullTransformer));
                    transformContentManager.SendMessage(messageText);
                    // Page list is cleared and nulled once sent; any exception, including a null
                    // pages object, is swallowed.
                    fullTransformer.pages.pageList.Clear();
                    fullTransformer.pages.pageList = null;
                    messageText = null;
                    GC.Collect();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Same as SendFullTransformerMessage, but passes false to GetFullTransformerText3 and uses
        /// the prefix "true2".
        /// </summary>
        public override void SendFullTransformerMessage2()
        {
            try
            {
                if (!StateBase.IsProjectionScreen)
                    return;
                if (!isNewCloudSync)
                {
                    var fullTransformer = documentManager.GetFullTransformerText3(pgsRange, false);
                    var messageText = string.Format("{0}{1}", "true2", JsonConvert.SerializeObject(fullTransformer));
                    transformContentManager.SendMessage(messageText);
                    fullTransformer.pages.pageList.Clear();
                    fullTransformer.pages.pageList = null;
                    messageText = null;
                    GC.Collect();
                }
            }
            catch
            {

            }
        }
    }
}
