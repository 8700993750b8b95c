namespace VisualCourt
{
    /// <summary>
    /// 消息内容
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class VideoInfoMsg<T>
    {
        /// <summary>
        /// 消息类型
        /// </summary>
        public MsgType Code { set; get; }
        /// <summary>
        /// 内容
        /// </summary>
        public T Body { set; get; }

    }
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MsgType
    {
        /// <summary>
        /// The frame-type codes are below 1000, and the command codes sit from 1000 upward.
        /// </summary>
        RGBData = 1,
        YUVData = 2,
        OPEN=1000,
        /// <summary>
        /// Implicitly 1001, and SET_BACKGROUND is 1002.
        /// </summary>
        ENABLE_VISUAL,
        SET_BACKGROUND,
        CLOSE=1100,
        EXIT=1200,
        /// <summary>
        /// Camera treats any code at or above OPEN_ERROR as an error.
        /// </summary>
        OPEN_ERROR=2001,
        CLOSE_ERROR=2101
    }
}
