/*
 * Decides whether a location may be visited. A request marked as coming from the local network
 * allows every location; that mark is captured once, when the service is built. Otherwise the
 * location must parse as a URI whose path begins with one of a fixed list of prefixes.
 */
using Microsoft.AspNetCore.Http;

namespace WELBELIX.Web.Modules.NetworkFilter
{
    public class NetworkFilterService : INetworkFilterService
    {
        private readonly bool _isLocalNetwork;

        /// <summary>
        /// Reads the X-Local-Network header from the current HTTP context at construction. With no
        /// context, the flag stays false and every later check falls back to the allowlist.
        /// </summary>
        public NetworkFilterService(IHttpContextAccessor httpContextAccessor)
        {
            var headers = httpContextAccessor.HttpContext?.Request.Headers;
            if (headers is not null)
            {
                _isLocalNetwork = string.Equals(headers["X-Local-Network"], "true", StringComparison.OrdinalIgnoreCase);
            }
        }

        public bool IsLocationAllowed(string location)
        {
            if (_isLocalNetwork)
            {
                return true;
            }

            if (string.IsNullOrWhiteSpace(location))
            {
                return false;
            }

            if (!Uri.TryCreate(location, UriKind.RelativeOrAbsolute, out var uri))
            {
                return false;
            }

            string[] allowlist =
                {
                    "/_blazor",
                    "/_framework",
                    "/favicon.ico",
                    "/WELBELIX.Web.styles.css",
                    "/lib/",
                    "/js/",
                    "/css/",
                    "/svg/",
                    "/login",
                    "/confirm-email-change",
                    "/access-denied",
                    "/lockout",
                    "/reset-password",
                    "/account",
                    "/culture/",
                    "/saml/",
                    "/connect/",
                    "/wsfed",
                    "/get-my-pin",
                    "/session-expired",
                    "/error",
                    "/api/identity/",
                    "/appHub",
                    "/deviceHub",
                    "/mobileHub",
                    "/.well-known"
                };

            // Prefix matching ignores case, so /Login/x matches /login. Entries without a trailing
            // slash, such as /account, also match longer paths like /accounts.
            return allowlist.Any(x => uri.AbsolutePath.StartsWith(x, StringComparison.OrdinalIgnoreCase));
        }
    }
}
