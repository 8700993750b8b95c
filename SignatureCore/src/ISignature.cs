using SignatureCore.Model;

namespace SignatureCore
{
    /// <summary>
    /// 签名接口
    /// </summary>
    public interface ISignature
    {
        /// <summary>
        /// 打开设备
        /// </summary>
        /// <returns></returns>
        Result<bool> OpenDevice();

        /// <summary>
        /// 检测设备状态
        /// </summary>
        /// <returns></returns>
        Result<bool> DeviceDetection();

        #region 屏幕共享

        /// <summary>
        /// 屏幕共享
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        Result<bool> OpenScreenSharing(int x, int y, int width, int height);

        /// <summary>
        /// 取消屏幕共享
        /// </summary>
        Result<bool> CloseScreenSharing();

        #endregion

        #region 签名

        /// <summary>
        /// 签名
        /// </summary>
        /// <param name="signView"></param>
        Result<SignDataModel> Sign(SignViewModel signView);

        #endregion

        #region 指纹

        /// <summary>
        /// 捕获手指图片和手指特征数据
        /// </summary>
        /// <param name="finger">手指：0大拇记,
        ///              左手:小拇记1，无名指2, 中指3, 食指4,
        ///              右手:食指5，中指6, 无名指7, 小拇记8
        /// </param>
        /// <returns></returns>
        Result<FingerDataModel> Finger(int finger = 0);

        #endregion

        #region 拍照

        /// <summary>
        /// 打开摄像头
        /// </summary>
        /// <returns></returns>
        Result<bool> StartPreview();

        /// <summary>
        /// 关闭摄像头
        /// </summary>
        /// <returns></returns>
        Result<bool> StopPreview();

        /// <summary>
        /// 摄像头拍照
        /// </summary>
        /// <returns></returns>
        Result<CaptureDataModel> Capture();

        /// <summary>
        /// 录制视频
        /// </summary>
        /// <param name="fileName">文件名，包含了目录</param>
        /// <returns></returns>
        Result<bool> StartVideo(string fileName);

        /// <summary>
        /// 结束录制视频
        /// </summary>
        /// <returns></returns>
        Result<VideoDataModel> StopVideo();

        /// <summary>
        /// 文字转语音
        /// </summary>
        /// <param name="message">提示信息</param>
        /// <returns></returns>
        Result<bool> Speech(string message);

        #endregion

        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <returns></returns>
        Result<DeviceInfo> GetDeviceInfo();

        /// <summary>
        /// 获取设备认证信息
        /// </summary>
        /// <returns></returns>
        Result<string> GetcertInfo();

        /// <summary>
        /// 签名数据
        /// </summary>
        /// <param name="content"></param>
        Result<string> SignData(string content);

        /// <summary>
        /// 关闭设备
        /// </summary>
        Result<bool> CloseDevice();
    }
}
