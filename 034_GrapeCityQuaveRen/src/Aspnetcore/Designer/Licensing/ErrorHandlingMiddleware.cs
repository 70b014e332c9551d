/*
 * Wraps the rest of the request pipeline and turns any exception thrown downstream into a JSON
 * error response. Invoke awaits the next delegate and, on failure, HandleExceptionAsync maps the
 * exception type to an HTTP status and an error code name, then writes both with the exception
 * message. Only exceptions from components registered after this middleware are caught, so
 * UseDesigner adds it before the designer endpoints.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using System.Text.Json;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
    /// <summary>
    /// Exception handling middleware.
    /// </summary>
    internal class ErrorHandlingMiddleware
    {
        private readonly RequestDelegate _next;

        /// <summary>
        /// Creates exception handling middleware instance.
        /// </summary>
        /// <param name="next">Next request delegate instance.</param>
        public ErrorHandlingMiddleware(RequestDelegate next)
        {
            _next = next;
        }

        /// <summary>
        /// Handles request.
        /// </summary>
        public async Task Invoke(HttpContext context)
        {
            // Catches every exception type, so any failure from later middleware or handlers ends
            // in the JSON body below.
            try
            {
                await _next(context);
            }
            catch (Exception exc)
            {
                await HandleExceptionAsync(context, exc);
            }
        }

        private static Task HandleExceptionAsync(HttpContext context, Exception exc)
        {
            // Defaults for exception types not matched below: status 500 with UnknownError. The
            // not-found types switch to 404, while the invalid-content types keep 500 and only
            // change the error code.
            var code = 500;
            var errorCode = ErrorCode.UnknownError;
            switch (exc)
            {
                case ReportNotFoundException _:
                    code = 404;
                    errorCode = ErrorCode.ReportNotFound;
                    break;
                case InvalidReportContentException _:
                    errorCode = ErrorCode.InvalidReportContent;
                    break;
                case ThemeNotFoundException _:
                    code = 404;
                    errorCode = ErrorCode.ThemeNotFound;
                    break;
                case InvalidThemeContentException _:
                    errorCode = ErrorCode.InvalidThemeContent;
                    break;
                case ImageNotFoundException _:
                    code = 404;
                    errorCode = ErrorCode.ImageNotFound;
                    break;
                default:
                    break;
            }
            // Example: a ReportNotFoundException gives status 404 with a body like
            // {"message":"...","errorCode":"ReportNotFound"}; the code is sent as the enum name,
            // not its number.
            var result = JsonSerializer.Serialize(new
            {
                message = exc.Message,
                errorCode = errorCode.ToString()
            });
            context.Response.ContentType = "application/json";
            context.Response.StatusCode = code;
            return context.Response.WriteAsync(result);
        }

        /// <summary>
        /// Only the member names reach clients, through ToString, so renaming a member changes the
        /// response text while the numeric values are never sent.
        /// </summary>
        private enum ErrorCode
        {
            UnknownError = 5000,
            ReportNotFound = 5050,
            InvalidReportContent = 5100,
            ThemeNotFound = 6050,
            InvalidThemeContent = 6100,
            ImageNotFound = 7050
        }
    }
}
