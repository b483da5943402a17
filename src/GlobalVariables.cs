/// <summary>
/// Constant error-message strings for login, not-found, unreachable-host and non-PRO cases.
/// </summary>
public static class GlobalVariables
{
    public const string loginError = "Login failed";
    public const string errorNotFound = "404 Not Found";
    public const string errorNoHost = "destination host";
    public const string notProError = "Not a PRO user";
}
