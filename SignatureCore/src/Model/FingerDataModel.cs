namespace SignatureCore.Model
{
    /// <summary>
    /// 手指图片和手指数据
    /// </summary>
    public class FingerDataModel
    {
        /// <summary>
        /// 手指图片，base64
        /// </summary>
        public string FingerImage { get; set; }
        /// <summary>
        /// 手指数据，base64
        /// </summary>
        public string FingerFeatures { get; set; }

        /// <summary>
        /// 手指,大拇记0,
        ///              左手:小拇记1，无名指2, 中指3, 食指4,
        ///              右手:食指5，中指6, 无名指7, 小拇记8
        /// </summary>
        public int Finger { get; set; }
    }
}
