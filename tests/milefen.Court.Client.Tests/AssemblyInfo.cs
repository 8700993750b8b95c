// The client tests share one broker, the client's folder and static state of the view models: one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
