/// <summary>
/// Builds service URLs by adding a path to the local or production base URL, chosen by the static
/// IsLocal flag.
/// </summary>
public static class ServiceUrl
{
    public const string BaseUrlLocal = "http://storyapi-local.example";
    public const string BaseUrlProd = "http://storyapi.example";

    public static string GetBaseUrl()
    {
        return IsLocal ? BaseUrlLocal : BaseUrlProd;
    }

    public static bool IsLocal { get; set; }


    public static string Get(string suffix, params object[] args)
    {
        string result = string.Empty;

        string baseUrl = IsLocal ? ServiceUrl.BaseUrlLocal : ServiceUrl.BaseUrlProd;

        // Only with arguments is the suffix treated as a format string, so Get("/api/x/{0}", 5)
        // gives the base plus "/api/x/5". Without arguments, braces stay literal.
        if (args != null && args.Length > 0)
        {
            result = baseUrl + string.Format(suffix, args);
        }
        else
        {
            result = baseUrl + suffix;
        }

        return result;
    }
}
