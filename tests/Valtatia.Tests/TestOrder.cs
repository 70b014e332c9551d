// Mono's class loader can crash the test host (SIGSEGV in native code while loading types) when
// several test classes start at once on a loaded machine, so the tests of this assembly run one
// at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
