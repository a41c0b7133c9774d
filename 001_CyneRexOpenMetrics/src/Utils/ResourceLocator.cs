/*
 * Opens the first manifest resource whose name starts with the assembly's simple name plus a dot,
 * and returns null when none matches.
 */
using System.IO;
using System.Linq;
using System.Reflection;

internal static class ResourceLocator
{
    public static Stream FindResourceStream(Assembly assembly)
    {
        var resourceNames = ResourceNames.GetResourceNames(assembly);
        var directoryName = assembly.GetName().Name + ".";

        var name = resourceNames.FirstOrDefault(x => x.StartsWith(directoryName));
        return name != null ? assembly.GetManifestResourceStream(name) : null;
    }
}
