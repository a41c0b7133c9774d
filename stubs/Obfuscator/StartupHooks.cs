// Stand-in for the start-up runtime that the obfuscator injected into ProjectPublications
// (Bootstrap.StartupTrigger, AppBootstrap.Bootstrapper). That runtime is not part of the source;
// with plain strings and no tamper checks there is nothing for these hooks to start.
internal static class Bootstrap
{
    internal static class StartupTrigger
    {
        public static void Preload()
        {
        }
    }
}

internal static class AppBootstrap
{
    internal static class Bootstrapper
    {
        public static void Initialize()
        {
        }

        public static void Start()
        {
        }

        public static void kLjw4iIsCLsZtxc4lksN0j()
        {
        }
    }
}
