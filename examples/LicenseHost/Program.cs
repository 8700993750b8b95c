// Plays the Word add-in that hosts LicenseSet: checks the licence with the platform proxy named in
// config.ini (CourtServer on 127.0.0.1:8090) and prints each verdict; when the check fails the
// activation dialog stays open for a licence id until it is closed.
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using AsrProvider.Model;
using LicenseSet;

static class Program
{
    [STAThread]
    static void Main()
    {
        SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
        var form = FormActivation.CreatSingleForm(new Author { ClientType = ClientTypeCode.AddIn.ToString() });
        form.CheckLicenseAndUpdate(status => Console.WriteLine("licence: " + status), true, () => Console.WriteLine("an update is available"))
            .ContinueWith(t => Application.ExitThread(), TaskScheduler.FromCurrentSynchronizationContext());
        Application.Run();
        Console.WriteLine("final: " + FormActivation.licenseStatus);
    }
}
