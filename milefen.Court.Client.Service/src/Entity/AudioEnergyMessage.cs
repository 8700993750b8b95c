namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 麦克音量消息
    /// </summary>
    public class AudioEnergyMessage
    {
        /// <summary>
        /// The name is kept as it stands; renaming it changes any serialized key.
        /// </summary>
        public string CoutId { get; set; }
        public string MicroId { get; set; }
        public int Energy { get; set; }
    }
}
