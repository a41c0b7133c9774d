// Этот класс перегенерируется конструктором StronglyTypedResourceBuilder

#pragma warning disable 1591

[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCode]
internal sealed class ResourceStrings {
    /// <summary>
    /// Created lazily on the first GetResourceManager call and reused afterwards.
    /// </summary>
    private static global::System.Resources.ResourceManager resourceMan;
    /// <summary>
    /// Null unless SetCulture assigns a value.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal static global::System.Resources.ResourceManager GetResourceManager() {
        if (object.ReferenceEquals(resourceMan, null)) {
            // Looks up resources embedded under this base name in the assembly that contains
            // ResourceStrings.
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CyneRex.OpenMetrics.Resources.Constructors", typeof(ResourceStrings).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    
    internal static global::System.Globalization.CultureInfo GetCulture() {
        return resourceCulture;
    }
    
    /// <summary>
    /// The field is static, so a culture set here is returned to every caller of GetCulture.
    /// </summary>
    internal static void SetCulture(global::System.Globalization.CultureInfo value) {
        resourceCulture = value;
    }
}
