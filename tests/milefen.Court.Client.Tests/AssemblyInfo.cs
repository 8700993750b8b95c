// The client tests share one broker and the client's folder: one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
