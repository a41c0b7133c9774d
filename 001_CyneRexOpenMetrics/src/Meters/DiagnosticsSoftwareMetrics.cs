/*
 * Declares the software meter and seven long counters covering actions, tools, browser tools and
 * settings pages. All counters share one meter, so adding that meter's name to a metrics provider
 * exports every counter here.
 */
using System.Diagnostics.Metrics;

namespace OpenMetrics.Meters;

public static class DiagnosticsSoftwareMetrics
{
    public const string ServiceName = "Software";
    /// <summary>
    /// MeterProviderBuilderExtension registers this name, so renaming it changes what is collected.
    /// </summary>
    public static readonly Meter Meter = new Meter("CyneRex.Software");

    public static readonly Counter<long> SelectAction = Meter.CreateCounter<long>("SelectAction");
    public static readonly Counter<long> RecordAction = Meter.CreateCounter<long>("RecordAction");
    public static readonly Counter<long> AddAction = Meter.CreateCounter<long>("AddAction");
    public static readonly Counter<long> Tool = Meter.CreateCounter<long>("Tool");
    public static readonly Counter<long> BrowserTool = Meter.CreateCounter<long>("BrowserTool");
    public static readonly Counter<long> SettingsPage = Meter.CreateCounter<long>("SettingsPage");
    public static readonly Counter<long> ExecuteAction = Meter.CreateCounter<long>("ExecuteAction");
}
