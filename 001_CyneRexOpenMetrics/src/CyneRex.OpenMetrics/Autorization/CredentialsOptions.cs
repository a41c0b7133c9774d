/*
 * Holds optional login and password-hash override values, with SectionName giving the
 * configuration section name; both stay null until assigned.
 */
namespace CyneRex.OpenMetrics.Autorization;

public class CredentialsOptions
{
    public static string SectionName => "Credentials";
    
    private string _loginOverride;
    private string _passwordHashOverride;

    public string LoginOverride
    {
        get => _loginOverride;
        set => _loginOverride = value;
    }

    public string PasswordHashOverride
    {
        get => _passwordHashOverride;
        set => _passwordHashOverride = value;
    }
}
