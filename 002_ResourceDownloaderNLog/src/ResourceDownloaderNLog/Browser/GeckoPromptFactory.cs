/*
 * Registers an XPCOM prompt factory that hands out prompt objects from a replaceable managed
 * provider, and keeps the built-in prompter factory and service for direct use. Register must run
 * before anything else here: it caches the built-in factory and service, creates the fallback
 * nsPromptService and registers both factory types. CreatePrompt asks the cached built-in factory,
 * while GetPrompt and QueryPrompt serve requests from whatever object the current provider
 * returns.
 */
using System;
using Gecko;
using Gecko.Services;
using System.Runtime.InteropServices;
using Gecko.Interfaces;

public sealed class GeckoPromptFactory : nsIPromptFactory
{
    public GeckoPromptFactory ()
    {
    }

    /// <summary>
    /// Set only by Register; CreatePrompt dereferences it, so calling CreatePrompt before Register
    /// throws a null reference.
    /// </summary>
    private static nsIPromptFactory defaultPromptFactory;
    private static nsIPromptService service;
    private static nsPromptService customService;
    /// <summary>
    /// While null, GetPromptProvider falls back to a delegate returning the one shared
    /// customService.
    /// </summary>
    private static Func<nsPromptService> customServiceCreator;

    public static void Register()
    {
        if (defaultPromptFactory == null)
        {
            defaultPromptFactory = Xpcom.GetService<nsIPromptFactory>(
                "@mozilla.org/prompter;1");
        }

        if (service == null)
        {
            service = Xpcom.GetService<nsIPromptService>("@mozilla.org/prompter;1");
        }

        if (customService == null)
        {
            customService = new nsPromptService();
        }

        BaseNsFactory<nsPromptService>.Register();
        BaseNsFactory<GeckoPromptFactory>.Register();
    }

    public static TPrompt CreatePrompt<TPrompt>(mozIDOMWindowProxy domWindow)
        where TPrompt : class
    {
        // The IID requested is taken from TPrompt's GuidAttribute; indexing [0] throws if the type
        // has none.
        var guidAttribute = (GuidAttribute)typeof(TPrompt).GetCustomAttributes(
            typeof(GuidAttribute), false)[0];
        var guid = new Guid(guidAttribute.Value);
        var pointer = defaultPromptFactory.GetPrompt(domWindow, ref guid);
        TPrompt t = default(TPrompt);
        if (pointer == IntPtr.Zero)
            Marshal.ThrowExceptionForHR(-2147221231);
        try
        {
            t = (TPrompt)Marshal.GetTypedObjectForIUnknown(pointer, typeof(TPrompt));
        }
        finally
        {
            // The finally releases the reference GetPrompt returned whether or not the wrapping
            // cast succeeds.
            Marshal.Release(pointer);
        }
        return t;
    }

    public static nsIPromptService GetPromptService()
    {
        return service;
    }

    public static Func<nsPromptService> GetPromptProvider()
    {
        return customServiceCreator ?? (() => customService);
    }

    public static void SetPromptProvider(Func<nsPromptService> provider)
    {
        customServiceCreator = provider;
    }

    public IntPtr QueryPrompt(nsIDOMWindow domWindow, ref Guid iid)
    {
        IntPtr ipRetval = IntPtr.Zero;
        // The provider is invoked on every request; QueryInterface takes its own reference on the
        // returned pointer, so the temporary IUnknown is released and the result's reference
        // passes to the caller.
        var self = Marshal.GetIUnknownForObject(GetPromptProvider().Invoke());
        var hr = Marshal.QueryInterface(self, ref iid, out ipRetval);
        Marshal.Release(self);
        Marshal.ThrowExceptionForHR(hr);
        return ipRetval;
    }

    public IntPtr GetPrompt(mozIDOMWindowProxy aParent, ref Guid iid)
    {
        IntPtr ipRetval = IntPtr.Zero;
        var self = Marshal.GetIUnknownForObject(GetPromptProvider().Invoke());
        var hr = Marshal.QueryInterface(self, ref iid, out ipRetval);
        Marshal.Release(self);
        Marshal.ThrowExceptionForHR(hr);
        return ipRetval;
    }
}
