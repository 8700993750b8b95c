using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

// The watchdog test starts and kills processes; the form tests send real input: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace milefen.Court.Client.Infrastructure.Tests
{
    /// <summary>
    /// One WinForms thread with a message loop for the whole run (Mono's WindowsFormsSynchronizationContext
    /// posts to the first thread that used it), and real mouse and key input through the X server's XTEST
    /// extension (the tests run under Xvfb).
    /// </summary>
    internal static class Ui
    {
        private static readonly SynchronizationContext ui = Start();

        private static SynchronizationContext Start()
        {
            SynchronizationContext context = null;
            Exception error = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                try
                {
                    context = new WindowsFormsSynchronizationContext();
                    SynchronizationContext.SetSynchronizationContext(context);
                }
                catch (Exception e) { error = e; } // no display: the tests fail with this error instead of waiting
                finally { ready.Set(); }
                if (error == null) Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            if (error != null) throw error;
            return context;
        }

        /// <summary>Runs body on the UI thread and waits until its task ends.</summary>
        public static void Run(Func<Task> body)
        {
            var done = new TaskCompletionSource<bool>();
            ui.Post(async _ =>
            {
                try { await body(); done.SetResult(true); }
                catch (Exception e) { done.SetException(e); }
            }, null);
            Assert.True(done.Task.Wait(TimeSpan.FromSeconds(60)), "the UI thread did not finish");
            done.Task.GetAwaiter().GetResult();
        }

        /// <summary>Where the tests put their windows: a corner of the 1280x1024 Xvfb screen that other tests' windows leave free.</summary>
        public static readonly Point Place = new Point(860, 620);

        /// <summary>On the UI thread: waits, handling messages, until the condition holds; false after ms.</summary>
        public static async Task<bool> Until(Func<bool> condition, int ms = 5000)
        {
            for (var watch = Stopwatch.StartNew(); !condition(); await Task.Delay(50))
                if (watch.ElapsedMilliseconds > ms) return false;
            return true;
        }

        /// <summary>Sends input until its effect shows (input sent before a window is on screen is lost).</summary>
        public static async Task Input(Action input, Func<bool> effect, string what)
        {
            for (int i = 0; i < 5; i++)
            {
                input();
                if (await Until(effect, 2000)) return;
            }
            Assert.True(false, "no effect of the input: " + what);
        }

        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport("libX11.so.6")] private static extern int XFlush(IntPtr display);
        [DllImport("libX11.so.6")] private static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport("libXtst.so.6")] private static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, IntPtr delay);
        [DllImport("libXtst.so.6")] private static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, IntPtr delay);
        [DllImport("libXtst.so.6")] private static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool press, IntPtr delay);

        private static readonly Lazy<IntPtr> display = new Lazy<IntPtr>(() => XOpenDisplay(IntPtr.Zero));

        /// <summary>Moves the pointer to a screen point and clicks the left button the given times.</summary>
        public static void Click(Point screen, int times = 1)
        {
            XTestFakeMotionEvent(display.Value, -1, screen.X, screen.Y, IntPtr.Zero);
            for (int i = 0; i < times; i++)
            {
                XTestFakeButtonEvent(display.Value, 1, true, IntPtr.Zero);
                XTestFakeButtonEvent(display.Value, 1, false, IntPtr.Zero);
            }
            XFlush(display.Value);
        }

        /// <summary>Presses and releases the Return key.</summary>
        public static void PressReturn()
        {
            uint code = XKeysymToKeycode(display.Value, (IntPtr)0xff0d);
            XTestFakeKeyEvent(display.Value, code, true, IntPtr.Zero);
            XTestFakeKeyEvent(display.Value, code, false, IntPtr.Zero);
            XFlush(display.Value);
        }

        public static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
    }
}
