// Stand-in for GeckoFx (the Gecko browser engine for .NET), which no package registry serves.
// It holds only the members ResourceDownloader calls, so the downloader builds and runs
// without the engine; nothing here renders pages or talks to XPCOM.
using System;

namespace Gecko
{
    public class WindowlessWebView
    {
    }

    public interface mozIDOMWindowProxy
    {
    }

    public interface nsIDOMWindow
    {
    }

    public interface nsIPromptService
    {
    }

    public interface nsIPromptFactory
    {
        IntPtr GetPrompt(mozIDOMWindowProxy aParent, ref Guid iid);
    }

    public static class Xpcom
    {
        // Without the engine there is no XPCOM service to hand out.
        public static T GetService<T>(string contractId) where T : class
        {
            return null;
        }
    }
}

namespace Gecko.Services
{
    public class nsPromptService : Gecko.nsIPromptService
    {
    }
}

namespace Gecko.Interfaces
{
    public static class BaseNsFactory<T> where T : new()
    {
        // Without the engine there is no component registrar to register T with.
        public static void Register()
        {
        }
    }
}
