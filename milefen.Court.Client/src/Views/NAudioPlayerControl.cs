using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using milefen.Court.Client.Core;
using NAudio.Wave;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// The hearing's audio player: play/pause, a position bar with the marks, the time. Positions
    /// are in seconds of the hearing's audio (the bookmarks' numbers); PositionChanged reports each
    /// new second while playing. Plays WAV (and MP3 where the system has an MP3 decoder); without a
    /// sound card the audio runs on the SoundDevice stand-in.
    /// </summary>
    public class NAudioPlayerControl : UserControl
    {
        private readonly Button playButton = new Button { Text = "播放", Dock = DockStyle.Left, Width = 60 };
        /// <summary>
        /// Maximum stays 0 until audio loads; then it is the duration in seconds, so a bar value is
        /// a second.
        /// </summary>
        private readonly TrackBar trackBar = new TrackBar { Dock = DockStyle.Fill, TickStyle = TickStyle.None, Minimum = 0, Maximum = 0 };
        private readonly Label timeLabel = new Label { Dock = DockStyle.Right, Width = 130, TextAlign = ContentAlignment.MiddleCenter, Text = "00:00:00/00:00:00" };
        /// <summary>
        /// Ticks five times a second; PositionChanged still fires once per new second.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 200 };
        /// <summary>
        /// A set, so marking the same second twice keeps one mark.
        /// </summary>
        private readonly SortedSet<int> marks = new SortedSet<int>();
        private WaveStream reader;
        private IWavePlayer output;
        /// <summary>
        /// -1 lets the first update after opening report position 0.
        /// </summary>
        private int lastPosition = -1;

        public event EventHandler<EventArgs<int>> PositionChanged;

        public NAudioPlayerControl()
        {
            Height = 40;
            // Added before the edge-docked controls so it fills what the button and label leave.
            Controls.Add(trackBar);
            Controls.Add(timeLabel);
            Controls.Add(playButton);
            playButton.Click += (s, e) => { if (IsPlaying) Pause(); else Play(Position); };
            trackBar.Scroll += (s, e) => Seek(trackBar.Value);
            trackBar.Paint += (s, e) => DrawMarks(e.Graphics);
            timer.Tick += (s, e) => UpdatePosition();
        }

        /// <summary>Opened audio: a local file or a URL (downloaded to TempFile/Audio first).</summary>
        public string Url { get; private set; }

        public bool IsPlaying => output?.PlaybackState == PlaybackState.Playing;

        /// <summary>Current position in seconds.</summary>
        public int Position => reader == null ? 0 : (int)reader.CurrentTime.TotalSeconds;

        public int Duration => reader == null ? 0 : (int)reader.TotalTime.TotalSeconds;

        /// <summary>
        /// Loads the audio (stopping what plays); an empty url just closes the player. A URL is
        /// downloaded in the background; failures are logged.
        /// </summary>
        public void Open(string url)
        {
            CloseAudio();
            Url = url;
            if (string.IsNullOrEmpty(url)) return;
            // Anything that is not an absolute non-file URI is opened as a local path.
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.IsFile)
            {
                Load(url);
                return;
            }
            // Saved under the URL's last segment, so URLs ending in the same file name share one
            // file.
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile", "Audio", Path.GetFileName(uri.LocalPath));
            Task.Run(() =>
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (var client = new WebClient())
                    client.DownloadFile(uri, path);
            }).ContinueWith(t =>
            {
                // If a later Open replaced the audio meanwhile, the download is not loaded.
                // Failures are only logged.
                if (t.IsFaulted) LogManager.SystemLogger.Error(t.Exception.InnerException, "音频下载失败：" + url);
                else BeginInvokeIfNeeded(() => { if (Url == url) Load(path); });
            });
        }

        private void Load(string path)
        {
            try
            {
                // On failure reader stays null, as CloseAudio left it, and Play then logs that
                // there is no audio.
                reader = OpenReader(path);
                trackBar.Maximum = Math.Max(0, Duration);
                UpdatePosition();
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "音频打开失败：" + path);
            }
        }

        /// <summary>Plays from a position (seconds).</summary>
        public void Play(int position)
        {
            if (reader == null)
            {
                LogManager.SystemLogger.Error("回听失败：没有音频");
                return;
            }
            Seek(position);
            if (output == null)
            {
                output = CreateOutput(reader);
                output.PlaybackStopped += OnPlaybackStopped;
            }
            output.Play();
            playButton.Text = "暂停";
            timer.Start();
        }

        public void Pause()
        {
            output?.Pause();
            timer.Stop();
            playButton.Text = "播放";
        }

        public void Mark(int position)
        {
            marks.Add(position);
            trackBar.Invalidate();
        }

        public void RemoveMark(List<int> positions)
        {
            foreach (var p in positions) marks.Remove(p);
            trackBar.Invalidate();
        }

        private void Seek(int position)
        {
            if (reader == null) return;
            // Clamped to 0..Duration, e.g. Play(-3) starts at 0 and Play(9999) on a 600 s file at
            // 600.
            var seconds = Math.Max(0, Math.Min(position, Duration));
            reader.CurrentTime = TimeSpan.FromSeconds(seconds);
            UpdatePosition();
        }

        private void UpdatePosition()
        {
            var position = Position;
            // TrackBar.Value throws past Maximum, so an out-of-range position leaves the bar where
            // it is.
            if (trackBar.Maximum >= position) trackBar.Value = position;
            // hh shows the hours part only: 3725 s reads 01:02:05, and a day or more wraps.
            timeLabel.Text = TimeSpan.FromSeconds(position).ToString(@"hh\:mm\:ss") + "/" + TimeSpan.FromSeconds(Duration).ToString(@"hh\:mm\:ss");
            if (position == lastPosition) return;
            lastPosition = position;
            PositionChanged?.Invoke(this, new EventArgs<int> { Data = position });
        }

        private void DrawMarks(Graphics g)
        {
            if (Duration <= 0) return;
            foreach (var m in marks.Where(m => m <= Duration))
            {
                // An 8 px margin at each end; multiplying before dividing keeps integer precision.
                // Width 416, Duration 200, mark 50: 8 + 400*50/200 = 108.
                var x = 8 + (trackBar.Width - 16) * m / Duration;
                g.FillRectangle(Brushes.Red, x - 1, 0, 3, 6);
            }
        }

        private static WaveStream OpenReader(string path)
        {
            // Other extensions are read as WAV; a non-WAV file throws, which Load logs.
            if (string.Equals(Path.GetExtension(path), ".mp3", StringComparison.OrdinalIgnoreCase))
                return new Mp3FileReaderBase(path, format => new AcmMp3FrameDecompressor(format));
            return new WaveFileReader(path);
        }

        /// <summary>The sound card when there is one, the silent stand-in otherwise.</summary>
        internal static IWavePlayer CreateOutput(IWaveProvider provider)
        {
            try
            {
                var waveOut = new WaveOutEvent();
                waveOut.Init(provider);
                return waveOut;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException || ex is NAudio.MmException)
            {
                LogManager.SystemLogger.Info("没有可用的声卡，音频静音播放：" + ex.Message);
                var silent = new SoundDevice.SilentWaveOut();
                silent.Init(provider);
                return silent;
            }
        }

        private void OnPlaybackStopped(object sender, StoppedEventArgs e) => BeginInvokeIfNeeded(() => { timer.Stop(); playButton.Text = "播放"; UpdatePosition(); });

        private void CloseAudio()
        {
            timer.Stop();
            // Unhooked first: disposing the device waits for its playback thread, which must not then wait for this thread.
            if (output != null) output.PlaybackStopped -= OnPlaybackStopped;
            output?.Dispose();
            output = null;
            reader?.Dispose();
            reader = null;
            lastPosition = -1;
            playButton.Text = "播放";
        }

        private void BeginInvokeIfNeeded(Action action)
        {
            // Without a handle there is nothing to invoke on, so the action runs on the caller's
            // thread.
            if (IsHandleCreated && InvokeRequired) BeginInvoke(action);
            else action();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                CloseAudio();
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
