// Stand-in for the speech platform: during a hearing it publishes, on the broker topic <CourtId>,
// what its recogniser hears. It reads a script of what is said and publishes it as the platform does:
//   say <lineId> <text>   interim VoiceOnebest results (pgs 0) word by word, each with a VoiceEnergy
//                         level, then the final result (pgs 1) with its begin and end time
//   mark <number>         an OpeningMark at the current time
//   close                 SoundCardWebSocketClose (the hearing's sound card went away)
//   wait <ms>             a pause; the hearing clock moves on by that much
// Times are hundredths of a second since the start of the script, the platform's unit (the client's
// SpeakMessageProcessor divides them by 100 into the seconds of the hearing's audio); each character
// takes 200 ms to say, and results are published as they are said.
//   SpeechPlatform.exe <MQHost, e.g. tcp://127.0.0.1:61613> <CourtId> <script file | ->
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Apache.NMS;
using Apache.NMS.ActiveMQ;
using Apache.NMS.Util;
using Newtonsoft.Json;

namespace SpeechPlatform
{
    public static class Program
    {
        private const int PerChar = 20;

        public static int Main(string[] args)
        {
            var courtId = args[1];
            var connection = new ConnectionFactory(args[0]).CreateConnection();
            connection.Start();
            var session = connection.CreateSession();
            var producer = session.CreateProducer(SessionUtil.GetDestination(session, "topic://" + courtId));
            Action<string, object> publish = (type, map) =>
            {
                var message = producer.CreateTextMessage();
                message.Text = JsonConvert.SerializeObject(new { messageType = type, messageMap = map });
                producer.Send(message);
            };
            var script = args[2] == "-" ? Console.In.ReadToEnd().Split('\n') : File.ReadAllLines(args[2]);
            long clock = 0;
            foreach (var line in script.Select(l => l.Trim()).Where(l => l.Length > 0))
            {
                var parts = line.Split(new[] { ' ' }, 3);
                switch (parts[0])
                {
                    case "say":
                        var begin = clock;
                        var text = parts[2];
                        for (var i = 1; i < text.Length; i++)
                        {
                            Thread.Sleep(PerChar * 10);
                            publish("VoiceOnebest", new { courtId, lineId = parts[1], text = text.Substring(0, i), pgs = 0, beginTime = begin, endTime = begin + i * PerChar });
                            publish("VoiceEnergy", new { courtId, lineId = parts[1], energy = 20 + (text[i] % 80) });
                        }
                        clock += text.Length * PerChar;
                        Thread.Sleep(PerChar * 10);
                        publish("VoiceOnebest", new { courtId, lineId = parts[1], text, pgs = 1, beginTime = begin, endTime = clock });
                        publish("VoiceEnergy", new { courtId, lineId = parts[1], energy = 0 });
                        break;
                    case "mark":
                        publish("OpeningMark", new { courtId, markNumber = parts[1], beginTime = clock, endTime = clock });
                        break;
                    case "close":
                        publish("SoundCardWebSocketClose", new { courtId });
                        break;
                    case "wait":
                        Thread.Sleep(int.Parse(parts[1]));
                        clock += int.Parse(parts[1]) / 10;
                        break;
                    default:
                        Console.Error.WriteLine("unknown line: " + line);
                        return 1;
                }
            }
            connection.Close();
            return 0;
        }
    }
}
