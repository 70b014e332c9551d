/*
 * Reads an API version from the request path (such as /api/v2/) or, failing that, from the Accept
 * header, and stores it in the OWIN context for GetApiVersion to read. A path version is also
 * removed from the path, so later handlers see unversioned routes. The middleware puts the
 * original path back once the rest of the pipeline has returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using QuaveRen.Server.RestApi.Extensions;
using Microsoft.Owin;
using Owin;
using Owin.Routing;

namespace QuaveRen.Server.RestApi.Handlers;

/// <summary>
/// A helper to handle URL version from REST service.
/// </summary>
internal static class RouteMiddleware {
    /// <summary>
    /// The optional minus sign lets a negative number match, so GetVersionFromMatch can reject it
    /// instead of the pattern silently skipping it.
    /// </summary>
    private static readonly Regex PathVersionPattern = new Regex(@"/api/v(?<version>\-?\d+)/");
    private static readonly Regex HeaderVersionPattern = new Regex(@"api.v(?<version>\-?\d+)");

    private const string KeyVersion = "app.api.version";
    private const int ApiVersion = 2;

    private static readonly IEnumerable<string> SystemTables = new List<string> {
        "/api/RoleRootTag",
        "/api/DocumentTags"
    };

    /// <summary>
    /// Set version of the web api from the URL.
    /// </summary>
    public static IAppBuilder UseRouteMiddleware(this IAppBuilder app) {
        if (app == null)
            throw new ArgumentNullException(nameof(app));

        app.Use(async (ctx, next) => {
            // The original path is kept here because MoveVersionToContext may rewrite it.
            var path = ctx.Request.Path;
            MoveVersionToContext(ctx);
            try {
                // Runs against the rewritten path, so /api/v2/DocumentTags is also answered with
                // 404.
                if (SystemTables.Any(x => ctx.Request.Path.Value.StartsWith(x, StringComparison.OrdinalIgnoreCase)))
                {
                    ctx.Response.StatusCode = 404;
                    await ctx.WriteJson(new { Message = "Route not found." }, null);
                    return;
                }

                await next();
            }
            finally {
                ctx.Request.Path = path;
            }
        });

        return app;
    }

    /// <summary>
    /// Get version of web api route.
    /// </summary>
    internal static int GetApiVersion(this IOwinContext ctx) {
        // Falls back to ApiVersion when the middleware did not store a version.
        return ctx.Get<int?>(KeyVersion) ?? ApiVersion;
    }

    private static void MoveVersionToContext(IOwinContext ctx) {
        if (!ctx.Request.Path.HasValue && ctx.Request.Accept.IsNullOrEmpty())
            return;

        var version = GetVersionFromPath(ctx.Request.Path, out var newPath);
        if (version.HasValue)
            ctx.Request.Path = new PathString(newPath);
        else
            version = GetVersionFromAcceptHeader(ctx.Request.Accept);

        ctx.Set(KeyVersion, version ?? ApiVersion);
    }

    private static int? GetVersionFromPath(PathString path, out string newPath) {
        newPath = null;

        if (!path.HasValue)
            return null;

        var match = PathVersionPattern.Match(path.Value);
        if (!match.Success)
            return null;

        var version = GetVersionFromMatch(match);

        var versionGroup = match.Groups["version"];
        // For "/api/v2/users" the group "2" sits at index 6, so Remove(5, 3) drops "v2/" and
        // leaves "/api/users".
        newPath = path.Value.Remove(versionGroup.Index - 1, versionGroup.Length + 2);

        return version;
    }

    private static int? GetVersionFromAcceptHeader(string acceptHeader) {
        if (acceptHeader.IsNullOrEmpty())
            return null;

        var match = HeaderVersionPattern.Match(acceptHeader);
        if (!match.Success)
            return null;

        return GetVersionFromMatch(match);
    }

    private static int GetVersionFromMatch(Match match) {
        var version = int.Parse(match.Groups["version"].Value);

        // Only versions 1 through ApiVersion (2) are accepted; anything else throws.
        if (version is < 1 or > ApiVersion)
            throw new InvalidVersionNumberException("Invalid api version " + version);

        return version;
    }
}
