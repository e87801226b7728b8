// The code under test keeps static state (provider registries, default cord lengths, auto-event overrides):
// run the test classes one after another.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
