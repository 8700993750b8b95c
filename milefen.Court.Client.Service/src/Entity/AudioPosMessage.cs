namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 音频播放位置消息
    /// </summary>
    public class AudioPosMessage
    {
        public int AudioPosition { get; set; }
    }
}
