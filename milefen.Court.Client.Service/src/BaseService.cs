namespace milefen.Court.Client.Service
{
    /// <summary>Base of the service classes (BusinessService.UsageStatistics.cs); it adds nothing of its own.</summary>
    public abstract class BaseService
    {
    }
}
