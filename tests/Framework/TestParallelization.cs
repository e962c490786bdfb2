// The framework and the engine stand-in keep process-wide state (the context store, the service locator,
// PlayerPrefs, the engine loop), so the test classes of this assembly must not run in parallel.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
