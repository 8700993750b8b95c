using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Repository;
using lorbelor.Court.Client.Infrastructure.Notify;
using milefen.Court.Client.Core;
using milefen.Court.Client.Infrastructure.Controls;
using milefen.Court.Client.Infrastructure.Notify;
using milefen.Court.Client.Service.Entity;
using Xunit;

namespace milefen.Court.Client.Infrastructure.Tests
{
    public class InfrastructureTests
    {
        [Fact]
        public async Task EasyOp_calls_again_after_a_failure_and_throws_the_last_error_after_the_last_try()
        {
            int calls = 0;
            // TryDo keeps calling after a failure. Two failures and then success give 3 calls.
            Assert.Equal("ok", EasyOp.TryDo(() => ++calls < 3 ? throw new InvalidOperationException("try " + calls) : "ok"));
            Assert.Equal(3, calls);

            calls = 0;
            // With 2 tries and both failing, the error from the second call is the one thrown.
            var error = await Assert.ThrowsAsync<InvalidOperationException>(() => EasyOp.TryDoAsync<int>(() => throw new InvalidOperationException("try " + ++calls), 2));
            Assert.Equal(("try 2", 2), (error.Message, calls));
        }

        [Fact]
        public void ShowMessage_returns_the_button_pressed_in_each_button_set()
        {
            var cases = new[]
            {
                (MessageBoxButtons.YesNo, DialogResult.No),
                (MessageBoxButtons.OKCancel, DialogResult.OK),
                (MessageBoxButtons.YesNoCancel, DialogResult.Cancel),
                (MessageBoxButtons.YesNoCancel, DialogResult.Yes),
            };
            foreach (var (buttons, press) in cases)
            {
                // Abort is never pressed, so it marks "no result".
                DialogResult result = DialogResult.Abort;
                string shown = null;
                Ui.Run(async () =>
                {
                    // The timer ticks on the UI thread inside ShowMessage's modal loop, which is
                    // why it can press a button while ShowMessage blocks.
                    var timer = new System.Windows.Forms.Timer { Interval = 300 };
                    timer.Tick += (s, e) =>
                    {
                        var form = Application.OpenForms.OfType<ConfirmMessageBox>().FirstOrDefault();
                        if (form == null) return;
                        shown = form.Controls.Find("lbMessage", true)[0].Text;
                        // Moves the box to a known place first and clicks only on a later tick, so
                        // the click lands on the button.
                        if (form.Location != Ui.Place)
                        {
                            form.Location = Ui.Place;
                            return;
                        }
                        var button = form.Controls.Find("btn" + press, true)[0];
                        Ui.Click(button.PointToScreen(Ui.Center(button.ClientRectangle)));
                    };
                    timer.Start();
                    try { result = MessageBoxService.ShowMessage("当前签名未完成，是否关闭本次签名？", buttons); }
                    finally { timer.Dispose(); }
                });
                Assert.Equal(press, result);
                Assert.Equal("当前签名未完成，是否关闭本次签名？", shown);
            }
            // AbortRetryIgnore returns None at once. No timer is running here to press a button.
            Assert.Equal(DialogResult.None, MessageBoxService.ShowMessage("?", MessageBoxButtons.AbortRetryIgnore));
        }

        [Fact]
        public void FrmProcessing_runs_its_work_and_closes_and_a_notice_shows_its_text_at_the_point()
        {
            Ui.Run(async () =>
            {
                object got = null;
                var frm = new FrmProcessing("正在上传笔录……");
                frm.SetWorkAction(arg => { Thread.Sleep(300); got = arg; }, 42);
                // ShowDialog returns once the work (300 ms, with argument 42) has finished.
                frm.ShowDialog();
                Assert.Equal((42, true, null), (got, frm.WorkCompleted, frm.WorkException));

                var box = new MessageProcessBox(ProcessingState.SUCCESS, new Point(400, 300), "签名成功");
                box.Show();
                Assert.True(await Ui.Until(() => box.Visible));
                Assert.Equal("签名成功", box.Controls.Find("lbMessage", true)[0].Text);
                // The notice is centred horizontally on the point, with its top at the point's y.
                Assert.Equal((400, 300), (box.Left + box.Width / 2, box.Top));
                // The notice closes and disposes itself within 3.5 s.
                await Task.Delay(3500);
                Assert.True(box.IsDisposed);
            });
        }

        [Fact]
        public void MicrophoneEdit_passes_names_of_1_to_10_characters_and_maps_the_language()
        {
            Ui.Run(async () =>
            {
                var edit = new MicrophoneEdit(new Microphone { MicId = "mic-1-3", Name = "审判长" }, new DXValidationProvider());
                var passed = new List<string>();
                edit.MicNameChanged += (s, e) => passed.Add(e.Data.Text);
                var name = (TextEdit)edit.Controls.Find("textMicName", true)[0];
                // Only names of 1 to 10 characters are passed on. Empty, blank-only and
                // 11-character names are not.
                foreach (var text in new[] { "书记员", "", "   ", "一二三四五六七八九十", "一二三四五六七八九十一" })
                    name.Text = text;
                Assert.Equal(new[] { "书记员", "一二三四五六七八九十" }, passed);

                edit.UpdataItem(1, MicLanguageType.uygur.ToString());
                Assert.Equal(new List<string> { "mic-1-3", "uygur" }, edit.GetMicLanguage());
                // Without a language argument, index 6 falls back to mandarin.
                edit.UpdataItem(6);
                Assert.Equal(MicLanguageType.mandarin, (MicLanguageType)Enum.Parse(typeof(MicLanguageType), edit.GetMicLanguage()[1]));
                await Task.CompletedTask;
            });
        }

        [Fact]
        public void Gallery_caption_double_click_edits_in_place_and_a_slider_label_click_sets_the_value()
        {
            Ui.Run(async () =>
            {
                var gallery = new EditableGalleryControl { Dock = DockStyle.Fill };
                var group = new GalleryItemGroup();
                var item = new GalleryItem { Caption = "1号麦", Value = "mic-1" };
                group.Items.Add(new GalleryItem { Caption = "0号麦", Value = "mic-0" });
                group.Items.Add(item);
                gallery.Gallery.Groups.Add(group);
                var renamed = new List<GalleryItem>();
                gallery.GalleryItemTextChanged += (s, e) => renamed.Add(e.Data);
                using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = Ui.Place, Size = new Size(400, 300) })
                {
                    form.Controls.Add(gallery);
                    form.Show();
                    var info = ((EditableGallery)gallery.Gallery).GetItemInfo(item);
                    // A double click on the caption opens one TextEdit in the client area. The
                    // caption reads "temp" while the edit is open.
                    await Ui.Input(() => Ui.Click(gallery.PointToScreen(Ui.Center(info.TextBounds)), 2), () => gallery.Client.Controls.Count == 1, "double click on the caption");
                    var editor = (TextEdit)gallery.Client.Controls[0];
                    Assert.Equal(("1号麦", "temp"), (editor.Text, item.Caption));
                    editor.Text = "证人席";
                    // Return commits the text, raises the rename event and removes the editor.
                    await Ui.Input(Ui.PressReturn, () => renamed.Count > 0, "Return in the editor");
                    Assert.Equal(new[] { item }, renamed);
                    Assert.Equal("证人席", item.Caption);
                    Assert.Empty(gallery.Client.Controls);
                }

                var slider = new Slider { Location = new Point(10, 10), Size = new Size(300, 70) };
                slider.Properties.Maximum = 2;
                slider.Properties.ShowLabels = true;
                slider.Properties.Labels.AddRange(new[] { new TrackBarLabel("小", 0), new TrackBarLabel("中", 1), new TrackBarLabel("大", 2) });
                using (var form = new Form { StartPosition = FormStartPosition.Manual, Location = Ui.Place, Size = new Size(400, 200) })
                {
                    form.Controls.Add(slider);
                    form.Show();
                    var label = slider.ViewInfo.LabelsInfo.Single(l => l.Label.Value == 2);
                    // A click on the label for 2 must set the value to 2.
                    await Ui.Input(() => Ui.Click(slider.PointToScreen(Ui.Center(label.Bounds))), () => slider.Value == 2, "click on the label");
                }
            });
        }
    }
}
