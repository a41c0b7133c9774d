/*
 * Declares the hardware meter and its single long counter, created once when the class is first
 * used.
 */
using System.Diagnostics.Metrics;

namespace OpenMetrics.Meters;

public static class DiagnosticsHardwareMetrics
{
    public const string ServiceName = "Hardware";
    public static readonly Meter Meter = new Meter("CyneRex.Hardware");
    public static readonly Counter<long> HardwareInfo = Meter.CreateCounter<long>("HardwareInfo");
}
