/*
 * Broadcast kinds with explicit values 0 through 4, fixed against reordering.
 */
namespace milefen.Court.Client.Service
{
    /// <summary>
    /// 播报类型
    /// </summary>
    public enum BroadcastType
    {
        TrailRules = 0,
        WitnessesArrived = 1,
        JugeArrived = 2,
        Speak = 3,
        Role = 4
    }
}
