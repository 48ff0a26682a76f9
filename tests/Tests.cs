using Xunit;

// The scripts keep static state across scenes, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
