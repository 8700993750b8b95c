namespace milefen.Court.Client.Service
{
    /// <summary>Request wrapper of one value (BusinessService.QueryMeetInfo).</summary>
    public class i<T>
    {
        public T value { get; }

        public i(T value)
        {
            this.value = value;
        }
    }
}
