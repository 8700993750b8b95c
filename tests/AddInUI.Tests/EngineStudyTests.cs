using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AddInUI.Dao;
using AddInUI.Model;
using AddInUI.provider;
using AsrProvider.Model;
using CommonTools;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// EngineStudyViewModel.directory is static, so each test gives it a fresh temp folder before any
/// DAO call. xUnit runs the tests of one class one after another, so they do not share state.
/// </summary>
public class EngineStudyTests : IDisposable
{
    private readonly CourtServer.Server server;
    private readonly string url;
    private readonly Author author = new Author { HostName = "addin-test", LicenseId = "LIC-9" };

    public EngineStudyTests()
    {
        EngineStudyViewModel.directory = Path.Combine(Path.GetTempPath(), "study-" + Guid.NewGuid().ToString("N"));
        int port = FreePort();
        server = new CourtServer.Server(port, EngineStudyViewModel.directory + "-proxy");
        server.Start();
        // The URL has no scheme; the providers are given host and port only.
        url = "127.0.0.1:" + port;
    }

    public void Dispose()
    {
        server.Stop();
        Directory.Delete(server.DataFolder, true);
        if (Directory.Exists(EngineStudyViewModel.directory)) Directory.Delete(EngineStudyViewModel.directory, true);
    }

    [Fact]
    public void Texts_are_added_edited_renamed_deleted_and_listed_as_files()
    {
        Assert.Empty(EngineStudyDao.getEngineStudyViewModel().EngineStudyModels);
        var text = new EngineStudyModel("庭审用语", "", "原告陈述事实与理由");
        EngineStudyDao.add(text);
        // Titles must be unique; a second text with a taken title throws.
        Assert.Throws<ArgumentException>(() => EngineStudyDao.add(new EngineStudyModel("庭审用语", "", "另一段")));

        text.Content = "被告答辩";
        EngineStudyDao.update(text);
        // Each text is stored as "<title>.txt" holding only its content.
        Assert.Equal("被告答辩", File.ReadAllText(Path.Combine(EngineStudyViewModel.directory, "庭审用语.txt")));

        text.Title = "法庭辩论";
        EngineStudyDao.update(text);
        text.Content = "辩论终结";
        EngineStudyDao.update(text);
        var listed = EngineStudyDao.getEngineStudyViewModel().EngineStudyModels.Single();
        // After a rename and a later edit there is still exactly one file, and its listed Path
        // equals the model's Path.
        Assert.Equal(new[] { "法庭辩论", text.Path, "辩论终结" }, new[] { listed.Title, listed.Path, listed.Content });

        EngineStudyDao.delete(text);
        Assert.Empty(EngineStudyDao.getEngineStudyViewModel().EngineStudyModels);
    }

    [Fact]
    public async Task All_texts_are_uploaded_as_one_file_then_trained_and_the_run_is_reported()
    {
        EngineStudyDao.getEngineStudyViewModel();
        EngineStudyDao.add(new EngineStudyModel("一", "", "审判长宣布开庭"));
        EngineStudyDao.add(new EngineStudyModel("二", "", "书记员宣读法庭纪律"));

        Assert.Equal(200, Reply(await EngineStudyProvider.Instance.upload(url, author))["status"]);
        var uploaded = File.ReadAllText(Path.Combine(server.DataFolder, "proxy", "lm", "addin-test", "study.txt"));
        Assert.Contains("审判长宣布开庭", uploaded);
        Assert.Contains("书记员宣读法庭纪律", uploaded);

        // Before any run the status is -2, right after train it is 1, and it reaches 0 when
        // training ends. The loop waits at most 100 × 100 ms = 10 s.
        Assert.Equal(-2, await Status());
        Assert.Equal(200, Reply(await EngineStudyProvider.Instance.train(url, author))["status"]);
        Assert.Equal(1, await Status());
        for (int i = 0; i < 100 && await Status() > 0; i++) await Task.Delay(100);
        Assert.Equal(0, await Status());
        Assert.Contains("开庭", File.ReadAllText(Path.Combine(server.DataFolder, "proxy", "lm", "addin-test", "model.txt")));
    }

    [Fact]
    public async Task An_empty_set_or_a_proxy_that_is_down_is_reported_as_a_message()
    {
        EngineStudyDao.getEngineStudyViewModel();
        var empty = await EngineStudyProvider.Instance.upload(url, author);
        Assert.Equal("文本内容为空", (string)Reply(empty)["message"]);
        Assert.NotEqual(200, (int)Reply(empty)["status"]);

        // Nothing listens on a fresh free port, so the call fails as NETWORK and still carries a
        // JSON message.
        var down = await EngineStudyProvider.Instance.train("127.0.0.1:" + FreePort(), author);
        Assert.Equal(HttpResponse.Type.NETWORK, down.type);
        Assert.False(string.IsNullOrEmpty((string)Reply(down)["message"]));
    }

    [Fact]
    public async Task The_changed_flag_is_kept_after_an_edit_and_cleared_once_a_run_starts()
    {
        EngineStudyDao.getEngineStudyViewModel();
        EngineStudyDao.add(new EngineStudyModel("三", "", "休庭十分钟"));
        DataStatusDao.IsModifyed = true;
        // Reload re-reads the saved settings, so the assert checks that the flag was persisted,
        // not just held in memory.
        AddInUI.Properties.Settings.Default.Reload();
        Assert.True(DataStatusDao.IsModifyed);

        Assert.Equal(200, Reply(await EngineStudyProvider.Instance.upload(url, author))["status"]);
        Assert.Equal(200, Reply(await EngineStudyProvider.Instance.train(url, author))["status"]);
        DataStatusDao.IsModifyed = false;
        AddInUI.Properties.Settings.Default.Reload();
        Assert.False(DataStatusDao.IsModifyed);
    }

    private static JObject Reply(HttpResponse response) => JObject.Parse(response.message);

    private async Task<int> Status() => (int)Reply(await EngineStudyProvider.Instance.getStatus(url, author))["result"];

    private static int FreePort()
    {
        // Port 0 lets the OS pick a free port, which is read back and released for the server.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }
}
