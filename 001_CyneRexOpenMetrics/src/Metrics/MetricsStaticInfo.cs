/*
 * Supplies a user ID read once, at construction, from registry auth info; it stays null if the
 * lookup fails.
 */
namespace OpenMetrics.Metrics;

public class MetricsStaticInfo : IMetricsStaticInfo
{
    private readonly string _userId;

    public MetricsStaticInfo()
    {
        if (Global.UserAuthInfo.GetAuthInfoFromRegistry(StringTable.GetString(489549632), out var login, out _))
        {
            _userId = login;
        }
    }

    public string UserId => _userId;
}
