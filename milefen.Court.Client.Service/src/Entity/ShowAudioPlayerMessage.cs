namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 显示音频播放器消息
    /// </summary>
    public class ShowAudioPlayerMessage
    {
        public bool IsAudioVisible { get; set; }
        public string AudioUrl { get; set; }
        public int AudioSize { get; set; }
    }
}
