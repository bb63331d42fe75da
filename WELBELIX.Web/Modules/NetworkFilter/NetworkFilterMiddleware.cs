/*
 * Middleware that checks each HTTP request's scheme, host and path with the network filter
 * service. A rejected request is redirected to /access-denied and the rest of the pipeline is not
 * called.
 */
using Microsoft.AspNetCore.Http;

namespace WELBELIX.Web.Modules.NetworkFilter
{
    public class NetworkFilterMiddleware
    {
        private readonly RequestDelegate _next;

        public NetworkFilterMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            var networkFilterService = context.RequestServices.GetRequiredService<INetworkFilterService>();

            // The query string is left out, so only scheme, host and path reach the check.
            var fullPath = $"{context.Request.Scheme}://{context.Request.Host}{context.Request.Path}";

            if (!networkFilterService.IsLocationAllowed(fullPath))
            {
                context.Response.Redirect("/access-denied");
                return;
            }

            await _next.Invoke(context);
        }
    }
}
