// Stand-in for a sound card's output device (NAudio's WaveOutEvent over winmm, which Mono does
// not have): it plays nothing aloud but consumes the audio at its real rate, so positions move,
// playback ends and PlaybackStopped is raised as with a real device.
using System;
using System.Diagnostics;
using System.Threading;
using NAudio.Wave;

namespace SoundDevice
{
    public class SilentWaveOut : IWavePlayer
    {
        private IWaveProvider provider;
        private Thread thread;
        private volatile PlaybackState state = PlaybackState.Stopped;

        public event EventHandler<StoppedEventArgs> PlaybackStopped;

        public float Volume { get; set; } = 1f;

        public PlaybackState PlaybackState => state;

        public WaveFormat OutputWaveFormat => provider?.WaveFormat;

        public void Init(IWaveProvider waveProvider)
        {
            provider = waveProvider;
        }

        public void Play()
        {
            if (provider == null) throw new InvalidOperationException("Init must be called first");
            if (state == PlaybackState.Playing) return;
            state = PlaybackState.Playing;
            if (thread == null || !thread.IsAlive)
            {
                thread = new Thread(Run) { IsBackground = true, Name = "SilentWaveOut" };
                thread.Start();
            }
        }

        public void Pause()
        {
            if (state == PlaybackState.Playing) state = PlaybackState.Paused;
        }

        public void Stop()
        {
            state = PlaybackState.Stopped;
            var t = thread;
            if (t != null && t != Thread.CurrentThread) t.Join();
        }

        public void Dispose() => Stop();

        /// <summary>Reads 100 ms blocks, each no sooner than the audio it holds would have played.</summary>
        private void Run()
        {
            Exception error = null;
            try
            {
                var format = provider.WaveFormat;
                var buffer = new byte[Math.Max(format.BlockAlign, format.AverageBytesPerSecond / 10 / format.BlockAlign * format.BlockAlign)];
                var clock = Stopwatch.StartNew();
                long played = 0;
                while (state != PlaybackState.Stopped)
                {
                    if (state == PlaybackState.Paused)
                    {
                        Thread.Sleep(20);
                        clock.Restart();
                        played = 0;
                        continue;
                    }
                    var read = provider.Read(buffer, 0, buffer.Length);
                    if (read == 0) break;
                    played += read;
                    var due = played * 1000 / format.AverageBytesPerSecond - clock.ElapsedMilliseconds;
                    if (due > 0) Thread.Sleep((int)due);
                }
            }
            catch (Exception ex)
            {
                error = ex;
            }
            state = PlaybackState.Stopped;
            PlaybackStopped?.Invoke(this, new StoppedEventArgs(error));
        }
    }
}
