/// <summary>
/// Bundle identifier, version string and numeric version code as static constants.
/// </summary>
public class CurrentBundleVersion
{
    public static readonly string bundleIdentifier = "com.handelabra.Bot9";
    public static readonly string version = "1.0.1";
    public static readonly int versionCode = 61;
}
