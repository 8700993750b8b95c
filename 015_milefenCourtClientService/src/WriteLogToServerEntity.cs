namespace milefen.Court.Client.Service
{
    /// <summary>One client log entry sent by BusinessService.WriteLogToServer.</summary>
    public class WriteLogToServerEntity
    {
    }
}
