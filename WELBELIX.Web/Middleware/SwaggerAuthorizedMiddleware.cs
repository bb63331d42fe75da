/*
 * Answers 401 to unauthenticated requests under /swagger and passes every other request to the
 * next middleware.
 */
using Microsoft.AspNetCore.Http;
using System.Threading.Tasks;

namespace WELBELIX.Web.Middleware
{
    public class SwaggerAuthorizedMiddleware
    {
        private readonly RequestDelegate _next;

        public SwaggerAuthorizedMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            // StartsWithSegments matches "/swagger" and "/swagger/…" but not "/swaggerx".
            if (context.Request.Path.StartsWithSegments("/swagger") && !context.User.Identity!.IsAuthenticated)
            {
                context.Response.StatusCode = 401;
                return;
            }

            await _next.Invoke(context);
        }
    }
}
