/*
 * Lists an assembly's embedded resource names, adding three fixed names when the assembly is this
 * library's own.
 */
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
        // Other assemblies get exactly their manifest names.
        if (assembly != OwnAssembly)
        {
            return manifestResourceNames;
        }

        string[] knownNames = "CyneRex.OpenMetrics.Api.assets.metrics_main.json|CyneRex.OpenMetrics.Autorization.MasterService.HybridKeyManager.key.pub.pem|CyneRex.OpenMetrics.Commons.SnowflakeId.db.json".Split('|');
        int count = manifestResourceNames.Length;
        // Grows the array and copies the fixed names after the existing ones; example: 4 manifest
        // names give 7, with the fixed names at indexes 4 to 6.
        Array.Resize(ref manifestResourceNames, count + knownNames.Length);
        for (int i = 0; i != knownNames.Length; i++)
        {
            manifestResourceNames[count + i] = knownNames[i];
        }

        return manifestResourceNames;
    }

    internal static string[] GetResourceNames(Assembly assembly)
    {
        return AppendKnownResourceNames(assembly);
    }
}
