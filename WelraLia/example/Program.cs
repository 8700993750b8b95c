// Example host for WelraLia.RemoteCallOCX: puts the control on a form, as the court's browser page
// would, connects to the client's control channel and sends the court commands, printing each reply.
//   RemoteCallHost.exe <ip> <port> [<caseName> <xyId> <soundCardMac>]
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelraLia;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var form = new Form { Text = "RemoteCallOCX host" };
        var control = new RemoteCallOCX { Dock = DockStyle.Fill };
        form.Controls.Add(control);
        // As the court's page: hands the client the case data (xyId: the court; soundCardMac), sends each command once
        // the last one is answered, and at the end quits the client.
        var steps = new Queue<Action>();
        if (args.Length > 2) steps.Enqueue(() => control.StartClient(args[2], false, JsonConvert.SerializeObject(new { xyId = args[3], soundCardMac = args[4] })));
        foreach (var step in new Action[] { control.OpenCourt, control.PauseCourt, control.RecoveryCourt, control.CloseCourt, control.CloseClient, () => { control.Disconnection(); form.Close(); } })
            steps.Enqueue(step);
        control.OnMessageReceive += msg =>
        {
            var reader = new JsonTextReader(new StringReader(msg)) { SupportMultipleContent = true };
            while (reader.Read())
            {
                var reply = JObject.Load(reader);
                Console.WriteLine("reply: " + reply.ToString(Formatting.None));
                // A command's answer carries data.controlType (a receipt comes first); the start's (with formHandle) waits for the window: viewLoadStatus.
                var data = reply["data"] as JObject;
                if ((string)reply["type"] == "viewLoadStatus" || data?["controlType"] != null && !((int)data["controlType"] == 1 && data["formHandle"] != null))
                    steps.Dequeue()();
            }
        };
        form.Shown += (s, e) =>
        {
            var connected = control.Connection(args[0], int.Parse(args[1]));
            Console.WriteLine(connected);
            if (connected == "连接成功!") steps.Dequeue()(); else form.Close();
        };
        Application.Run(form);
    }
}
