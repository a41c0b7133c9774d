/*
 * Lets a metrics provider builder subscribe to the hardware or software meter by name;
 * measurements come only from meters added this way.
 */
using OpenTelemetry.Metrics;

namespace OpenMetrics.Meters;

public static class MeterProviderBuilderExtension
{
    public static MeterProviderBuilder AddDiagnosticsHardwareInfoMetrics(this MeterProviderBuilder @this)
    {
        return @this.AddMeter(DiagnosticsHardwareMetrics.Meter.Name);
    }

    public static MeterProviderBuilder AddDiagnosticsSoftwareMetrics(this MeterProviderBuilder @this)
    {
        return @this.AddMeter(DiagnosticsSoftwareMetrics.Meter.Name);
    }
}
