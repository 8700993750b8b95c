namespace milefen.Court.Client.Service
{
    /// <summary>
    /// Identity of the meeting screen the client is joined to (meeting, court, user and the
    /// session token), read by the meeting and share calls of BusinessService.
    /// </summary>
    public class ScreenConfigService
    {
        public static string SessionId { get; set; }
        public static string CourtId { get; set; }
        public static string MeetingId { get; set; }
        public static string UserId { get; set; }
        public static string UserName { get; set; }
    }
}
