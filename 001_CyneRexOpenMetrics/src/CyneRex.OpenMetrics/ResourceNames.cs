using System;
using System.Reflection;

internal static class ResourceNames
{
    private static readonly Assembly OwnAssembly;

    static ResourceNames()
    {
        OwnAssembly = typeof(ResourceNames).Assembly;
    }

    private static string[] AppendKnownResourceNames(Assembly assembly)
    {
        string[] manifestResourceNames = assembly.GetManifestResourceNames();
        if (assembly != OwnAssembly)
        {
            return manifestResourceNames;
        }

        string[] array = "CyneRex.OpenMetrics.Api.assets.metrics_main.json|CyneRex.OpenMetrics.Autorization.MasterService.HybridKeyManager.key.pub.pem|CyneRex.OpenMetrics.Commons.SnowflakeId.db.json".Split('|');
        int num = manifestResourceNames.Length;
        int num2 = array.Length;
        Array.Resize(ref manifestResourceNames, num + num2);
        for (int i = 0; i != num2; i++)
        {
            manifestResourceNames[num + i] = array[i];
        }

        return manifestResourceNames;
    }

    internal static string[] GetResourceNames(Assembly assembly)
    {
        string[] result = AppendKnownResourceNames(assembly);
        return result;
    }
}
