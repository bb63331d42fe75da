namespace WELBELIX.Core.Constants;

public static class AppConstants
{
    public static class Server
    {
        /// <summary>The server's public address, set once at start from configuration.</summary>
        public static string Url { get; set; } = string.Empty;
    }
}
