using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using milefen.Court.Client.Core;
using milefen.Court.Client.Views;
using NAudio.Wave;

namespace milefen.Court.Client.Service.Local
{
    /// <summary>
    /// Spoken announcements: the server turns the text into audio (tts, at the speed set) and the
    /// client plays it. BroadcastStarted and BroadcastCompleted frame each announcement; a new one
    /// or Stop ends the one playing or still being fetched.
    /// </summary>
    public static class TtsService
    {
        private static readonly object sync = new object();
        private static IWavePlayer output;
        private static WaveStream audio;
        /// <summary>Counts Play and Stop calls; a fetch whose count has moved on is not played.</summary>
        private static int generation;
        private static bool pending;

        public static event EventHandler BroadcastStarted;
        public static event EventHandler BroadcastCompleted;

        /// <summary>0 (slowest) to 65535 (fastest).</summary>
        public static int Speed { get; private set; } = 32767;

        public static void SetSpeed(int speed)
        {
            Speed = Math.Max(0, Math.Min(65535, speed));
        }

        /// <summary>Starts the announcement and returns; failures are logged and end it.</summary>
        public static void Play(string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            Stop();
            int mine;
            lock (sync) { mine = ++generation; pending = true; }
            BroadcastStarted?.Invoke(null, EventArgs.Empty);
            Task.Run(async () =>
            {
                try
                {
                    var reply = await new BusinessService().GetTTSAudioUrl(new { text, speed = Speed });
                    var url = (string)(reply["data"]?["url"] ?? reply["url"]);
                    byte[] wav;
                    using (var client = new WebClient())
                        wav = client.DownloadData(url);
                    lock (sync)
                    {
                        if (mine != generation) return;
                        pending = false;
                        audio = new WaveFileReader(new MemoryStream(wav));
                        output = NAudioPlayerControl.CreateOutput(audio);
                        output.PlaybackStopped += (s, e) => Finish(s as IWavePlayer);
                        output.Play();
                    }
                }
                catch (Exception ex)
                {
                    LogManager.SystemLogger.Error(ex, "语音播报失败");
                    lock (sync)
                    {
                        if (mine != generation) return;
                        pending = false;
                    }
                    Finish(null);
                }
            });
        }

        public static void Stop()
        {
            IWavePlayer playing;
            bool fetching;
            lock (sync)
            {
                generation++;
                playing = output;
                fetching = pending;
                pending = false;
            }
            if (playing != null) playing.Stop();
            else if (fetching) BroadcastCompleted?.Invoke(null, EventArgs.Empty);
        }

        private static void Finish(IWavePlayer player)
        {
            lock (sync)
            {
                if (player != null && player != output) return;
                output?.Dispose();
                audio?.Dispose();
                output = null;
                audio = null;
            }
            BroadcastCompleted?.Invoke(null, EventArgs.Empty);
        }
    }
}
