/*
 * Exposes a single user identifier string for metrics.
 */
namespace OpenMetrics.Metrics
{
    public interface IMetricsStaticInfo
    {
        string UserId { get; }
    }
}
