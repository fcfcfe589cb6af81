using Xunit;

// The engine's singletons (AbstractEngine.Instance, SurfaceManager.Instance) and the fixed ports of the
// code (proxy 25002/25003, Easy 93, Pulsar 10777) are shared by many tests: run them one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
