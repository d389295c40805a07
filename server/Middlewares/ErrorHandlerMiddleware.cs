/*
 * Wraps every later middleware and action in one try block, so an exception thrown anywhere after
 * this point in the pipeline ends as a JSON reply here instead of reaching the host.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;

namespace DashboardMelvotor.Middlewares
{
    /// <summary>
    /// Turns an exception that no action caught into a JSON body with its message and status 500.
    /// </summary>
    public class ErrorHandlerMiddleware
    {
        private readonly RequestDelegate _next;

        public ErrorHandlerMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                await _next(context);
            }
            catch (Exception error)
            {
                var response = context.Response;
                response.ContentType = "application/json";
                response.StatusCode = StatusCodes.Status500InternalServerError;
                // An exception whose message is "Not found" gives the body {"message":"Not
                // found"}.
                await response.WriteAsync(JsonConvert.SerializeObject(new { message = error.Message }));
            }
        }
    }
}
