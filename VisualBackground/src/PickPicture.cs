/*
 * Drives a native camera-capture library through P/Invoke and hands its frames to subscribers.
 * start runs one sequence: it creates a capture instance, sets thread count, source URL, size,
 * pixel format and optional background replacement, then opens and starts the camera. A background
 * task then polls for frames and raises the event twice per frame, first with the raw buffer and
 * then with an RGBA conversion. stop clears the shared isStart flag, waits for that task and only
 * then stops, closes and destroys the instance. Both methods lock on the instance, so they cannot
 * interleave.
 */
using System;
using System.Threading.Tasks;
using System.Runtime.InteropServices;

namespace VisualBackground
{
    public class PickPicture
    {
        [DllImport("libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern long CaptureCreateInstance(CamareType type = CamareType.CAPTURE_TYPE_OPENCV);
        /// <summary>
        /// The CaptureSetOpt overloads differ only in how the value is marshaled: raw pointer,
        /// string, ref int or ref Boolean. size is the byte count the native side should read.
        /// </summary>
        [ DllImport( "libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CaptureSetOpt(long AllHandle, CaptureOpt AnOptType, [In]IntPtr value, int size);
        [DllImport("libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CaptureSetOpt(long AllHandle, CaptureOpt AnOptType, string value, int size);
        [DllImport("libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CaptureSetOpt(long AllHandle, CaptureOpt AnOptType, ref int value, int size);
        [DllImport("libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CaptureSetOpt(long AllHandle, CaptureOpt AnOptType, ref Boolean value, int size);
        [DllImport("libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr CaptureGetData(long AllHandle, ref int ApuOutSizec, [Out]bclMediaData ApInfo);
        [DllImport("libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CaptureOpen(long AllHandle);
        [DllImport("libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CaptureStart(long AllHandle);
        [DllImport("libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CaptureStop(long AllHandle);
        [DllImport("libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CaptureClose(long AllHandle);
        [DllImport("libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CaptureDestroyInstance(long AllHandle);
        /// <summary>
        /// The two Kernel32 counters are used only by getTimeStampQPC.
        /// </summary>
        [DllImport("KERNEL32")]
        private static extern bool QueryPerformanceCounter(out long lpPerformanceCount);


        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(out long lpFrequency);

        /// <summary>
        /// Takes source and destination sizes separately; start passes the same width and height
        /// for both, so it only changes pixel format.
        /// </summary>
        [DllImport("libCapture.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SwsScaleYUY2toRGBA(int AnSrcW, int AnSrcH,
                         byte[] srcData, int AnDstW, int AnDstH, byte[] dstData);
        /// <summary>
        /// Created in start and used by every later Capture call until stop destroys it; the option
        /// setters act on whatever instance it currently holds.
        /// </summary>
        private long handle;
        private Task task; 
        /// <summary>
        /// Volatile so that the capture task sees stop clearing it and leaves its loop.
        /// </summary>
        private volatile Boolean isStart = false; 
        public delegate void VideoCalllBack(PickPicture camera, VideoInfo videoInfo, MsgType msgType, byte[] data);
        public static ulong getTimeStampQPC()
        {
            long counterStart;
            QueryPerformanceCounter(out counterStart);
            long frequency;
            QueryPerformanceFrequency(out frequency);

            // Counter ticks divided by ticks per second gives seconds, then ×1000 gives
            // milliseconds. For example, 30,000,000 ticks at 10,000,000 per second gives 3000.
            return (ulong)((double)counterStart / frequency * 1000);
        }
        private event VideoCalllBack OnData;
        /// <summary>
        /// Handlers run on the capture task's thread, not on the thread that called start.
        /// </summary>
        public event VideoCalllBack OnDataCome 
        {
            add { OnData += value; }
            remove { OnData -= value; }
        }

        public PickPicture():this(CamareType.CAPTURE_TYPE_OPENCV){
        }
        private void checkResult(int res, string errorMsg)
        {
            checkResult((long)res, errorMsg);
        }
        /// <summary>
        /// 开启虚拟背景抠像
        /// </summary>
        public void setEnableVisual(bool openVisualBg)
        {
            var res = CaptureSetOpt(handle, CaptureOpt.CAPTURE_SET_REPLACE_BG, ref openVisualBg, 1);
            checkResult(res, "开启抠像");
        }
        public void setBgUrl(string bgUrl)
        {
            var res = CaptureSetOpt(handle, CaptureOpt.CAPTURE_SET_BACKGROUND_PATH, bgUrl, bgUrl.Length);
            checkResult(res, "设置背景");
        }
        /// <summary>
        /// Every native result and the instance handle must be positive. Zero or negative throws,
        /// which leaves start partway through its sequence.
        /// </summary>
        private void checkResult(long res, string msg)
        {
            if (res <= 0)
            {
                throw new Exception(msg + "出错");
            }
            else
            {
                Console.WriteLine(msg + "成功");
            }
        }
        public PickPicture(CamareType type)
        {
        }
        /// <summary>
        /// 转Bitamap数据
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource Convert(System.Drawing.Bitmap bitmap)
        {
            // The bits are locked in the bitmap's own format but read as Bgra32, so colors come
            // out right only for 4-byte BGRA pixels. Stride*Height is the full locked buffer.
            var bitmapData=bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, bitmap.PixelFormat);
            var result = System.Windows.Media.Imaging.BitmapSource.Create(bitmapData.Width, bitmapData.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution, System.Windows.Media.PixelFormats.Bgra32, null, bitmapData.Scan0, bitmapData.Stride * bitmapData.Height, bitmapData.Stride);

            bitmap.UnlockBits(bitmapData);
            return result;
        }
        public void start(VideoInfo videoInfo,Boolean isVisualOpen = true)
        {
            lock(this)
            {
                // A second start while running returns at once, and the new videoInfo is ignored.
                if(isStart)
                {
                    return;
                }
                Console.WriteLine("begin");
                int res = 0;
                Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(videoInfo));
                // The type passed to the constructor plays no part here; this always asks for
                // CAPTURE_TYPE_OPENCV.
                handle = CaptureCreateInstance(CamareType.CAPTURE_TYPE_OPENCV);
                checkResult(handle, "获取摄像头实例");
                int size = videoInfo.ThreadSize;
                // The 4 is the byte size of the int passed by reference, as for width and height
                // below.
                res = CaptureSetOpt(handle, CaptureOpt.CAPTURE_SET_MGSEG_THREAD, ref size, 4);
                checkResult(res, "设置线程数量");
                res = CaptureSetOpt(handle, CaptureOpt.CAPTURE_SET_URL, videoInfo.CameraUrl, videoInfo.CameraUrl.Length);
                checkResult(res, "设置麦克风地址");

                int width = videoInfo.Width;
                res = CaptureSetOpt(handle, CaptureOpt.CAPTURE_SET_WIDTH, ref width, 4);
                checkResult(res, "设置图像宽度");
                int heigth = videoInfo.Height;
                res = CaptureSetOpt(handle, CaptureOpt.CAPTURE_SET_HEIGHT, ref heigth, 4);
                checkResult(res, "设置图像高度");
                switch(videoInfo.Format)
                {
                    case VIDEO_FORMAT.NV12:
                        res = CaptureSetOpt(handle, CaptureOpt.CAPTURE_SET_FMT_NV12, IntPtr.Zero, 0);
                        break;
                    case VIDEO_FORMAT.YUY2:
                        res = CaptureSetOpt(handle, CaptureOpt.CAPTURE_SET_FMT_YUY2, IntPtr.Zero, 0);
                        break;
                    // For any other format no call is made, so res still holds the height result,
                    // and the check below repeats that.
                    default:break;

                }
                checkResult(res, "设置图像采集格式");
              
                // Background options are set only when an image is given. Otherwise isVisualOpen
                // has no effect.
                if (!String.IsNullOrEmpty(videoInfo.BackImg))
                {
                    setEnableVisual(isVisualOpen);
                    setBgUrl(videoInfo.BackImg);
                }


                // Open and start come after all options, so the instance is configured before
                // capture begins.
                res = CaptureOpen(handle);
                checkResult(res, "打开摄像头");

                res = CaptureStart(handle);
                checkResult(res, "开始采集");
               
                // Set before the task starts so that its first loop check finds it true.
                isStart=true;
                task = Task.Factory.StartNew(() =>
                {
                    while (isStart)
                    {
                        int dataSize = 0;          
                        // ptr is read only when dataSize is positive.
                        var ptr = CaptureGetData(handle, ref dataSize, new bclMediaData());
                      
                        byte[] buffer = new byte[dataSize];
                        if (dataSize > 0)
                        {
                            Marshal.Copy(ptr, buffer, 0, dataSize);
                            // The check guards both raises; with no subscribers the frame is
                            // copied but not converted.
                            if (OnData != null)
                            {
                                OnData(this, videoInfo, MsgType.YUVData, buffer);

                                int frameWidth = videoInfo.Width;
                                int frameHeight = videoInfo.Height;
                                // 4 bytes per pixel. A 640×480 frame gives 1,228,800 bytes.
                                byte[] outData = new byte[frameWidth * frameHeight * 4];
                                if (videoInfo.Format == VIDEO_FORMAT.NV12)
                                    NV12toRGBA(frameWidth, frameHeight, buffer, outData);
                                else
                                    SwsScaleYUY2toRGBA(frameWidth, frameHeight, buffer, frameWidth, frameHeight, outData);
                                OnData(this, videoInfo, MsgType.RGBData, outData);

                            }
                        }
                        else
                        {

                            // No frame yet, so the loop waits 10 ms instead of spinning on
                            // CaptureGetData.
                            int ms = 10;
                            System.Threading.Thread.Sleep(ms);
                        }

                    }
                });
            }
        }

        /// <summary>
        /// NV12 (the Y plane, then U,V pairs for each 2x2 block) to the pixels SwsScaleYUY2toRGBA
        /// gives: bytes B,G,R,A, BT.601. The SDK converts only YUY2.
        /// </summary>
        private static void NV12toRGBA(int width, int height, byte[] src, byte[] dst)
        {
            // src must hold width*height*3/2 bytes: the Y plane, then one interleaved U,V row for
            // every two image rows.
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    // Each 2×2 block shares one U,V pair. With width 4 and height 2, pixel (3,1)
                    // gives uv = 8 + 0*4 + 2 = 10, so U is at 10 and V at 11. q is the pixel's
                    // 4-byte slot.
                    int uv = width * height + y / 2 * width + (x & ~1), q = (y * width + x) * 4;
                    // Fixed-point BT.601 scaled by 256. c is the scaled luma, and d and e center U
                    // and V on zero.
                    int c = 298 * (src[y * width + x] - 16), d = src[uv] - 128, e = src[uv + 1] - 128;
                    // The +128 rounds before the shift. Y=235 with U=V=128 gives (65262+128)>>8 =
                    // 255 on every channel, and Y=16 gives 0.
                    dst[q] = Clip((c + 516 * d + 128) >> 8);
                    dst[q + 1] = Clip((c - 100 * d - 208 * e + 128) >> 8);
                    dst[q + 2] = Clip((c + 409 * e + 128) >> 8);
                    dst[q + 3] = 255;
                }
        }

        /// <summary>
        /// Keeps out-of-range results, such as saturated colors near the limits, from wrapping when
        /// cast to byte.
        /// </summary>
        private static byte Clip(int v) => (byte)(v < 0 ? 0 : v > 255 ? 255 : v);

        public void stop()
        {

            lock (this)
            {
                if(this.isStart==false)
                {
                    return;
                }
                // The flag is cleared and the task awaited before the native calls, because the
                // loop keeps calling CaptureGetData with handle until it exits.
                isStart = false;
                if(task!=null)
                {
                    task.Wait();

                }
                // Stop, close and destroy must follow this order to mirror create, open and start.
                var res = CaptureStop(handle);
                checkResult(res, "停止采集");
                CaptureClose(handle);
                checkResult(res, "关闭采集");
                CaptureDestroyInstance(handle);
                checkResult(res, "释放采集");
                
            }
        }
    }
}
