/*
 * Drives an external background-processing program over a local WebSocket and exposes its video
 * frames and errors as events. StartServer stops any running copies and launches the program with
 * the port as its argument. connenct opens the socket, and start sends an OPEN message carrying
 * the VideoInfo as JSON. After that, text messages from the server set currentMsgType, and each
 * following binary message is wrapped as a Bitmap and passed to OnDataCome when that type is
 * RGBData. The send methods use _webSocket directly, so connenct or start must have run first.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Media.Imaging;
using WebSocketSharp;

namespace VisualCourt {
    /// <summary>
    /// 摄像机控制类
    /// </summary>
    public class Camera {
        /// <summary>
        /// Name of the background program: used both to find running copies and to build the
        /// executable's file name.
        /// </summary>
        private static string processName = "VisualBackground";
        /// <summary>
        /// Makes start ignore repeated calls until stop or CloseConnectAndServer clears it.
        /// </summary>
        public volatile bool isStart;
        /// <summary>
        /// Code of the most recent text message; it decides how the next binary message is handled.
        /// </summary>
        private MsgType currentMsgType;
        private WebSocket _webSocket;
        /// <summary>
        /// Holds the previous binary message's bytes, which are passed as the data argument of the
        /// next frame callback.
        /// </summary>
        private byte[] previewData;

        public VideoInfo currentVideoInfo;

        public int port = 8709;

        /// <summary>
        /// 摄像数据回调
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="videoInfo"></param>
        /// <param name="data"></param>
        /// <param name="bitmap"></param>
        public delegate void VideoCalllBack(Camera camera, VideoInfo videoInfo, byte[] data, Bitmap bitmap);


        /// <summary>
        /// 数据改变
        /// </summary>
        private event VideoCalllBack OnData;
        /// <summary>
        /// Public wrapper that adds and removes handlers on the private OnData event.
        /// </summary>
        public event VideoCalllBack OnDataCome {
            add {
                OnData += value;
            }
            remove {
                OnData -= value;
            }
        }


        /// <summary>
        /// 发生错误
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        public delegate void OnErrorEventHandler(MsgType code, string msg);


        /// <summary>
        /// 发生错误
        /// </summary>
        private event OnErrorEventHandler onError;
        public event OnErrorEventHandler OnError {
            add {
                onError += value;
            }
            remove {
                onError -= value;
            }
        }




        public Camera(int port = 8709) {
            this.port = port;
        }

        [DllImport("KERNEL32")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);


        /// <summary>
        /// Converts the performance counter to milliseconds; for example, a count of 30,000,000 at
        /// a frequency of 10,000,000 gives 3 seconds, which returns 3000.
        /// </summary>
        public static ulong getTimeStampQPC() {
            QueryPerformanceCounter(out long i);
            QueryPerformanceFrequency(out long nFreq);
            return (ulong)((double)i / (double)nFreq * 1000d);
        }



        /// <summary>
        /// Gives each matching process up to one second to exit on its own, then kills every one of
        /// them; any exception, such as one from killing a process that already ended, is
        /// swallowed.
        /// </summary>
        private static void killProcess(string name = "") {
            try {
                if (string.IsNullOrEmpty(name)) {
                    name = processName;
                }
                var processes = Process.GetProcessesByName(name);
                if (processes != null) {
                    processes.ToList().ForEach(a => {
                        a.WaitForExit(1000);
                    });
                    processes.ToList().ForEach(a => {
                        a.Kill();
                    });
                }
            } catch (Exception) { }
        }

        /// <summary>
        /// Unlike killProcess, kills matching processes at once, without waiting for them to exit.
        /// </summary>
        private void killProcessWindow(string name = "VisualBackground") {
            try {
                var processes = Process.GetProcessesByName(name);
                if (processes != null) {
                    processes.ToList().ForEach(a => {
                        a.Kill();
                    });
                }
            } catch (Exception) { }

        }

        public void connenct() {
            // An already open socket is reused, so repeated calls do not open a second connection.
            if (_webSocket != null && _webSocket.ReadyState == WebSocketState.Open) {
                return;
            }

            // Up to 100 attempts, 100 ms apart (a refused connect does not throw). A fresh socket
            // and handler set is made on each attempt.
            for (int i = 0; i < 100; i++) {
                try {
                    _webSocket = new WebSocket("ws://127.0.0.1:" + port);

                    _webSocket.OnMessage += WebSocket_OnMessage;
                    _webSocket.OnOpen += WebSocket_OnOpen;
                    _webSocket.OnClose += WebSocket_OnClose;
                    _webSocket.OnError += WebSocket_OnError;

                    _webSocket.Connect();
                    if (_webSocket.ReadyState == WebSocketState.Open) {
                        Console.WriteLine("Connect success");
                        break;
                    }
                    Thread.Sleep(100);
                } catch (Exception) {
                    Thread.Sleep(100);
                    continue;
                }
            }

            // After the loop, _webSocket is the last attempt's socket; if it is still not open
            // after about 10 seconds, the failure is reported through OnError with the OPEN code.
            if (_webSocket.ReadyState != WebSocketState.Open) {
                onError?.Invoke(MsgType.OPEN, "连接超时");
            }

        }



        /// <summary>
        ///  开启
        /// </summary>
        /// <param name="videoInfo">视频信息</param>
        /// <param name="isDebug">是否是调试模式</param>
        public void start(VideoInfo videoInfo, bool isDebug = false) {
            // A second start while running does nothing, including not applying a different
            // VideoInfo.
            if (isStart) {
                return;
            }

            isStart = true;
            // The server is relaunched when there has never been a socket or when no
            // VisualBackground process is running.
            if (_webSocket == null || Process.GetProcessesByName(processName).Count() == 0) {
                StartServer(isDebug);
              
            }


            // A socket closed by disconnect or by the server is reconnected here.
            if (_webSocket == null || _webSocket.ReadyState == WebSocketState.Closed) {
                connenct();
            }

            currentVideoInfo = videoInfo;

            VideoInfoMsg<VideoInfo> openMsg = new VideoInfoMsg<VideoInfo>();
            openMsg.Body = currentVideoInfo;
            openMsg.Code = MsgType.OPEN;
            Console.WriteLine("send msg " + Newtonsoft.Json.JsonConvert.SerializeObject(openMsg));
            // With Newtonsoft defaults the enum is sent as a number, so this sends
            // {"Code":1000,"Body":{...VideoInfo...}}.
            _webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(openMsg));
        }

        private void WebSocket_OnError(object sender, WebSocketSharp.ErrorEventArgs e) {
        }

        private void WebSocket_OnClose(object sender, CloseEventArgs e) {
        }

        private void WebSocket_OnOpen(object sender, EventArgs e) {
        }



        /// <summary>
        /// 消息到来
        /// </summary>
        /// <param name="e"></param>
        private unsafe void WebSocket_OnMessage(object sender, MessageEventArgs e) {

            if (e.IsText) {
                //文本信息
                var msg = Newtonsoft.Json.JsonConvert.DeserializeObject< VideoInfoMsg<string>>(e.Data);
                currentMsgType = msg.Code;

                //错误处理
                if (msg.Code >= MsgType.OPEN_ERROR) {
                    onError?.Invoke(msg.Code, msg.Body);
                    return;
                }

            } else if (e.IsBinary) {
                //二进制信息

                if (currentMsgType == MsgType.RGBData) {
                    //合成写图片到BMP结构体，到BmpStruct中
                    fixed (byte* ptr = e.RawData) {
                        // The stride assumes 4 bytes per pixel, so a 640x480 frame needs 2560 ×
                        // 480 = 1,228,800 bytes. The Bitmap uses the pinned array's memory
                        // directly, so it is only valid while handlers run inside this fixed block
                        // and must be copied to be kept.
                        Bitmap bitmap = new Bitmap(currentVideoInfo.Width, currentVideoInfo.Height, currentVideoInfo.Width * 4, PixelFormat.Format32bppArgb, (IntPtr)ptr);

                        OnData?.Invoke(this, currentVideoInfo, previewData, bitmap);
                    }

                }
                // Every binary message is stored here, whatever the current type, and is delivered
                // with the next RGB frame.
                previewData = e.RawData;


            }
        }

        public BitmapSource Convert(Bitmap bitmap) {

            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height), ImageLockMode.ReadOnly, bitmap.PixelFormat);
            // Bgra32 matches the byte order GDI+ uses in memory for Format32bppArgb. The buffer
            // size is stride × height. Create reads from Scan0, so UnlockBits must only happen
            // after it.
            BitmapSource bitmapSource = BitmapSource.Create(bitmapData.Width, bitmapData.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution, System.Windows.Media.PixelFormats.Bgra32, null, bitmapData.Scan0, bitmapData.Stride * bitmapData.Height, bitmapData.Stride);

            bitmap.UnlockBits(bitmapData);

            return bitmapSource;
        }


        /// <summary>
        /// 关闭
        /// </summary>
        public void stop() {

            if (isStart) {

                VideoInfoMsg<object> closeMsg = new VideoInfoMsg<object>();
                closeMsg.Code = MsgType.CLOSE;
                // CLOSE (1100) is sent with a null body. The socket and the server stay up, so
                // start can open the camera again.
                _webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(closeMsg));
                isStart = false;
            }

        }
        /// <summary>
        /// 设置是否开启背景
        /// </summary>
        /// <param name="enable"></param>
        public void setEnableVisual(bool enable) {
            // ENABLE_VISUAL is 1001, following OPEN. It is sent whether or not the camera is
            // started.
            VideoInfoMsg<bool> closeMsg = new VideoInfoMsg<bool>();
            closeMsg.Code = MsgType.ENABLE_VISUAL;
            closeMsg.Body = enable;
            _webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(closeMsg));
        }
        /// <summary>
        /// 切换背景图片
        /// </summary>
        /// <param name="imgPath"></param>
        public void changeBackgroundImg(string imgPath) {
            // SET_BACKGROUND is 1002; the body is the image path as given.
            VideoInfoMsg<string> closeMsg = new VideoInfoMsg<string>();
            closeMsg.Code = MsgType.SET_BACKGROUND;
            closeMsg.Body = imgPath;
            _webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(closeMsg));
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void disconnect() {
            // _webSocket stays assigned, so a later start sees the Closed state and reconnects.
            _webSocket.Close();
        }

        /// <summary>
        /// 启动背景服务
        /// </summary>
        /// <param name="isDebug"></param>
        public void StartServer(bool isDebug = false) {
            // The isDebug argument is discarded. The window is shown only when visual.ini exists,
            // resolved against the current working directory.
            isDebug = false;
            if (System.IO.File.Exists("visual.ini")) {
                isDebug = true;
            }
            // Any running copies are stopped first, so a new launch does not compete with an old
            // server for the port.
            killProcess("");

            string sysPath;
            // The folder is chosen by the operating system's bitness, not by this process's
            // bitness.
            if (Environment.Is64BitOperatingSystem) {
                //64位系统
                sysPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VisualBackgroundService_x64/");
            } else {
                //32位系统
                sysPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VisualBackgroundService_x86/");

            }


            ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
            processStartInfo.WorkingDirectory = sysPath;
            processStartInfo.Domain = sysPath;
            // Results in <base directory>/VisualBackgroundService_x64/VisualBackground.exe on a
            // 64-bit system.
            processStartInfo.FileName = sysPath + processName + ".exe";
            processStartInfo.Arguments = port.ToString();
            processStartInfo.WindowStyle = isDebug == true ? ProcessWindowStyle.Normal : ProcessWindowStyle.Hidden;
            Process.Start(processStartInfo);

        }

        /// <summary>
        /// 关闭连接和服务
        /// </summary>
        public void CloseConnectAndServer() {

            Console.WriteLine("Close send");

            VideoInfoMsg<string> closeMsg = new VideoInfoMsg<string>();
            // EXIT (1200) asks the server to shut down. The socket is not closed here, and isStart
            // is cleared so a later start can run again.
            closeMsg.Code = MsgType.EXIT;
            _webSocket.Send(Newtonsoft.Json.JsonConvert.SerializeObject(closeMsg));
            isStart = false;
        }


        /// <summary>
        /// Demo sequence: launch and connect, open a 640x480 YUY2 camera, enable the background and
        /// set its image, run for 10 seconds, stop, reopen for another 10 seconds, then send EXIT.
        /// </summary>
        public static void Main(string[] args) {
            Camera camera = new Camera();
            camera.StartServer();
            camera.connenct();



            VideoInfo videoInfo = new VideoInfo();

            camera.OnDataCome += Camera_OnDataCome;
            camera.OnError += Camera_OnError;

            videoInfo.CameraUrl = "0";
            videoInfo.BackImg = "beijing.jpg";
            videoInfo.Format = VIDEO_FORMAT.YUY2;
            videoInfo.Width = 640;
            videoInfo.Height = 480;
            videoInfo.IsDebug = true;
            videoInfo.ThreadSize = 4;
            //启动
            Console.WriteLine("start camera");
            camera.start(videoInfo);

            camera.setEnableVisual(true);
            camera.changeBackgroundImg("beijing.jpg");
            Thread.Sleep(10000);
            camera.stop();
            // The server is still running and the socket still exists, so this restart only sends
            // OPEN again.
            camera.start(videoInfo);
            Thread.Sleep(10000);
            camera.stop();

            camera.CloseConnectAndServer();

            Console.ReadLine();
        }

        private static void Camera_OnError(MsgType code, string msg) {
            // The enum name and the message are printed back to back, for example "OPEN_ERROR"
            // followed by the server's text.
            Console.WriteLine(code + msg);
        }

        private static void Camera_OnDataCome(Camera camera, VideoInfo info, byte[] data, Bitmap bitmap) {
            Console.WriteLine("Data comming");
        }
    }
}
