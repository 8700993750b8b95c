namespace milefen.Court.Client
{
    /// <summary>
    /// Process-wide values of the current session that the patch calls send (BusinessService.cs).
    /// </summary>
    public class DataCenter
    {
        public static DataCenter Instance { get; } = new DataCenter();

        public string CauseId { get; set; }
        public string CurrentToken { get; set; }
    }
}
