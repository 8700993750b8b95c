using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AsrProvider.Model;
using CommonTools;
using LicenseSet;
using Xunit;

/// <summary>
/// These tests share static state (FormActivation.licenseStatus, the ini values and one UI thread),
/// so each test writes the ini values it needs before acting.
/// </summary>
public class FormActivationTests : IDisposable
{
    private readonly CourtServer.Server server;
    private readonly string proxy;

    public FormActivationTests()
    {
        // FreePort releases the port before the server binds it, so another process could take it
        // in between.
        int port = FreePort();
        server = new CourtServer.Server(port, Path.Combine(Path.GetTempPath(), "licproxy-" + Guid.NewGuid().ToString("N")));
        server.Start();
        proxy = "127.0.0.1:" + port;
        // Clears address, licence and remark so no test reads what another one saved. The Activate
        // tests rely on licenseId being empty until a save happens.
        SetIni("", "", "");
    }

    public void Dispose()
    {
        server.Stop();
        Directory.Delete(server.DataFolder, true);
    }

    [Fact]
    public void Check_sends_the_client_to_the_proxy_and_hands_its_refusal_to_the_host()
    {
        SetIni(proxy, "LIC-1", "");
        var statuses = new List<LicenseStatus>();
        string shown = null;
        OnUiThread(async () =>
        {
            var form = FormActivation.CreatSingleForm(new Author { ClientType = "AddIn", LicenseId = "LIC-1" });
            // The label is read as soon as the form is shown, and the form is closed at once so
            // the check does not wait on a user.
            form.Shown += (s, e) => { shown = Find(form, "lblWornString").Text; form.Close(); };
            await form.CheckLicenseAndUpdate(statuses.Add);
        });
        Assert.Equal(LicenseStatus.checkFalse, Assert.Single(statuses));
        Assert.Equal(LicenseStatus.checkFalse, FormActivation.licenseStatus);
        Assert.Equal("激活失败,授权码 LIC-1 未激活", shown);
    }

    [Fact]
    public void Check_fails_without_a_platform_address_or_with_the_proxy_down()
    {
        // Two cases: an empty address, and a port that FreePort has already released so that
        // nothing listens on it.
        foreach (var address in new[] { "", "127.0.0.1:" + FreePort() })
        {
            SetIni(address, "LIC-1", "");
            var statuses = new List<LicenseStatus>();
            string shown = null;
            OnUiThread(async () =>
            {
                var form = FormActivation.CreatSingleForm(new Author { LicenseId = "LIC-1" });
                form.Shown += (s, e) => { shown = Find(form, "lblWornString").Text; form.Close(); };
                await form.CheckLicenseAndUpdate(statuses.Add, false);
            });
            Assert.Equal(LicenseStatus.checkFalse, FormActivation.licenseStatus);
            Assert.DoesNotContain(LicenseStatus.checkPass, statuses);
            // An empty address gets its own message. A dead proxy gets the general activation
            // failure.
            Assert.StartsWith(address == "" ? "语音识别平台地址未填写" : "激活失败", shown);
        }
    }

    [Fact]
    public void Activate_saves_the_typed_licence_and_shows_the_proxy_refusal()
    {
        string shown = null;
        OnUiThread(async () =>
        {
            var form = FormActivation.CreatSingleForm(new Author());
            Find(form, "txtUrl").Text = "http://" + proxy;
            Find(form, "txtLicenseId").Text = "LIC-2";
            Find(form, "txtDetails").Text = "第一法庭";
            var button = Find(form, "btnActive");
            Click(button);
            while (!button.Enabled) await Task.Delay(20);
            shown = Find(form, "lblWornString").Text;
        });
        Assert.Equal("激活失败,授权码 LIC-2 不予激活", shown);
        Assert.NotEqual(LicenseStatus.checkPass, FormActivation.licenseStatus);
        Assert.Equal(proxy, LicenseControl.PlatformIpAndPort);
        Assert.Equal("LIC-2", IniRelations.getValueBySecKey(AllSections.author_u, AllKeys.u_licenseId));
        Assert.Equal("第一法庭", IniRelations.getValueBySecKey(AllSections.author_u, AllKeys.u_remark));
    }

    [Fact]
    public void Activate_refuses_a_missing_address_or_id_or_a_long_remark_before_asking()
    {
        // Each case holds the address, licence id, remark and expected message. A remark of
        // exactly 150 characters is already refused.
        var cases = new[]
        {
            new[] { "", "LIC-3", "", "请填写激活地址！" },
            new[] { proxy, " ", "", "请填写License！" },
            new[] { proxy, "LIC-3", new string('备', 150), "备注必须小于150字！" },
        };
        foreach (var c in cases)
        {
            string shown = null;
            OnUiThread(() =>
            {
                var form = FormActivation.CreatSingleForm(new Author());
                Find(form, "txtUrl").Text = c[0];
                Find(form, "txtLicenseId").Text = c[1];
                Find(form, "txtDetails").Text = c[2];
                Click(Find(form, "btnActive"));
                shown = Find(form, "lblWornString").Text;
                // Validation finishes inside Click, so the message is in the label by now and
                // nothing is awaited.
                return Task.CompletedTask;
            });
            Assert.Equal(c[3], shown);
            // A refused activation must leave the saved licence id empty.
            Assert.Equal("", IniRelations.getValueBySecKey(AllSections.author_u, AllKeys.u_licenseId));
        }
    }

    private static void SetIni(string address, string licenseId, string remark)
    {
        IniRelations.setValueBySecKey(AllSections.autoUpdate_a, AllKeys.a_updateIp, address);
        IniRelations.setValueBySecKey(AllSections.author_u, AllKeys.u_licenseId, licenseId);
        IniRelations.setValueBySecKey(AllSections.author_u, AllKeys.u_remark, remark);
    }

    private static Control Find(Control form, string name) => form.Controls.Find(name, true)[0];

    /// <summary>
    /// Control.OnClick is protected. Calling it through reflection raises Click without a visible
    /// window or a mouse.
    /// </summary>
    private static void Click(Control control) =>
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });

    private static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>
    /// The host's UI thread: one WinForms thread with a message loop for the whole run (Mono's
    /// WindowsFormsSynchronizationContext posts to the first thread that used it).
    /// </summary>
    private static readonly SynchronizationContext ui = StartUiThread();

    private static SynchronizationContext StartUiThread()
    {
        SynchronizationContext context = null;
        var ready = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
            context = new WindowsFormsSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(context);
            ready.Set();
            // Application.Run with no form keeps the loop alive for the whole run. IsBackground
            // lets the test host exit anyway.
            Application.Run();
        }) { IsBackground = true };
        // Must be set before Start. WinForms controls need an STA thread.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        // Blocks until the thread has created the context, so the context is never returned as
        // null.
        ready.Wait();
        return context;
    }

    /// <summary>Runs body on the UI thread and waits until its task ends.</summary>
    private static void OnUiThread(Func<Task> body)
    {
        var done = new TaskCompletionSource<bool>();
        // The posted lambda is async void. Exceptions are caught and handed to done so they fail
        // the test instead of being raised on the UI thread.
        ui.Post(async _ =>
        {
            try { await body(); done.SetResult(true); }
            catch (Exception e) { done.SetException(e); }
        }, null);
        // A hung form fails the test after 60 s instead of blocking the run. Waiting here cannot
        // deadlock because the body runs on the other thread.
        Assert.True(done.Task.Wait(TimeSpan.FromSeconds(60)), "the UI thread did not finish");
    }
}
