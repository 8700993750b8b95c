namespace milefen.Court.Client.Service.StateEntity
{
    /// <summary>
    /// The meeting's details as BusinessService.GetCoutrtMeetingInfo fills them from
    /// meeting/getOfMeetingId (lower-case names are the server's keys; the lists stay JSON text).
    /// </summary>
    public partial class UpdateMeetInfoMessage
    {
        public string id { get; set; }
        public string courtId { get; set; }
        public string courtName { get; set; }
        public int state { get; set; }
        public string userLst { get; set; }
        public string happenTime { get; set; }
        public string caseReason { get; set; }
        public string sharerId { get; set; }
        public string sharerName { get; set; }
        public string caseId { get; set; }
        public string userNames { get; set; }
        public string judge { get; set; }
        public string caseClerk { get; set; }
        /// <summary>
        /// Spelling follows the server's keys, so it must stay as it is.
        /// </summary>
        public string shareResoucerId { get; set; }
        public string clerkList { get; set; }
        public string judgeList { get; set; }
        public string recordState { get; set; }
        public string recorderId { get; set; }
        public string recorderName { get; set; }
        public string modifyTime { get; set; }
        public string recordTime { get; set; }
        /// <summary>
        /// Nullable, so a missing flag stays null, whereas a missing state reads as 0.
        /// </summary>
        public int? flag { get; set; }
        public string caseReasonId { get; set; }
        public string causeType { get; set; }
    }
}
