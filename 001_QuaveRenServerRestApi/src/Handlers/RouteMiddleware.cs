/*
 * OWIN middleware that reads the requested API version either from a "/api/vN/" path segment or
 * from an "api.vN" token in the Accept header. It stores the version in the OWIN environment and
 * removes the segment from the path so that routes match without it. GetApiVersion later reads the
 * value and defaults to 2 when nothing was stored. Requests to the listed system paths get a 404
 * JSON reply. The original path is always restored once the rest of the pipeline returns.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QuaveRen.Server.RestApi.DataContracts;
using QuaveRen.Server.RestApi.Extensions;
using QuaveRen.Server.Diagnostics;
using Microsoft.Owin;
using Owin;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers
{
    internal static class RouteMiddleware
    {
        /// <summary>
        /// The optional minus sign lets negative versions match, so they are rejected by
        /// GetVersionFromMatch with an error instead of being ignored.
        /// </summary>
        private static readonly Regex PathVersionPattern = new Regex(@"/api/v(?<version>\-?\d+)/");
        private static readonly Regex HeaderVersionPattern = new Regex(@"api.v(?<version>\-?\d+)");
        /// <summary>
        /// Prefixes matched case-insensitively against the already rewritten path;
        /// "/api/v2/DocumentTags" is blocked too, and so is any path that merely begins with one of
        /// them.
        /// </summary>
        private static readonly IEnumerable<string> SystemTables = new List<string>() { "/api/RoleRootTag", "/api/DocumentTags" };

        private const string KeyVersion = "app.api.version";
        /// <summary>
        /// Both the default version and the highest version accepted.
        /// </summary>
        private const int ApiVersion = 2;

        /// <summary>
        /// Middleware to handle versioning
        /// </summary>
        public static IAppBuilder UseRouteMiddleware([NotNull] this IAppBuilder app)
        {
            if (app == null) { throw new ArgumentNullException("app"); }

            // The version is extracted before the try block, so an invalid version throws while
            // the path is still unchanged. ErrorHandler.Handle maps that exception to 406
            // InvalidVersionNumber.
            app.Use(async (ctx, next) =>
            {
                PathString originalPath = ctx.Request.Path;
                MoveVersionToContext(ctx);

                try
                {
                    if (SystemTables.Any(x => ctx.Request.Path.Value.StartsWith(x, StringComparison.OrdinalIgnoreCase)))
                    {
                        ctx.Response.StatusCode = 404;
                        await ctx.WriteJson(new { Text = "Route not found." });
                        return;
                    }

                    await next();
                }
                finally
                {
                    // Restoring the path means middleware earlier in the pipeline sees the path as
                    // the client sent it, even when a later step throws.
                    ctx.Request.Path = originalPath;
                }
            });

            return app;
        }

        internal static int GetApiVersion(this IOwinContext ctx)
        {
            return ctx.Get<int?>(KeyVersion) ?? ApiVersion;
        }

        /// <summary>
        /// Moves the version (if any) from the url to the owin environment dictionary
        /// </summary>
        private static void MoveVersionToContext([NotNull] IOwinContext ctx)
        {
            // When there is neither a path nor an Accept header, nothing is stored, and
            // GetApiVersion falls back to ApiVersion.
            if (ctx.Request.Path.HasValue || !ctx.Request.Accept.IsNullOrEmpty())
            {
                string newPath;
                int? version = GetVersionFromPath(ctx.Request.Path, out newPath);

                // A version in the path takes precedence; the Accept header is consulted only when
                // the path has none.
                if (version.HasValue)
                {
                    ctx.Request.Path = new PathString(newPath);
                }
                else
                {
                    version = GetVersionFromAcceptHeader(ctx.Request.Accept);
                }

                ctx.Set(KeyVersion, version ?? ApiVersion);
            }
        }

        /// <summary>
        /// Parses the path for the /api/vX/ token and removes it if found.
        /// </summary>
        [ContractAnnotation("path:null => null")]
        private static int? GetVersionFromPath(PathString path, out string newPath)
        {
            newPath = null;

            if (!path.HasValue)
            {
                return null;
            }

            var match = PathVersionPattern.Match(path.Value);

            if (!match.Success)
            {
                return null;
            }

            var version = GetVersionFromMatch(match);
            var group = match.Groups["version"];
            // The removal spans the "v" before the digits and the "/" after them. For
            // "/api/v2/datasets" the group starts at index 6 with length 1, so Remove(5, 3) drops
            // "v2/" and leaves "/api/datasets".
            newPath = path.Value.Remove(group.Index - 1, group.Length + 2);
            return version;
        }

        [ContractAnnotation("acceptHeader:null => null")]
        private static int? GetVersionFromAcceptHeader(string acceptHeader)
        {
            if (acceptHeader.IsNullOrEmpty())
            {
                return null;
            }

            var match = HeaderVersionPattern.Match(acceptHeader);

            if (!match.Success)
            {
                return null;
            }

            return GetVersionFromMatch(match);
        }

        /// <summary>
        /// Return the request API version from the match
        /// </summary>
        /// <param name="match">The match</param>
        /// <returns>API Version</returns>
        private static int GetVersionFromMatch(Match match)
        {
            var versionStr = match.Groups["version"].Value;
            var version = int.Parse(versionStr);

            // Only 1 through ApiVersion is accepted, so "v0", "v3" and "v-1" all throw. A digit
            // string too long for int makes int.Parse throw OverflowException instead.
            if (version < 1 || version > ApiVersion)
                throw new InvalidVersionNumberException("Invalid api version " + version);

            return version;
        }
    }
}
