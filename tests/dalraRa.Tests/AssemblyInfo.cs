// The tests share process-wide state (the repository path, the registry, open dialogs): one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
