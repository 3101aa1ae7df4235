// The game keeps static state (GameController.instance, the engine's clock), so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
