/// <summary>
/// Holds the two service bases that DataFetcher.Post chooses between and the token it sends as a
/// header.
/// </summary>
public static class Constants
{
    public const string APILink = "https://api.jerseydesigner.example/JerseyService.svc/";
    public const string DEVLink = "http://localhost:5080/";
    public const string HeaderToken = "9f2c41d7-jersey-designer";
}
