using Xunit;

// The forms share one Windows Forms driver: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
