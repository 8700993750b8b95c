using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Tests
{
    /// <summary>
    /// The hearing of NotesHearing; the case's vocabularies (hot words, false-alarm words, person and
    /// place names with the training's automatic ones) are put on CourtServer and the hearing's load
    /// message goes round the client once more, so that its side panels list them.
    /// </summary>
    public class PanelsHearing : NotesHearing
    {
        public PanelsHearing()
        {
            // The subscription is made first because Seen only holds messages sent after Watch,
            // and the refusal messages asserted later are NotificationMessages.
            Driver.Watch("NotificationMessage");
            Directory.CreateDirectory(Path.Combine(Dir, "court", "hotwords"));
            // The tests assert exactly these lists: two hot words, one false-alarm word, and a
            // person and a place name each with one automatic word.
            File.WriteAllText(Path.Combine(Dir, "court", "hotwords", "501.json"),
                "{\"hotword\":\"原告,被告\",\"foeHotword\":\"误词\",\"personName\":\"张三\",\"personNameAuto\":\"李四\",\"placeName\":\"北京\",\"placeNameAuto\":\"上海\"}");
            // The launch's own load may still be under way and list what it fetched before the words were put there:
            // then the load message goes round once more.
            for (var attempt = 1; ; attempt++)
            {
                Driver.Notify("DoInitializationMessage", "{}");
                // Three lines means the two hot words plus the false-alarm word. There are at most
                // three rounds of 10 s, and the failure on the third round propagates and fails
                // the fixture.
                try { Until(() => Driver.Items("personalityConfigView1.listHotWords").Length == 3, 10, "the case's hot words were not listed"); break; }
                catch (Xunit.Sdk.XunitException) when (attempt < 3) { }
            }
        }

        public JObject Held(params string[] path)
        {
            // A missing or half-written file gives an empty object, so polling callers see no
            // field instead of an exception.
            try { return JObject.Parse(File.ReadAllText(Path.Combine(new[] { Dir, "court" }.Concat(path).ToArray()))); }
            catch (Exception ex) when (ex is IOException || ex is JsonException) { return new JObject(); } // not there yet, or being written
        }

        /// <summary>
        /// A missing field reads as "", so Contains and EndsWith never meet null.
        /// </summary>
        public string HotWord(string field = "hotword") => (string)Held("hotwords", "501.json")[field] ?? "";
    }

    /// <summary>Acts on the side panels and dialogs of the client (paths: a MainView field, or an open form's type, then fields
    /// or positions in a list).</summary>
    public partial class Driver
    {
        private static object Target(string path)
        {
            var names = path.Split('.');
            // The last visible open form whose type name matches the first segment wins over a
            // MainView field of that name. Hidden forms are passed over so a closed one is not
            // picked.
            object target = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == names[0] && f.Visible);
            target = target == null ? Field(Form("MainView"), names[0]) : target;
            // A segment that parses as an integer indexes into the owner as an IList, as in
            // "Controls.0", so a field whose name is all digits can't be reached. Every other
            // segment is a field read.
            return names.Skip(1).Aggregate(target, (owner, name) => int.TryParse(name, out var i) ? ((System.Collections.IList)owner)[i] : Field(owner, name));
        }

        private static object ViewModel(object view)
        {
            var context = (DevExpress.Utils.MVVM.MVVMContext)Field(view, "mvvmContext1");
            // GetViewModel is generic and the view model type is known only at run time, so the
            // method is closed over ViewModelType by reflection.
            return typeof(DevExpress.Utils.MVVM.MVVMContext).GetMethod("GetViewModel").MakeGenericMethod(context.ViewModelType).Invoke(context, null);
        }

        private static Events.IEventAggregator Events() => DevExpress.Mvvm.ServiceContainer.Default.GetService<Events.IEventAggregator>();

        /// <summary>Sends a message of the client (Messages.name, from JSON) to its view models, on the UI thread.</summary>
        public void Notify(string name, string json) => OnUI(() =>
            Events().GetType().GetMethod("Notify").MakeGenericMethod(typeof(MainView).Assembly.GetType("milefen.Court.Client.Messages." + name))
                .Invoke(Events(), new[] { JsonConvert.DeserializeObject(json, typeof(MainView).Assembly.GetType("milefen.Court.Client.Messages." + name)) }));

        /// <summary>Clicks a button, menu item or control without waiting for what it opens.</summary>
        public void Press(string path) => Form("MainView").BeginInvoke(new Action(() =>
        {
            var target = Target(path);
            // Button and ToolStripItem have PerformClick. Any other control gets its protected
            // OnClick called so its Click handlers run.
            if (target is Button button) button.PerformClick();
            else if (target is ToolStripItem item) item.PerformClick();
            else typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(target, new object[] { EventArgs.Empty });
        }));

        /// <summary>Types the text into a box, or selects that line of a list.</summary>
        public void Set(string path, string text) => OnUI(() =>
        {
            var target = Target(path);
            // IndexOf gives -1 for text not in the list, and that clears the selection rather than
            // throwing.
            if (target is ListBox list) list.SelectedIndex = list.Items.IndexOf(text);
            else ((Control)target).Text = text;
            return 0;
        });

        /// <summary>The lines of a list, or the text of any other control (null while the form is not open).</summary>
        public string[] Items(string path) => OnUI(() =>
        {
            // A form that is not open or a missing member gives null, so callers can poll with
            // "?." while a form opens. Other exceptions still propagate.
            try { var target = Target(path); return target is ListBox list ? list.Items.Cast<object>().Select(i => i.ToString()).ToArray() : new[] { ((Control)target).Text }; }
            catch (Exception ex) when (ex is NullReferenceException || ex is MissingMemberException) { return null; }
        });

        /// <summary>The value at the path as text.</summary>
        public string Value(string path) => OnUI(() => Target(path)?.ToString());

        /// <summary>A property of the notes view's view model (AudioTransformerViewModel).</summary>
        public string OfNotes(string member) => OnUI(() => Field(ViewModel(((Control)Target("navigationFrame1.SelectedPage")).Controls[0]), member)?.ToString());

        /// <summary>A property of the view model of the view at the path, as text.</summary>
        public string Of(string path, string member) => OnUI(() => Field(ViewModel(Target(path)), member)?.ToString());

        /// <summary>Waits for a message box, gives its text and closes it.</summary>
        public string MessageBox()
        {
            for (var deadline = DateTime.Now.AddSeconds(15); DateTime.Now < deadline; Thread.Sleep(100))
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null) continue;
                var text = (string)Field(box, "msgbox_text");
                // Close is posted to the box's own thread because this loop runs off the UI
                // thread.
                box.BeginInvoke(new Action(box.Close));
                return text;
            }
            // If no box appears within 15 s, null is returned, and an Assert.Equal on the text
            // then fails.
            return null;
        }

        public void CloseForm(string type) { var form = Form(type); form?.BeginInvoke(new Action(form.Close)); }

        /// <summary>Answers the confirmation box shown (within 10 s) with its accept button.</summary>
        public void Confirm()
        {
            // If no confirmation box appears within 10 s, this returns silently and the caller's
            // next wait fails instead.
            for (var deadline = DateTime.Now.AddSeconds(10); DateTime.Now < deadline; Thread.Sleep(100))
            {
                var box = Application.OpenForms.OfType<Infrastructure.Notify.ConfirmMessageBox>().FirstOrDefault();
                if (box != null) { box.BeginInvoke(new Action(() => ((IButtonControl)box.AcceptButton).PerformClick())); return; }
            }
        }

        /// <summary>The messages of this type (Messages.name) the view models send from now on, as JSON.</summary>
        public void Watch(string name) =>
            GetType().GetMethod(nameof(Keep), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .MakeGenericMethod(typeof(MainView).Assembly.GetType("milefen.Court.Client.Messages." + name)).Invoke(this, null);

        /// <summary>
        /// This list is never cleared. Seen holds messages from earlier tests of the same hearing,
        /// so assertions look for a message with Contains or Any and never count them.
        /// </summary>
        private readonly List<string> seen = new List<string>();

        /// <summary>
        /// Each message is serialized as it arrives, so later changes to the object don't alter
        /// what was kept. The lock is there because Seen reads from the test thread.
        /// </summary>
        private void Keep<T>() => Events().Subscribe<T>(m => { lock (seen) seen.Add(JsonConvert.SerializeObject(m)); });

        public string[] Seen() { lock (seen) return seen.ToArray(); }

        public int TtsSpeed() => Service.Local.TtsService.Speed;
    }

    [Collection("notes")]
    public class PanelsTests : IClassFixture<PanelsHearing>
    {
        private readonly PanelsHearing hearing;
        private readonly Driver driver;

        public PanelsTests(PanelsHearing hearing) { this.hearing = hearing; driver = hearing.Driver; }

        private void Until(Func<bool> done, string failure) => NotesHearing.Until(done, 30, failure);

        private string File(string name, string text)
        {
            var path = Path.Combine(hearing.Dir, name);
            System.IO.File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// A single path is passed bare, and several are quoted and joined by spaces, as the file
        /// dialog's name box takes several names.
        /// </summary>
        private static string Many(params string[] paths) => paths.Length == 1 ? paths[0] : string.Join(" ", paths.Select(p => "\"" + p + "\""));

        [Fact]
        public void TheCaseHotWordsAreListedEditedAndEachChangeIsSyncedAndSaved()
        {
            const string list = "personalityConfigView1.listHotWords";
            Assert.Equal(new[] { "原告", "被告", "误词（误报）" }, driver.Items(list));

            // A word already held is refused with its message; the new one is added, synced and saved.
            driver.Set("personalityConfigView1.textWord", "证人 原告");
            driver.Press("personalityConfigView1.btnAdd");
            Until(() => hearing.HotWord().Contains("证人"), "the added word was not synced");
            // The refusal comes as a NotificationMessage, watched since the fixture was built.
            Assert.Contains(driver.Seen(), m => m.Contains("原告 已经存在！"));
            Until(() => System.IO.File.ReadAllText(Path.Combine(hearing.Dir, "app", "TempFile", "hotwords.txt")).Contains("证人"), "the added word was not saved");

            // A .txt gives its trimmed, distinct lines.
            driver.Press("personalityConfigView1.btnImport");
            Assert.Null(driver.FileDialog(File("词.txt", " 鉴定人 \r\n\r\n鉴定人\r\n书记员\r\n")));
            // " 鉴定人 ", a blank line, "鉴定人" and "书记员" become "鉴定人,书记员": lines trimmed, blanks and
            // duplicates dropped, order kept.
            Until(() => hearing.HotWord().Contains("鉴定人,书记员"), "the imported words were not synced");

            // Rename, bring to the front, false alarm and remove, through the list's menu.
            driver.Set(list, "被告");
            driver.Set("personalityConfigView1.textWord", "被告人");
            driver.Press("personalityConfigView1.menuChange");
            Until(() => hearing.HotWord().Contains("被告人"), "the renamed word was not synced");
            driver.Set(list, "证人");
            driver.Press("personalityConfigView1.menuTop");
            Until(() => driver.Items(list)[0] == "证人", "the word was not brought to the front");
            driver.Set(list, "被告人");
            driver.Press("personalityConfigView1.menuFoe");
            // A word marked as a false alarm goes in front of the ones already held, so the field
            // becomes "被告人,误词".
            Until(() => hearing.HotWord("foeHotword") == "被告人,误词", "the false-alarm word was not synced");
            driver.Set(list, "原告");
            driver.Press("personalityConfigView1.menuRemove");
            Until(() => !hearing.HotWord().Split(',').Contains("原告"), "the removed word was not synced");
            Assert.Equal(new[] { "证人", "被告人（误报）", "误词（误报）", "鉴定人", "书记员" }, driver.Items(list));

            // F1 asks for the first word at the notes' cursor and keeps it as a force word on the server.
            driver.Watch("InsertTextMessage");
            driver.Notify("KeyboardHookMessage", "{\"Key\":" + (int)Keys.F1 + "}");
            // 证人 was brought to the front above, so it is the word F1 takes.
            Until(() => hearing.HotWord("forceHotword") == "证人", "the force word was not synced");
            Assert.Contains(driver.Seen(), m => m.Contains("\"Text\":\"证人\""));
        }

        [Fact]
        public void ThePersonAndPlaceVocabulariesListTheCaseWordsAndEachAdditionAndRemovalReachesTheServer()
        {
            Assert.Equal(new[] { "张三", "李四（自动）" }, driver.Items("personNameView.listHotWords"));
            Assert.Equal(new[] { "北京", "上海（自动）" }, driver.Items("placeNameView.listHotWords"));
            // Editing the person and place vocabularies must leave the hot words as they were.
            var hotWords = hearing.HotWord();
            foreach (var (view, field, held, added, auto) in new[] { ("personNameView", "personName", "张三", "王五", "李四"), ("placeNameView", "placeName", "北京", "武当山", "上海") })
            {
                driver.Set(view + ".textWord", added);
                driver.Press(view + ".btnAdd");
                // An added name follows the held one, so the field becomes "张三,王五".
                Until(() => hearing.HotWord(field) == held + "," + added, "the added " + field + " did not reach the server");
                driver.Set(view + ".listHotWords", held);
                driver.Press(view + ".menuRemove");
                Until(() => hearing.HotWord(field) == added, "the removed " + field + " did not reach the server");
                Assert.Equal(new[] { auto + "（自动）", added }, driver.Items(view + ".listHotWords"));
                // The automatic word survives the removal and stays listed first with its （自动）
                // mark.
                Assert.Equal(auto, hearing.HotWord(field + "Auto"));
            }
            Assert.Equal(hotWords, hearing.HotWord());
        }

        [Fact]
        public void TheTrainedWordsAreShownEditedAndSentOnWithTheCaseHotWords()
        {
            Until(() => driver.Value("caseConfigView2.btnPatchResult.Enabled") == "True", "no training results");
            driver.Press("caseConfigView2.btnPatchResult");
            try
            {
                // The "== true" covers null while the dialog is still opening. The second list is
                // only read once the first matched.
                Until(() => driver.Items("PatchResultView.listPerson.listBoxControl1")?.SequenceEqual(new[] { "李四" }) == true
                    && driver.Items("PatchResultView.listPlace.listBoxControl1").SequenceEqual(new[] { "上海" }), "the trained words were not shown");
                driver.Set("PatchResultView.listPlace.listBoxControl1", "上海");
                driver.Press("PatchResultView.listPlace.删除ToolStripMenuItem");
                driver.Press("PatchResultView.btnOk");
                // The person word 李四 is kept and put after the hot words, while the deleted place
                // word 上海 is not sent.
                Until(() => hearing.HotWord().EndsWith(",李四"), "the kept words were not sent on");
            }
            finally { driver.CloseForm("PatchResultView"); }
        }

        [Fact]
        public void CaseMaterialGoesUpWholeOrInChunksTheListIsRefreshedAndAFileOverTheLimitIsRefused()
        {
            string doc = File("起诉状.pdf", "起诉状"), audio = Path.Combine(hearing.Dir, "庭审.mp3"), huge = Path.Combine(hearing.Dir, "huge.mp4");
            // The size is odd, so no even chunk size divides it and the last chunk is always a
            // short one. The fixed seed makes the content the same on every run.
            var sound = new byte[25 * 1024 * 1024 + 7];
            new Random(1).NextBytes(sound);
            System.IO.File.WriteAllBytes(audio, sound);
            // SetLength makes a 6 GiB file, over the 5G limit, without the test writing its bytes.
            using (var f = new FileStream(huge, FileMode.Create)) f.SetLength(6L * 1024 * 1024 * 1024);

            driver.Press("caseConfigView2.btnImport");
            Assert.Null(driver.FileDialog(Many(doc, huge)));
            Until(() => driver.Seen().Any(m => m.Contains("单个文件大小不可超过5G，请重新导入!")), "the file over the limit was not refused");

            // Listening starts before projection is switched on so that no refresh is missed. The
            // finally block switches projection off again.
            var refresh = hearing.Listen(hearing.CourtId + "PS");
            hearing.Driver.Click("btnProjectionScreen");
            try
            {
                driver.Press("caseConfigView2.btnImport");
                Assert.Null(driver.FileDialog(Many(doc, audio)));
                // One refresh when the dialog closes, one more when the chunked audio is up.
                Func<string, bool> refreshed = t => (string)JObject.Parse(t)["messageType"] == "Communication" && (string)JObject.Parse(t)["messageMap"]["CommunicationContent"] == "501";
                Assert.NotNull(NotesHearing.Next(refresh, refreshed));
                // The second refresh waits only on the chunked audio upload, so it gets up to 60
                // s.
                Assert.NotNull(NotesHearing.Next(refresh, refreshed, 60));
                var held = Path.Combine(hearing.Dir, "court", "dossier", "501", "files");
                // The stored name may carry a prefix, hence the wildcard. Single fails if a file
                // was stored twice.
                Assert.Equal("起诉状", System.IO.File.ReadAllText(Directory.GetFiles(held, "*起诉状.pdf").Single()));
                Assert.Equal(sound, System.IO.File.ReadAllBytes(Directory.GetFiles(held, "*庭审.mp3").Single()));
                Until(() => driver.Items("caseConfigView2.listCaseDocments").Contains("起诉状.pdf"), "the uploaded file was not listed");
            }
            finally { hearing.Driver.Click("btnProjectionScreen"); }
        }

        [Fact]
        public void TheCaseEarlierNotesAreListedAndDownloaded()
        {
            hearing.Driver.Click("barButtonItem5");
            var uploads = Path.Combine(hearing.Dir, "court", "notes", "501", "uploads.json");
            Until(() => System.IO.File.Exists(uploads) && JArray.Parse(System.IO.File.ReadAllText(uploads)).Any(u => (string)u["fields"]["notesType"] == "2"), "the notes were not uploaded");
            driver.Press("assistEditView1.btnDownload");
            Until(() => driver.Items("assistEditView1.listSummary").Length > 0, "the earlier notes were not listed");
            var saved = Path.Combine(hearing.Dir, "earlier.docx");
            // The list's lines are addresses, and the last one is downloaded.
            using (var web = new WebClient()) web.DownloadFile(driver.Items("assistEditView1.listSummary").Last(), saved);
            Assert.Contains("庭审笔录", NotesHearing.DocxText(saved));
        }

        [Fact]
        public void FeedbackWithAttachmentsReachesTheServerAndTheLimitsAreRefusedWithTheirMessages()
        {
            var files = Enumerable.Range(1, 4).Select(i => File(i + ".txt", "附件" + i)).ToArray();
            var big = Path.Combine(hearing.Dir, "big.txt");
            System.IO.File.WriteAllBytes(big, new byte[11 * 1024 * 1024]);
            hearing.Driver.Click("btnUser");
            try { Feedback(files, big); }
            finally { driver.CloseForm("UserCenterView"); }
            var sent = (JObject)JArray.Parse(System.IO.File.ReadAllText(Path.Combine(hearing.Dir, "court", "feedback", "feedback.json")))[0];
            // The 600-character description arrives cut to 500.
            Assert.Equal((500, "13800000000"), (((string)sent["fields"]["problemDescribe"]).Length, (string)sent["fields"]["tel"]));
            Assert.Equal(new[] { "1.txt", "2.txt" }, sent["files"].Select(f => (string)f));
            Assert.Equal("附件2", System.IO.File.ReadAllText(Path.Combine(hearing.Dir, "court", "feedback", "1", "2.txt")));
        }

        private void Feedback(string[] files, string big)
        {
            Until(() => driver.Items("UserCenterView.labUserName") != null, "no feedback form");
            // Four files are over the limit of three, and 11 MiB is over the 10M limit. Each
            // choice must show its own error.
            foreach (var (chosen, error) in new[] { (Many(files), "最多可以导入3个文件,已达上限!"), (Many(big), "最多可以导入文件大小为10M,现已达到上限!") })
            {
                driver.Press("UserCenterView.btnImport");
                Assert.Null(driver.FileDialog(chosen));
                Until(() => driver.Items("UserCenterView.labError")[0] == error, error);
            }
            driver.Press("UserCenterView.btnImport");
            Assert.Null(driver.FileDialog(Many(files.Take(2).ToArray())));
            Until(() => driver.Items("UserCenterView.listFiles").Length == 2, "the attachments were not listed");

            driver.Set("UserCenterView.memoDescription", new string('问', 600));
            driver.Set("UserCenterView.textPhone", "13800000000");
            driver.Press("UserCenterView.btnCommit");
            Assert.Equal("问题反馈提交成功！", driver.MessageBox());
        }

        [Fact]
        public void TheLitigantAndBystanderPagesAreTheSettingsAddressesWithTheTrialCode()
        {
            var config = System.Xml.Linq.XDocument.Load(Path.Combine(hearing.Dir, "app", "milefen.Court.Client.exe.config"));
            Func<string, string> setting = key => config.Descendants("add").Single(a => (string)a.Attribute("key") == key).Attribute("value").Value;
            // The code shown in both addresses is the caseNums of the last trial record.
            var code = (string)JArray.Parse(System.IO.File.ReadAllText(Path.Combine(hearing.Dir, "court", "trials", "501.json"))).Last()["caseNums"];
            hearing.Driver.Click("btnAuthentication");
            try { Pages(setting, code); }
            finally { driver.CloseForm("AuthenticationView"); }
        }

        private void Pages(Func<string, string> setting, string code)
        {
            // While the form opens, Items is null and the comparison is false, so the wait goes
            // on.
            Until(() => driver.Items("AuthenticationView.linkBystander")?[0].Length > 0, "the pages' addresses were not shown");
            Assert.Equal(new[] { setting("LitigantUrl") + code }, driver.Items("AuthenticationView.linkLitigant"));
            Assert.Equal(new[] { setting("BystanderUrl") + code }, driver.Items("AuthenticationView.linkBystander"));
            driver.Press("AuthenticationView.btnShowWeb");
            Until(() => driver.Value("AuthenticationView.linkBystander.Visible") == "True", "the bystander page was not shown");
        }

        [Fact]
        public void FuzzySearchListsTheCourtAndCaseFuzzyWordsAndTheCaseEditReachesTheServer()
        {
            const string panel = "navigationFrame1.SelectedPage.Controls.0.fuzzySearchView1.";
            Directory.CreateDirectory(Path.Combine(hearing.Dir, "court", "fuzzy"));
            File(Path.Combine("court", "fuzzy", hearing.CourtId + ".json"), "{\"fuzzyWords\":\"原稿,被稿\"}");
            File(Path.Combine("court", "fuzzy", "501.json"), "{\"fuzzyWords\":\"上述人\"}");
            hearing.Driver.Click("barFuzzySearchItem");
            Until(() => driver.OfNotes("FuzzySearchVisible") == "True" && driver.Items(panel + "memoCaseWords")[0] == "上述人", "fuzzy search was not opened");
            Assert.Equal(new[] { "原稿", "被稿" }, driver.Items(panel + "listCourtWords"));
            // The lines are trimmed and the blank line is dropped, giving "上述人,被上述人".
            driver.Set(panel + "memoCaseWords", "上述人\n\n 被上述人 ");
            driver.Press(panel + "btnSave");
            Until(() => (string)hearing.Held("fuzzy", "501.json")["fuzzyWords"] == "上述人,被上述人", "the edit did not reach the server");
        }

        [Fact]
        public void TheCollapseStripFoldsTheLeftColumnsAndAddEvidenceNeedsItsSetting()
        {
            driver.Press("btnControl");
            Until(() => driver.Of("MainView", "IsVisible") == "True" && driver.Value("navBarControl1.Visible") == "False", "the left columns were not folded away");
            driver.Press("btnControl");
            Until(() => driver.Of("MainView", "IsVisible") == "False" && driver.Value("navBarControl1.Visible") == "True", "the left columns did not come back");
            Assert.Equal("Never", driver.Value("btnAddEvidence.Visibility")); // BackStageManagement is empty in the hearing's settings
        }
    }

    /// <summary>The settings test closes the court (the mode times are reported at the close), so it has a hearing of its own.</summary>
    [Collection("notes")]
    public class SettingsPanelsTests : IClassFixture<NotesHearing>
    {
        private readonly NotesHearing hearing;

        public SettingsPanelsTests(NotesHearing hearing) { this.hearing = hearing; }

        [Fact]
        public void TheSettingsDialogsModeAnnouncementsAndMicrophoneReachTheirReadersAndTheModeTimesAreReportedAtClose()
        {
            var driver = hearing.Driver;
            var tts = Path.Combine(hearing.Dir, "court", "tts");
            // Skilled mode for some seconds, then learning mode until the court closes; the court rules at speed 4,
            // no witness text; the microphone renamed and speaking Uyghur.
            driver.Settings(false, "肃静", "", 4, "书记员", "维语");
            var skilledFrom = DateTime.Now;
            // Speed 4 set in the dialog is held by the TTS service as 4 * 6553 = 26212.
            NotesHearing.Until(() => driver.TtsSpeed() == 4 * 6553 && driver.Of("MainView", "IsPatternVisible") == "False", 10, "the speed or skilled mode did not follow");
            driver.Click("barButtonItem2");
            driver.Click("barButtonItem1");
            NotesHearing.Until(() => Directory.Exists(tts) && Directory.GetFiles(tts).Length == 1, 10, "the court rules were not spoken");
            // CourtServer's speech: a 44-byte header, then 1600 * 49152 / (16384 + speed) samples a character.
            Assert.Equal(44 + 2 * (1600 * 49152 / (16384 + 4 * 6553)), new FileInfo(Directory.GetFiles(tts)[0]).Length);
            // The court rules at speed 4 give 44 + 2 * (1600 * 49152 / 42596) bytes, and with
            // integer division that is 44 + 2 * 1846 = 3736.
            var mics = Path.Combine(hearing.Dir, "court", "mics", hearing.CourtId + ".json");
            NotesHearing.Until(() => File.ReadAllText(mics).Contains("书记员"), 10, "the microphone was not renamed on the server");
            // This gives a witness speech, had one been asked for, time to land before the file
            // count is checked again.
            Thread.Sleep(1500);
            Assert.Single(Directory.GetFiles(tts)); // the empty witness text asked for no speech
            // Skilled time runs from the first Settings call until the switch to learning mode.
            // The report may differ by -0.01 to +0.02 minutes (-0.6 s to +1.2 s).
            var skilled = (DateTime.Now - skilledFrom).TotalMinutes;
            driver.Settings(true, "肃静", "", 4);
            NotesHearing.Until(() => driver.Of("MainView", "IsPatternVisible") == "True", 10, "learning mode was not shown");
            // Three seconds of learning mode is 0.05 minutes, the least the report's learningTime
            // is allowed below.
            Thread.Sleep(3000);

            driver.Click("btnOpenCourt");
            var session = Path.Combine(hearing.Dir, "court", "trialMix", "501.json");
            NotesHearing.Until(() => File.Exists(session) && File.ReadAllText(session).Contains("begin"), 20, "the court did not open");
            hearing.Send(hearing.CourtId, new { messageType = "VoiceOnebest", messageMap = new { courtId = hearing.CourtId, lineId = "m-1-1", text = "yaxshimusiz", pgs = 1, beginTime = 1200, endTime = 2000 } });
            // With no glossary CourtServer's trans/mic marks the text with its type.
            NotesHearing.Until(() => driver.Pane("richEditControl1", "BK书记员_12").Contains("〔ugcn〕yaxshimusiz"), 20, "the Uyghur microphone's sentence was not translated");
            driver.Click("btnCloseCourt");
            driver.Confirm();
            var report = Path.Combine(hearing.Dir, "court", "stats", "modelTime.json");
            NotesHearing.Until(() => File.Exists(report), 30, "the mode times were not reported");
            var times = JArray.Parse(File.ReadAllText(report)).Last()["value"];
            Assert.InRange((double)times["skilledTime"], skilled - 0.01, skilled + 0.02);
            Assert.True((double)times["learningTime"] >= 0.05);
        }
    }
}
