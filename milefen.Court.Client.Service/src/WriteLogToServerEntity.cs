namespace milefen.Court.Client.Service
{
    /// <summary>
    /// One client log line for the server (clientLogs/uploadLogsSingle), with the hearing it
    /// belongs to.
    /// </summary>
    public class WriteLogToServerEntity
    {
        public string courtId { get; set; }
        public string logLevel { get; set; }
        public string logContent { get; set; }
        public string caseName { get; set; }
        public int caseId { get; set; }
        public string soundCardMac { get; set; }
        public string conferenceId { get; set; }
        public string logTime { get; set; }
    }
}
