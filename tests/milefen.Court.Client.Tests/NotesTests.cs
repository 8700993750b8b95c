using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.Util;
using DocumentFormat.OpenXml.Packaging;
using W = DocumentFormat.OpenXml.Wordprocessing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Tests
{
    /// <summary>
    /// The client's Program.Main in a domain of its own (its files copied with its settings: free ports, a court
    /// of its own, CloudSync "1"), a CourtServer holding a case, the court's microphone and two templates, and the broker; the host
    /// launches the hearing with one template. The ribbon is clicked inside the client's domain (Driver).
    /// </summary>
    public class NotesHearing : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "notes-" + Guid.NewGuid().ToString("N"));
        public readonly string CourtId = "N" + Guid.NewGuid().ToString("N").Substring(0, 8);
        public readonly CourtServer.Server Court;
        public readonly Driver Driver;
        public readonly string Notes;
        private readonly IConnection mq;
        private readonly ISession session;
        private readonly Thread ui;
        private readonly AppDomain domain;
        /// <summary>
        /// Field initializers run before the constructor body, so this check sees the broker before
        /// start.sh could start it.
        /// </summary>
        private readonly bool brokerStartedHere = !ClientStartTests.Answers(61613);

        public NotesHearing() : this("1") { }

        /// <summary>wordPaging: the client's WordPaging setting; template false: the host launches the hearing without one (templateUrl "").</summary>
        protected NotesHearing(string cloudSync, string wordPaging = "false", bool template = true)
        {
            if (brokerStartedHere) ClientStartTests.Script("start.sh");
            // Mono's file dialogs start in the desktop folder and refuse to save when it is missing.
            Directory.CreateDirectory(Dir);
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", Dir);
            int courtPort = ClientStartTests.FreePort(), listenPort = ClientStartTests.FreePort();
            var data = Path.Combine(Dir, "court");
            Directory.CreateDirectory(Path.Combine(data, "cases"));
            // Case 501. Its caseNo must equal the caseName the host sends at launch.
            File.WriteAllText(Path.Combine(data, "cases", "c.json"), "{\"caseInfoId\":\"501\",\"caseNo\":\"(2026)笔001号\",\"caseType\":1}");
            Directory.CreateDirectory(Path.Combine(data, "mics"));
            // The court's microphone list, found by the server under the CourtId.
            File.WriteAllText(Path.Combine(data, "mics", CourtId + ".json"), "[{\"micId\":\"m-1-1\",\"micName\":\"审判长\"}]");
            // Two templates on the server. The launch uses the first, and the template dialog test
            // picks the second. Their body texts are what the tests look for.
            Docx(Path.Combine(data, "templates", "民事模板.docx"), "民事庭审笔录");
            Docx(Path.Combine(data, "templates", "刑事模板.docx"), "刑事庭审笔录");
            Court = new CourtServer.Server(courtPort, data);
            Court.Start();
            mq = new ConnectionFactory("tcp://127.0.0.1:61613").CreateConnection();
            session = mq.CreateSession();
            mq.Start();

            var bin = AppDomain.CurrentDomain.BaseDirectory;
            var app = Path.Combine(Dir, "app");
            Directory.CreateDirectory(app);
            // The app folder becomes the domain's ApplicationBase, so it needs the client, this
            // test assembly (for Driver) and native .so libraries.
            foreach (var file in Directory.GetFiles(bin).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe") || f.EndsWith(".config") || f.EndsWith(".so")))
                File.Copy(file, Path.Combine(app, Path.GetFileName(file)), true);
            var config = XDocument.Load(Path.Combine(bin, "client.config"));
            foreach (var add in config.Root.Element("appSettings").Elements("add"))
            {
                var key = (string)add.Attribute("key");
                var value = key == "CourtId" ? CourtId : key == "ListenPort" ? listenPort.ToString()
                    : key == "WebSocketListenPort" ? ClientStartTests.FreePort().ToString() : key == "CloudSync" ? cloudSync : key == "WordPaging" ? wordPaging
                    : ((string)add.Attribute("value")).Replace("127.0.0.1:8090", "127.0.0.1:" + courtPort);
                add.SetAttributeValue("value", value);
            }
            var configPath = Path.Combine(app, "milefen.Court.Client.exe.config");
            config.Save(configPath);
            domain = AppDomain.CreateDomain("client", null, new AppDomainSetup { ApplicationBase = app, ConfigurationFile = configPath });
            ui = new Thread(() => domain.ExecuteAssembly(Path.Combine(app, "milefen.Court.Client.exe"))) { IsBackground = true };
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // The Driver is created from the copy inside the client's domain. As a
            // MarshalByRefObject it is used here through a proxy, and it acts on the client's
            // forms.
            Driver = (Driver)domain.CreateInstanceFromAndUnwrap(Path.Combine(app, Path.GetFileName(typeof(Driver).Assembly.Location)), typeof(Driver).FullName);
            // The ListenPort answering is the sign that the program is up. Only then can the
            // launch be sent.
            Until(() => ClientStartTests.Answers(listenPort), 60, "the client did not listen on ListenPort");

            // ReceiveTimeout makes a client that never reports its view fail the read instead of
            // hanging the fixture.
            using (var tcp = new TcpClient("127.0.0.1", listenPort) { ReceiveTimeout = 30000 })
            {
                var stream = tcp.GetStream();
                var launch = JsonConvert.SerializeObject(new
                {
                    operation = "processControl", controlType = 1, caseName = "(2026)笔001号",
                    caseData = new { xyId = CourtId, soundCardMac = "00-11-22" },
                    templateUrl = template ? $"http://127.0.0.1:{courtPort}/templates/{Uri.EscapeDataString("民事模板.docx")}" : ""
                });
                var bytes = Encoding.UTF8.GetBytes(launch);
                stream.Write(bytes, 0, bytes.Length);
                var read = ClientStartTests.Objects(stream);
                JObject reply;
                // Receipts and answers are skipped. Only the view status decides whether the
                // launch worked.
                do reply = read(); while ((string)reply["type"] != "viewLoadStatus");
                Assert.Equal("success", (string)reply["status"]);
            }
            // The notes file the client opens, named by CourtId and case 501.
            Notes = Path.Combine(app, "TempFile", "Notes", CourtId, "501_1", "Summary.docx");
            // Without a template the document holds only a paragraph mark, so "\r" just shows that
            // a document is open.
            Until(() => File.Exists(Notes) && Driver.Text().Contains(template ? "民事庭审笔录" : "\r"), 30, "the notes did not open");
        }

        public static void Until(Func<bool> done, int seconds, string failure)
        {
            var deadline = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                // Checked only after a failed try, so a condition true at once never fails on
                // time.
                Assert.True(DateTime.Now < deadline, failure);
                Thread.Sleep(200);
            }
        }

        public static void Docx(string path, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var doc = WordprocessingDocument.Create(path, DocumentFormat.OpenXml.WordprocessingDocumentType.Document))
                doc.AddMainDocumentPart().Document = new W.Document(new W.Body(new W.Paragraph(new W.Run(new W.Text(text)))));
        }

        public static string DocxText(string path)
        {
            // The file is read whole and parsed from memory, so no handle stays open on a file the
            // client may be writing.
            using (var copy = new MemoryStream(File.ReadAllBytes(path)))
            using (var doc = WordprocessingDocument.Open(copy, false))
                return doc.MainDocumentPart.Document.Body.InnerText;
        }

        /// <summary>Listens on a topic; the texts that arrive go into the collection.</summary>
        public BlockingCollection<string> Listen(string topic)
        {
            var texts = new BlockingCollection<string>();
            session.CreateConsumer(SessionUtil.GetDestination(session, "topic://" + topic)).Listener += m => texts.Add(((ITextMessage)m).Text);
            // The subscription needs a moment to take hold. A topic does not keep messages sent
            // before a consumer exists.
            Thread.Sleep(500);
            return texts;
        }

        public void Send(string topic, object message)
        {
            var producer = session.CreateProducer(SessionUtil.GetDestination(session, "topic://" + topic));
            var text = producer.CreateTextMessage();
            text.Text = JsonConvert.SerializeObject(message);
            producer.Send(text);
        }

        public static string Next(BlockingCollection<string> texts, Func<string, bool> match, int seconds = 15)
        {
            var deadline = DateTime.Now.AddSeconds(seconds);
            while (texts.TryTake(out var text, Math.Max(0, (int)(deadline - DateTime.Now).TotalMilliseconds)))
                if (match(text)) return text;
            // Null, not an exception, on timeout. Callers assert on it.
            return null;
        }

        public void Dispose()
        {
            // Closing is only started and the UI thread is awaited at most 30 s. Any failure is
            // swallowed so the rest of the cleanup still runs.
            try { Driver.Close(); ui.Join(30000); } catch (Exception) { } // not unloaded (see HearingTests)
            mq.Close();
            Court.Stop();
            ClientStartTests.EndProcessesIn(Dir);
            if (brokerStartedHere) ClientStartTests.Script("stop.sh");
            try { Directory.Delete(Dir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }

    /// <summary>Acts on the client's main window from inside the client's domain.</summary>
    public partial class Driver : MarshalByRefObject
    {
        /// <summary>
        /// Forms are found by type name because their types belong to the client's assembly. A
        /// hidden form also matches.
        /// </summary>
        private static Form Form(string type) => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == type);

        /// <summary>A field or property of the object, public or not.</summary>
        private static object Field(object owner, string name)
        {
            const BindingFlags any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
            // Base types are walked because reflection does not return private members declared on
            // a base class.
            for (var type = owner.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, any);
                if (field != null) return field.GetValue(owner);
                var property = type.GetProperty(name, any);
                if (property != null) return property.GetValue(owner);
            }
            throw new MissingMemberException(owner.GetType().Name, name);
        }

        private static MainViewModel Model() => ((DevExpress.Utils.MVVM.MVVMContext)Field(Form("MainView"), "mvvmContext1")).GetViewModel<MainViewModel>();

        /// <summary>
        /// Invoke runs the call on the UI thread and waits, so the value comes back to the caller.
        /// </summary>
        private static T OnUI<T>(Func<T> get) { var main = Form("MainView"); return (T)main.Invoke(get); }

        /// <summary>Clicks a ribbon item of the main window (its field name) without waiting for what it opens.</summary>
        public void Click(string item)
        {
            var main = Form("MainView");
            var bar = Field(main, item);
            // BeginInvoke keeps a modal dialog, opened by the click, from blocking this call.
            main.BeginInvoke(new Action(() => bar.GetType().GetMethod("PerformClick").Invoke(bar, null)));
        }

        /// <summary>Waits for a dialog, selects a line of its list and clicks its button.</summary>
        public bool Choose(string dialog, string list, string line, string button)
        {
            var deadline = DateTime.Now.AddSeconds(15);
            Form form;
            // Waits up to 15 s for the dialog to exist and be visible. Otherwise the answer is
            // false and nothing is clicked.
            while ((form = Form(dialog)) == null || !form.Visible)
            {
                if (DateTime.Now > deadline) return false;
                Thread.Sleep(100);
            }
            // A line not in the list gives index -1, which selects nothing. The button is pressed
            // all the same.
            form.Invoke(new Action(() => { var box = (ListBox)Field(form, list); box.SelectedIndex = box.Items.IndexOf(line); ((Button)Field(form, button)).PerformClick(); }));
            return true;
        }

        /// <summary>Waits for a file dialog and accepts it with this path; gives null, else what went wrong
        /// (no dialog, or the message box the dialog showed, which is closed).</summary>
        public string FileDialog(string path)
        {
            var deadline = DateTime.Now.AddSeconds(15);
            Form form;
            // The most recently opened visible dialog form. Its owner field holds the FileDialog
            // itself.
            while ((form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.GetType().Name == "DialogForm" && f.Visible)) == null)
            {
                if (DateTime.Now > deadline) return "no file dialog";
                Thread.Sleep(100);
            }
            var dialog = Field(form, "owner");
            form.BeginInvoke(new Action(() =>
            {
                ((ComboBox)Field(dialog, "fileNameComboBox")).Text = path;
                // Calls the handler behind the dialog's open/save button with the typed path, as a
                // press would.
                typeof(FileDialog).GetMethod("OnClickOpenSaveButton", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(dialog, new object[] { null, EventArgs.Empty });
            }));
            // While the dialog stays open, a message box means it refused the path. The box's
            // caption and text are returned, and the box is closed.
            for (deadline = DateTime.Now.AddSeconds(15); form.Visible && DateTime.Now < deadline; Thread.Sleep(100))
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                // continue still runs the loop's Thread.Sleep.
                if (box == null) continue;
                var text = box.Text + ": " + Field(box, "msgbox_text");
                box.BeginInvoke(new Action(box.Close));
                return text;
            }
            return form.Visible ? "the file dialog stayed open" : null;
        }

        /// <summary>Runs a command of the main view model that no ribbon item is bound to.</summary>
        public void Command(string name)
        {
            var main = Form("MainView");
            var vm = Model();
            // name must be a public parameterless method of MainViewModel. It runs on the UI
            // thread without being awaited.
            main.BeginInvoke(new Action(() => typeof(MainViewModel).GetMethod(name).Invoke(vm, null)));
        }

        /// <summary>The notes' text as the document holds it.</summary>
        public string Text() => OnUI(() => Document()?.Content.Text ?? "");

        public string Caption(string item) => OnUI(() => (string)Field(Field(Form("MainView"), item), "Caption"));

        /// <summary>
        /// Reached through the print item's Word control. Text() treats a missing document as empty
        /// text.
        /// </summary>
        private static Microsoft.Office.Interop.Word.Document Document() =>
            (Microsoft.Office.Interop.Word.Document)Field(Field(Field(Field(Form("MainView"), "btnPrint"), "WordControl"), "DocumentManager"), "document");

        /// <summary>Adds a paragraph at the end of the notes.</summary>
        public void Append(string text) => OnUI(() => { var end = Document().Content.End - 1; Document().Range(end, end).Text = "\r" + text; return 0; });

        /// <summary>Selects the first characters of the notes and gives whether they are bold.</summary>
        public int Bold(int length) => OnUI(() => { var range = Document().Range(0, length); range.Select(); return range.Font.Bold; });

        public string[] Comments() => OnUI(() => Document().Comments.Cast<Microsoft.Office.Interop.Word.Comment>().Select(c => c.Range.Text).ToArray());

        public bool CommentsShown() => OnUI(() => Document().ActiveWindow.View.ShowComments);

        public int ViewType() => OnUI(() => (int)Document().ActiveWindow.View.Type);

        /// <summary>Whether the show-comments item carries the new-comment image (Resources.showcommentnew, orange-red).</summary>
        public bool NewCommentNotice() => OnUI(() =>
            ((System.Drawing.Bitmap)Field(Field(Field(Form("MainView"), "btnCommentsShow"), "ImageOptions"), "LargeImage"))?.GetPixel(0, 0).ToArgb() == System.Drawing.Color.OrangeRed.ToArgb());

        /// <summary>Selects the first place where the text stands in the notes, or puts the cursor after it.</summary>
        public void Select(string text, bool after = false) => OnUI(() =>
        {
            var at = Document().Content.Text.IndexOf(text);
            // With after, the range collapses to the end of the text: "页abc" found at 10 puts the
            // cursor at 14.
            Document().Range(after ? at + text.Length : at, at + text.Length).Select();
            return 0;
        });

        public string Selected() => OnUI(() => Document().Application.Selection.Text);

        public int Cursor() => OnUI(() => Document().Application.Selection.Start);

        /// <summary>The text the Word stand-in's clipboard holds.</summary>
        public string Clipboard()
        {
            // The clipboard lives in a static field of the Clip type in the Word interop assembly.
            // Item1 of that tuple is the text, or null when nothing is held.
            var held = typeof(Microsoft.Office.Interop.Word.Document).Assembly.GetType("Microsoft.Office.Interop.Word.Clip")
                .GetField("held", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return (string)held?.GetType().GetProperty("Item1").GetValue(held);
        }

        /// <summary>The header's (or footer's) text.</summary>
        public string HeaderFooter(bool footer) => OnUI(() => HeaderFooterRange(footer).Text);

        /// <summary>Whether the header's (footer's) text is centred, the last step of the ribbon's header (footer) item.</summary>
        public bool HeaderFooterCentred(bool footer) =>
            OnUI(() => HeaderFooterRange(footer).ParagraphFormat.Alignment == Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphCenter);

        private static Microsoft.Office.Interop.Word.Range HeaderFooterRange(bool footer)
        {
            // Word collections start at 1.
            var section = Document().Sections[1];
            return (footer ? section.Footers : section.Headers)[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterPrimary].Range;
        }

        /// <summary>What the Word stand-in printed.</summary>
        public string[] PrintOuts() => OnUI(() => ((System.Collections.Generic.List<string>)Field(Document().Application, "PrintOuts")).ToArray());

        /// <summary>Waits for the stand-in's find, replace or go-to dialog, fills it in, presses its button, closes it
        /// and waits until the notes' dialogs are free again; false when no dialog came.</summary>
        public bool FindDialog(string what, string with, string button)
        {
            var deadline = DateTime.Now.AddSeconds(15);
            Form form;
            while ((form = Form("FindForm")) == null || !form.Visible)
            {
                if (DateTime.Now > deadline) return false;
                Thread.Sleep(100);
            }
            form.Invoke(new Action(() =>
            {
                ((TextBox)Field(form, "What")).Text = what;
                ((TextBox)Field(form, "With")).Text = with;
                ((Button)Field(form, button)).PerformClick();
                // The form is closed in the same UI call that presses its button.
                form.Close();
            }));
            var dialogs = Field(Field(Field(Form("MainView"), "btnPrint"), "WordControl"), "DialogManager");
            // Waits up to 15 s for the notes' dialog manager to be free. The answer is true even
            // if it never is.
            for (deadline = DateTime.Now.AddSeconds(15); (bool)Field(dialogs, "isShowing") && DateTime.Now < deadline; )
                Thread.Sleep(100);
            return true;
        }

        /// <summary>Closes the main window without waiting: the fixture waits for the client's thread a bounded time.</summary>
        public void Close() { var main = Form("MainView"); main?.BeginInvoke(new Action(main.Close)); }

        /// <summary>
        /// A null lease keeps the proxy alive for the whole test class, however long it runs.
        /// </summary>
        public override object InitializeLifetimeService() => null;
    }

    /// <summary>
    /// The "notes" collection runs these classes one after another, never side by side.
    /// </summary>
    [Collection("notes")]
    public class NotesTests : IClassFixture<NotesHearing>
    {
        private readonly NotesHearing hearing;

        /// <summary>
        /// All tests of the class share one hearing and one document. Hence the unique texts, and
        /// assertions that do not depend on test order.
        /// </summary>
        public NotesTests(NotesHearing hearing) { this.hearing = hearing; }

        [Fact]
        public void TheTemplateDialogListsTheServersTemplatesAndTheChosenOneOpensAsTheNotes()
        {
            // The server's templates were fetched into the client's template folder before the
            // dialog opens.
            Assert.True(File.Exists(Path.Combine(hearing.Dir, "app", "TempFile", "Templates", "刑事模板.docx")));
            hearing.Driver.Click("btnTemplates");
            Assert.True(hearing.Driver.Choose("TemplateManagerView", "listTemplates", "刑事模板", "btnOk"), "no template dialog");
            NotesHearing.Until(() => hearing.Driver.Text().Contains("刑事庭审笔录"), 20, "the chosen template did not open as the notes");
        }

        [Fact]
        public void SaveWritesTheNotesFileAndAutosaveKeepsTheirXml()
        {
            var memory = Path.Combine(Path.GetDirectoryName(hearing.Notes), "Memory", "Summary.xml");
            // The files are read while the client may be writing them: a read that fails is tried again.
            Func<Func<bool>, Func<bool>> tried = read => () => { try { return read(); } catch (Exception) { return false; } };
            NotesHearing.Until(tried(() => File.Exists(memory) && File.ReadAllText(memory).Contains("庭审笔录")), 30, "no autosave");
            var text = "保存" + Guid.NewGuid().ToString("N");
            hearing.Driver.Append(text);
            hearing.Driver.Click("btnSave");
            NotesHearing.Until(tried(() => NotesHearing.DocxText(hearing.Notes).Contains(text)), 20, "the notes file was not saved");
        }

        [Fact]
        public void RecordRecoveryReopensTheNotesFromTheCopyOfTheLastAutosave()
        {
            var memory = Path.Combine(Path.GetDirectoryName(hearing.Notes), "Memory", "Summary.docx");
            // Unique texts keep this test apart from others writing to the same document.
            string saved = "存" + Guid.NewGuid().ToString("N").Substring(0, 6), typed = "丢" + Guid.NewGuid().ToString("N").Substring(0, 6);
            hearing.Driver.Append(saved);
            Func<bool> copied = () => { try { return NotesHearing.DocxText(memory).Contains(saved); } catch (Exception) { return false; } }; // not there yet, or being copied
            NotesHearing.Until(copied, 90, "the autosave was not copied");
            hearing.Driver.Append(typed);
            // Choosing a template replaces the notes. Only recovery, from the last autosave copy,
            // brings back the saved text, and the text typed afterwards stays lost.
            hearing.Driver.Click("btnTemplates");
            Assert.True(hearing.Driver.Choose("TemplateManagerView", "listTemplates", "刑事模板", "btnOk"), "no template dialog");
            NotesHearing.Until(() => !hearing.Driver.Text().Contains(saved), 20, "the notes were not reopened");
            hearing.Driver.Click("barBtnRecordBack");
            hearing.Driver.Confirm();
            NotesHearing.Until(() => hearing.Driver.Text().Contains(saved), 20, "the saved copy did not come back");
            Assert.DoesNotContain(typed, hearing.Driver.Text());
        }

        [Fact]
        public void UploadingByHandSendsTheFullTextAndTheSummary()
        {
            var uploads = Path.Combine(hearing.Dir, "court", "notes", "501", "uploads.json");
            Func<JToken[]> all = () => File.Exists(uploads) ? JArray.Parse(File.ReadAllText(uploads)).ToArray() : new JToken[0];
            // Other tests upload too, so only uploads after this count.
            var before = all().Length;
            hearing.Driver.Click("barButtonItem5");
            // A manual upload must bring both notesType 1 and 2.
            NotesHearing.Until(() => new[] { "1", "2" }.All(t => all().Skip(before).Any(u => (string)u["fields"]["notesType"] == t)), 30, "the notes were not uploaded");
        }

        [Fact]
        public void PrintAndPreviewReachTheDocument()
        {
            hearing.Driver.Click("btnPrint");
            NotesHearing.Until(() => hearing.Driver.PrintOuts().Any(p => p.Contains("庭审笔录")), 10, "the notes were not printed");
            // The notes must not already be in print preview, or the second half would prove
            // nothing.
            Assert.NotEqual((int)Microsoft.Office.Interop.Word.WdViewType.wdPrintPreview, hearing.Driver.ViewType());
            hearing.Driver.Click("btnPrintPreview");
            NotesHearing.Until(() => hearing.Driver.ViewType() == (int)Microsoft.Office.Interop.Word.WdViewType.wdPrintPreview, 10, "no print preview");
        }

        [Fact]
        public void TheWordRibbonActsOnTheNotes()
        {
            // The first two characters start not bold. Bold, undo and redo each flip them in turn.
            Assert.Equal(0, hearing.Driver.Bold(2));
            hearing.Driver.Click("toggleFontBoldItem1");
            NotesHearing.Until(() => hearing.Driver.Bold(2) != 0, 10, "bold did not reach the notes");
            hearing.Driver.Click("barUndoItem");
            NotesHearing.Until(() => hearing.Driver.Bold(2) == 0, 10, "undo did not reach the notes");
            hearing.Driver.Click("barRedoItem");
            NotesHearing.Until(() => hearing.Driver.Bold(2) != 0, 10, "redo did not reach the notes");
        }

        [Fact]
        public void CutCopyAndPasteActOnTheNotes()
        {
            string cut = "剪" + Guid.NewGuid().ToString("N").Substring(0, 6), copied = "贴" + Guid.NewGuid().ToString("N").Substring(0, 6);
            hearing.Driver.Append(cut + copied);
            hearing.Driver.Select(cut);
            hearing.Driver.Click("cutItem1");
            NotesHearing.Until(() => !hearing.Driver.Text().Contains(cut), 10, "cut did not reach the notes");
            // The cut text is pasted right after the second one, giving copied + cut.
            hearing.Driver.Select(copied, after: true);
            hearing.Driver.Click("pasteItem1");
            NotesHearing.Until(() => hearing.Driver.Text().Contains(copied + cut), 10, "paste did not reach the notes");
            hearing.Driver.Select(copied);
            hearing.Driver.Click("copyItem1");
            NotesHearing.Until(() => hearing.Driver.Clipboard() == copied, 10, "copy did not reach the clipboard");
            Assert.Contains(copied + cut, hearing.Driver.Text());
        }

        [Fact]
        public void FindReplaceAndGoToActOnTheNotes()
        {
            string found = "查" + Guid.NewGuid().ToString("N").Substring(0, 6), replaced = "换" + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The form feed puts the text on page 2. Go-to "2" must then land the cursor on its
            // first character.
            hearing.Driver.Append("\f" + found); // on a page of its own
            // The selection is moved back to the start, so find searches forward to the text.
            hearing.Driver.Select("庭审笔录");
            hearing.Driver.Click("findItem1");
            Assert.True(hearing.Driver.FindDialog(found, "", "FindNext"), "no find dialog");
            Assert.Equal(found, hearing.Driver.Selected());
            hearing.Driver.Select("庭审笔录");
            hearing.Driver.Click("barGotoItem");
            Assert.True(hearing.Driver.FindDialog("2", "", "FindNext"), "no go-to dialog");
            Assert.Equal(hearing.Driver.Text().IndexOf(found), hearing.Driver.Cursor());
            hearing.Driver.Click("barReplaceItem");
            Assert.True(hearing.Driver.FindDialog(found, replaced, "ReplaceAll"), "no replace dialog");
            Assert.Contains(replaced, hearing.Driver.Text());
            Assert.DoesNotContain(found, hearing.Driver.Text());
        }

        [Fact]
        public void HeaderFooterAndPageNumbersActOnTheNotes()
        {
            hearing.Driver.Click("editPageHeaderItem1");
            // The ribbon's Word items run on worker threads: each is waited for to its end before the next.
            NotesHearing.Until(() => hearing.Driver.HeaderFooter(false) == "在此键入" && hearing.Driver.HeaderFooterCentred(false), 10, "no header");
            hearing.Driver.Click("editPageFooterItem1");
            NotesHearing.Until(() => hearing.Driver.HeaderFooter(true) == "在此键入" && hearing.Driver.HeaderFooterCentred(true), 10, "no footer");
            hearing.Driver.Click("barInsertPageNumberFooterItem");
            // The footer reads the page number and the count, e.g. "1 / 2".
            NotesHearing.Until(() => Regex.IsMatch(hearing.Driver.HeaderFooter(true), @"^1 / \d+$"), 10, "no page number and count in the footer");
            hearing.Driver.Click("barInsertPageNumberHeaderItem");
            NotesHearing.Until(() => hearing.Driver.HeaderFooter(false) == "1", 10, "no page number in the header");
            var text = "页" + Guid.NewGuid().ToString("N").Substring(0, 6);
            hearing.Driver.Append(text);
            hearing.Driver.Select(text, after: true);
            hearing.Driver.Click("insertPageNumberItem1");
            NotesHearing.Until(() => Regex.IsMatch(hearing.Driver.Text(), text + @"\d"), 10, "no page number at the cursor");
            hearing.Driver.Click("insertPageCountItem1");
            // The page count is written right after the page number, so two digits follow the
            // text.
            NotesHearing.Until(() => Regex.IsMatch(hearing.Driver.Text(), text + @"\d\d"), 10, "no page count at the cursor");
        }

        [Fact]
        public void CommentsFromTheProjectionSideAreAddedUpdatedRemovedAndAcknowledged()
        {
            // Comments and their acknowledgements share this topic.
            var topic = hearing.CourtId + "PS";
            var texts = hearing.Listen(topic);
            Func<bool, bool, string, string, object> comment = (deleted, modified, content, last) => new
            {
                messageType = "CommentMessage",
                messageMap = new { StartPara = 1, EndPara = 1, StartFont = 0, EndFont = 2, CommmentLength = 2, CommentPerson = "书记员", CommentContent = content, IsDeleted = deleted, IsModified = modified, LastContent = last }
            };
            // Comments hidden: a new one raises the notice.
            hearing.Driver.Click("btnCommentsShow");
            // Shown, then hidden again: a comment arriving while hidden must raise the notice.
            NotesHearing.Until(() => hearing.Driver.CommentsShown(), 10, "comments were not shown");
            hearing.Driver.Click("btnCommentsShow");
            NotesHearing.Until(() => !hearing.Driver.CommentsShown(), 10, "comments were not hidden");

            hearing.Send(topic, comment(false, false, "请核对", ""));
            // The acknowledgement comes back on the same topic and carries the comment's content.
            Assert.NotNull(NotesHearing.Next(texts, t => t.Contains("CommentReturnMessage") && t.Contains("请核对")));
            Assert.Contains("请核对", hearing.Driver.Comments());
            NotesHearing.Until(() => hearing.Driver.NewCommentNotice(), 10, "no new-comment notice");

            // The change is matched through LastContent, the comment's content until now.
            hearing.Send(topic, comment(false, true, "已核对", "请核对"));
            NotesHearing.Until(() => hearing.Driver.Comments().Contains("已核对"), 10, "the comment was not updated");
            hearing.Send(topic, comment(true, false, "已核对", "已核对"));
            NotesHearing.Until(() => hearing.Driver.Comments().Length == 0, 10, "the comment was not removed");
        }

        [Fact]
        public void ANoteRequestIsAnsweredWithTheNotesFullText()
        {
            var topic = hearing.CourtId + "Note";
            var texts = hearing.Listen(topic);
            hearing.Send(topic, new { messageType = "NoteRequest", messageMap = new { clientTag = "屏1" } });
            var reply = NotesHearing.Next(texts, t => t.Contains("NoteReturn"));
            Assert.NotNull(reply);
            // messageMap is itself a JSON string, so it is parsed a second time.
            var note = JObject.Parse((string)JObject.Parse(reply)["messageMap"]);
            Assert.Equal("屏1", (string)note["clientTag"]);
            Assert.Contains("庭审笔录", (string)note["noteText"]);
        }

        [Fact]
        public void ExportWritesTheSummaryTheFullTextAndAPdf()
        {
            // Each export asks for a path through a file dialog, and a null answer means the
            // dialog accepted it.
            foreach (var (item, name) in new[] { ("barButtonItem4", "摘要.docx"), ("barButtonItem9", "全文.rtf"), ("barButtonItem10", "笔录.pdf") })
            {
                var path = Path.Combine(hearing.Dir, name);
                hearing.Driver.Click(item);
                Assert.Null(hearing.Driver.FileDialog(path));
                NotesHearing.Until(() => File.Exists(path) && new FileInfo(path).Length > 0, 20, name + " was not exported");
            }
            Assert.Contains("庭审笔录", NotesHearing.DocxText(Path.Combine(hearing.Dir, "摘要.docx")));
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(hearing.Dir, "笔录.pdf")));
        }

        [Fact]
        public void TheNotesAreSavedAsATemplateAndADocumentIsImported()
        {
            hearing.Driver.Click("btnSaveAsTemplate");
            Assert.Null(hearing.Driver.FileDialog(Path.Combine(hearing.Dir, "我的模板.docx")));
            // The saved template is looked for among the client's templates under the chosen name.
            var template = Path.Combine(hearing.Dir, "app", "TempFile", "Templates", "我的模板.docx");
            NotesHearing.Until(() => File.Exists(template), 20, "the template was not saved");
            Assert.Contains("庭审笔录", NotesHearing.DocxText(template));

            var imported = Path.Combine(hearing.Dir, "导入.docx");
            NotesHearing.Docx(imported, "导入的庭审笔录");
            hearing.Driver.Click("btnImport");
            Assert.Null(hearing.Driver.FileDialog(imported));
            NotesHearing.Until(() => hearing.Driver.Text().Contains("导入的庭审笔录"), 20, "the document was not imported");
        }

        [Fact]
        public void SavingAsHtmlUploadsTheHtmlNotes()
        {
            hearing.Driver.Click("barButtonItem5"); // the upload leaves the temp copy SaveAsHtml starts from
            var uploads = Path.Combine(hearing.Dir, "court", "notes", "501", "uploads.json");
            Func<string, bool> uploaded = t => File.Exists(uploads) && JArray.Parse(File.ReadAllText(uploads)).Any(u => (string)u["fields"]["notesType"] == t);
            NotesHearing.Until(() => uploaded("2"), 30, "the notes were not uploaded");
            hearing.Driver.Command("SaveAsHtml");
            // HTML notes arrive as notesType 3 and 4.
            NotesHearing.Until(() => uploaded("3") && uploaded("4"), 30, "the HTML notes were not uploaded");
        }
    }

    /// <summary>The hearing with CloudSync "0": the notes are projected through TransformContentManager.</summary>
    public class ProjectionHearing : NotesHearing
    {
        /// <summary>
        /// With CloudSync "0" the notes are projected.
        /// </summary>
        public ProjectionHearing() : base("0") { }
    }

    [Collection("notes")]
    public class ProjectionTests : IClassFixture<ProjectionHearing>
    {
        private readonly ProjectionHearing hearing;

        public ProjectionTests(ProjectionHearing hearing) { this.hearing = hearing; }

        [Fact]
        public void ProjectingSendsTheFullTextAndTheParagraphNearTheCursor()
        {
            var texts = hearing.Listen(hearing.CourtId + "PS");
            hearing.Driver.Click("btnProjectionScreen");
            Func<string, Func<string, bool>> snapshot = tag => t => t.Contains("\"Transformer\"") && t.Contains(tag) && t.Contains("庭审笔录");
            // Next skips what does not match, so the two snapshots must arrive in this order.
            Assert.NotNull(NotesHearing.Next(texts, snapshot("true0")));
            Assert.NotNull(NotesHearing.Next(texts, snapshot("true1")));
            // The second click ends the projection.
            hearing.Driver.Click("btnProjectionScreen");
        }
    }

    /// <summary>The hearing the host launched without a template (templateUrl "").</summary>
    public class NoTemplateHearing : TranscribeHearing
    {
        public NoTemplateHearing() : base("false", false) { }
    }

    [Collection("notes")]
    public class NoTemplateTests
    {
        [Fact]
        public void WithoutATemplateTheNotesAreAnEditableDocumentThatTakesSpeechAndTypingAndIsUploadedAtClose()
        {
            // A hearing of its own, built and disposed within this test.
            using (var hearing = new NoTemplateHearing())
            {
                var log = Path.Combine(hearing.Dir, "app", "Log", DateTime.Now.ToString("yyyy-MM-dd"), "System.log");
                Assert.DoesNotContain("打开文件失败", ClientStartTests.ReadShared(log));
                hearing.Transcribing();
                hearing.Say("n-1", "没有模板时说的话。", 1, 100, 900);
                NotesHearing.Until(() => hearing.Driver.Text().Contains("没有模板时说的话。"), 15, "the speech did not reach the notes");
                hearing.Driver.Append("没有模板时打的字");
                hearing.Driver.Click("btnCloseCourt");
                hearing.Driver.Confirm();
                var notes = Path.Combine(hearing.Dir, "court", "notes", "501");
                Func<string, string, bool> uploaded = (type, file) => File.Exists(Path.Combine(notes, "uploads.json")) &&
                    JArray.Parse(File.ReadAllText(Path.Combine(notes, "uploads.json"))).Any(u => (string)u["fields"]["notesType"] == type && (string)u["files"][0] == file);
                // Closing uploads the summary as notesType 2 and the full text as notesType 1,
                // each as its first file.
                NotesHearing.Until(() => uploaded("2", "Summary.docx") && uploaded("1", "upload_Transform.rtf"), 30, "the notes were not uploaded at close");
                // The uploaded summary is stored under its notesType folder.
                var summary = NotesHearing.DocxText(Path.Combine(notes, "1", "Summary.docx"));
                Assert.True(summary.Contains("没有模板时说的话。") && summary.Contains("没有模板时打的字"), summary);
            }
        }
    }
}
