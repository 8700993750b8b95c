// Example host for WelraLia.RemoteCallOCX: puts the control on a form, as the court's browser page
// would, connects to the client's control channel and sends the court commands, printing each reply.
//   RemoteCallHost.exe <ip> <port> [caseName]
using System;
using System.Windows.Forms;
using WelraLia;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var form = new Form { Text = "RemoteCallOCX host" };
        var control = new RemoteCallOCX { Dock = DockStyle.Fill };
        form.Controls.Add(control);
        control.OnMessageReceive += msg => Console.WriteLine("reply: " + msg);
        form.Shown += (s, e) =>
        {
            Console.WriteLine(control.Connection(args[0], int.Parse(args[1])));
            if (args.Length > 2) control.StartClient(args[2]);
            control.OpenCourt();
            control.PauseCourt();
            control.RecoveryCourt();
            control.CloseCourt();
            var timer = new Timer { Interval = 3000 };
            timer.Tick += (_, __) => { control.Disconnection(); form.Close(); };
            timer.Start();
        };
        Application.Run(form);
    }
}
