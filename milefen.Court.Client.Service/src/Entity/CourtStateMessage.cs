namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// 庭审状态消息
    /// </summary>
    public class CourtStateMessage
    {
        public CourtState Status { get; set; }
        public string CaseinfoId { get; set; }
        /// <summary>
        /// 庭审时长（TimeSpan文本）
        /// </summary>
        public string CourtTime { get; set; }
        public string CourtStateDescription { get; set; }
        public int TrialNum { get; set; }
        public string CaseName { get; set; }
        public int LastAudioSize { get; set; }
    }
}
