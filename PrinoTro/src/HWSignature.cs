/*
 * Adapts a handwriting-pad window to the ISignature interface. Device open, detect, info and close
 * calls go to one shared HWSignatureWindow instance, and certificate reading and data signing go
 * to HWGMSignApi. Screen sharing, preview, capture, video and speech return an error result with a
 * not-supported message. Sign and Finger set the window's view model, show the window, and turn
 * the returned bitmap into a Base64 PNG string; Sign then adds the window's sign note as JSON,
 * while Finger adds the window's finger features and finger index. Window properties that are not
 * reset between calls carry over into later captures.
 */
using PrinoTro.Log;
using SignatureCore;
using SignatureCore.Enum;
using SignatureCore.Model;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace PrinoTro
{
    public class HWSignature : ISignature
    {
        /// <summary>
        /// The one window shared by every method; its properties carry the input to each ShowWindow
        /// call and the data read back after it.
        /// </summary>
        readonly PrinoTro.HWSignatureWindow Window = new HWSignatureWindow();


        public Result<bool> OpenDevice()
        {
            return Window.OpenDevice();
        }

        /// <summary>
        ///     设备检测
        /// </summary>
        /// <returns></returns>
        public Result<bool> DeviceDetection()
        {
            return Window.DeviceDetection();
        }

        /// <summary>
        ///     开启屏幕共享
        /// </summary>
        /// <returns></returns>
        public Result<bool> OpenScreenSharing(int x, int y, int width, int height)
        {
            // Screen sharing is not offered by this device, so the caller gets ErrorCode with
            // false rather than an exception; the preview, capture, video and speech members below
            // follow the same pattern.
            return new Result<bool>((int)EnumConst.ErrorCode, "该设备不支持此操作", false);
        }

        /// <summary>
        ///     关闭屏幕共享
        /// </summary>
        /// <returns></returns>
        public Result<bool> CloseScreenSharing()
        {
            return new Result<bool>((int)EnumConst.ErrorCode, "该设备不支持此操作", false);
        }
        public Result<SignDataModel> Sign(SignViewModel signView)
        {
            Window.ViewModel = signView;
            Bitmap bitmap = Window.ShowWindow();
            string signImage = BitmapToBase64String(bitmap);
            // The result starts as an error and is replaced only when the window produced a bitmap
            // that converted to a non-blank Base64 string.
            Result<SignDataModel> model = new Result<SignDataModel>((int)EnumConst.ErrorCode, "未获取到手写签字", new SignDataModel());
            if (!string.IsNullOrWhiteSpace(signImage))
            {
                var image = signImage;
                // A missing sign note is replaced with an empty model so that GetJsonByObject
                // always gets an object; it calls obj.GetType(), which would throw on null.
                if (Window.SignNote == null)
                {
                    Window.SignNote = new Model.SignNoteModel();
                }
                var json = GetJsonByObject(Window.SignNote);
                model = new Result<SignDataModel>((int)EnumConst.SuccessCode, "", new SignDataModel { SignImage = image, SignData = json });
            }
            return model;
        }

        public Result<FingerDataModel> Finger(int finger = 0)
        {
            // Finger capture reuses the signing window with a fixed CJZW view model, so any
            // ViewModel left by an earlier Sign call is overwritten here.
            Window.ViewModel = new SignViewModel(SignWindowType.CJZW, false, new PersonInfo { Name = "签名人" }, "请用签名笔在签名板上签字！");
            // Zero means no finger was requested, so the window keeps its current Finger value;
            // for example, Finger(3) sets 3, and a later Finger() leaves that 3 in place.
            if(finger != 0)
            {
                Window.Finger = finger;
            }
            Bitmap bitmap = Window.ShowWindow();
            string signImage = BitmapToBase64String(bitmap);
            Result<FingerDataModel> model = new Result<FingerDataModel>((int)EnumConst.ErrorCode, "未获取到指纹", new FingerDataModel());
            if (!string.IsNullOrWhiteSpace(signImage))
            {
                var image = signImage;
                var fingerData = Window.FingerFeatures;
                // The reported finger is read back from the window rather than taken from the
                // argument, and an unset value becomes 0.
                finger = Window.Finger.HasValue ? Window.Finger.Value : 0;
                model = new Result<FingerDataModel>((int)EnumConst.SuccessCode, "", new FingerDataModel { FingerImage = image, FingerFeatures = fingerData ,Finger = finger});
            }
            return model;
        }

        public Result<bool> StartPreview()
        {
            return new Result<bool>((int)EnumConst.ErrorCode, "该设备不支持此操作", false);
        }

        public Result<bool> StopPreview()
        {
            return new Result<bool>((int)EnumConst.ErrorCode, "该设备不支持此操作", false);
        }

        public Result<CaptureDataModel> Capture()
        {
            return new Result<CaptureDataModel>((int)EnumConst.ErrorCode, "该设备不支持此操作", new CaptureDataModel());
        }

        public Result<bool> StartVideo(string fileName)
        {
            return new Result<bool>((int)EnumConst.ErrorCode, "该设备不支持此操作", false);
        }

        public Result<VideoDataModel> StopVideo()
        {
            return new Result<VideoDataModel>((int)EnumConst.ErrorCode, "该设备不支持此操作", new VideoDataModel());
        }

        public Result<bool> Speech(string message)
        {
            return new Result<bool>((int)EnumConst.ErrorCode, "该设备不支持此操作", false);
        }

        public Result<DeviceInfo> GetDeviceInfo()
        {
            return Window.GetDeviceInfo();
        }
        /// <summary>
        /// 读取证书信息
        /// </summary>
        /// <returns></returns>
        public Result<string> GetcertInfo()
        {
            return HWGMSignApi.GetCertInfoBase64();
        }

        public Result<string> SignData(string content)
        {
            return HWGMSignApi.DataSignature(content);
        }

        public Result<bool> CloseDevice()
        {
            return Window.CloseDevice();
        }





        /// <summary>
        /// Returns null when there is no bitmap, or when saving or encoding throws (the exception
        /// is logged); callers treat null as no capture.
        /// </summary>
        private string BitmapToBase64String(Bitmap bitmap)
        {
            try
            {
                if (bitmap == null)
                {
                    return null;
                }
                MemoryStream memoryStream = new MemoryStream();
                bitmap.Save(memoryStream, ImageFormat.Png);
                // The PNG bytes are copied out by rewinding the stream to position 0 and reading
                // its whole length.
                byte[] byteData = new byte[memoryStream.Length];
                memoryStream.Position = 0;
                memoryStream.Read(byteData, 0, (int)memoryStream.Length);
                memoryStream.Close();
                return Convert.ToBase64String(byteData);
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType().FullName, "图片转换失败", ex);
                return null;
            }
        }
        /// <summary>
        /// Serializes using the object's runtime type and decodes the stream bytes as UTF-8, which
        /// is the encoding DataContractJsonSerializer writes by default.
        /// </summary>
        private string GetJsonByObject(Object obj)
        {
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            MemoryStream ms = new MemoryStream();
            serializer.WriteObject(ms, obj);

            byte[] json = new byte[ms.Length];
            ms.Position = 0;
            ms.Read(json, 0, (int)ms.Length);

            return Encoding.UTF8.GetString(json);
        }
        /// <summary>
        /// obj is used only for its runtime type; the return value is a new instance read from the
        /// JSON, not obj filled in.
        /// </summary>
        private static Object GetObjectByJson(String jsonString, Object obj)
        {
            //指定类型反序列化
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(obj.GetType());
            //指定编码
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            return serializer.ReadObject(ms);
        }
    }
}
