// The tests share process-wide state (the repository path, the registry, open dialogs): one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace dalraRa.Tests
{
    internal static class TestAssembly
    {
        /// <summary>
        /// The host's COM activation is in place before any test runs the extension's code: a method that Mono compiles
        /// before it keeps Mono's own activation, which fails (e.g. the rings component's deferred run, compiled by a
        /// test that didn't start the program first).
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize()
        {
            Host.ComRegistry.Install();
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>What the compiler looks for to run a method when the assembly loads (net48 lacks it).</summary>
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
