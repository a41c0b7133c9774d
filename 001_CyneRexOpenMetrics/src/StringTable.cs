using System.Globalization;

// Строки библиотеки по их номеру; сами строки лежат в ресурсе Resources/Constructors.resx
internal static class StringTable
{
    public static string GetString(int id)
    {
        return ResourceStrings.GetResourceManager().GetString(id.ToString(CultureInfo.InvariantCulture), ResourceStrings.GetCulture());
    }
}
