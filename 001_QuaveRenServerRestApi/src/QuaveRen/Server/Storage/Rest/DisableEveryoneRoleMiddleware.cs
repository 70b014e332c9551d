/*
 * OWIN middleware that hides the Everyone role from non-admin users editing report permissions,
 * when the site setting for this is on. PATCH and PUT bodies are rewritten to drop Everyone
 * entries before the next handler reads them. PUT then re-adds the stored Everyone entry so the
 * replace cannot remove it. For GET, the downstream response is buffered and Everyone entries are
 * flagged read-only. Because it wraps next(), it must be registered ahead of the handler serving
 * these routes.
 */
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Owin;
using Owin.Routing;
using System;
using System.IO;
using System.Linq;
using QuaveRen.Server.Configuration;
using TeslaDb.Common;
using TeslaDb.Server;
using QuaveRen.Server.RestApi.Handlers;
using System.Threading.Tasks;
using System.Text.RegularExpressions;

namespace QuaveRen.Server.Storage.Rest
{
    internal static class DisableEveryoneRoleMiddleware
    {
        private const string EveryoneRoleDisabledSettingKey = "IsEveryoneRoleDisabled";
        
        /// <summary>
        /// Group 1 captures the id segment of word characters and commas, e.g.
        /// "api/reports/12,34/permissions/" captures "12,34"; the leading and trailing slashes are
        /// optional.
        /// </summary>
        private static readonly Regex PathRegEx = new Regex(@"^/?api/reports/([\w,]+)/permissions/?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        private static readonly Regex BulkPathRegEx = new Regex(@"^/?api/reports/permissions/?$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static IAppBuilder UseDisableEveryoneRole(this IAppBuilder app)
        {
            if (app == null)
            {
                throw new ArgumentNullException("app");
            }

            app.Use(
            (ctx, next) =>
            {
                // All three checks must pass; otherwise, and for any other method such as POST or
                // DELETE, the request goes to next() unchanged.
                if (IsPermissionsRequest(ctx.Request) 
                    && IsEveryoneRoleDisabled(ctx.GetService<IConfiguration>())
                    && !ctx.GetCurrentUser().IsAdmin())
                {
                    if (IsPatch(ctx.Request))
                    {
                        // PATCH merges, so Everyone entries are simply dropped and the stored one
                        // is left as it is.
                        return ProcessUpdatePermissions(ctx, next,false);
                    }

                    if (IsPut(ctx.Request))
                    {
                        // PUT replaces the whole ACL, so the stored Everyone entry is appended
                        // back after the sent ones are dropped.
                        return ProcessUpdatePermissions(ctx, next,true);
                    }

                    if (IsGet(ctx.Request))
                    {
                        return ProcessGetPermissions(ctx, next);
                    }
                }

                return next();
            });

            return app;
        }
        
        private static Task ProcessUpdatePermissions(IOwinContext ctx, Func<Task> next, bool isReplace)
        {
            // A missing body counts as an empty array, and any element that is not a JSON object
            // is discarded by OfType.
            var permissionsOriginal = ctx.ReadJArray() ?? new JArray();

            var aclEntries = permissionsOriginal.OfType<JObject>()
                .Select(a => AccessControlEntry.FromJson(a))
                .Where(aclEntry => !IsEveryOneRoleEntry(aclEntry)).ToArray();

            if (isReplace)
            {
                var id = PathRegEx.Match(ctx.Request.Path.Value).Groups[1].Value;

                AccessControlEntry everyOneRoleEntry = ctx.OpenDocumentSession(session => session.RetrieveAcl("reports", (DocumentId)id))
                    .FirstOrDefault(entry => String.Equals(entry.Role, "Everyone", StringComparison.OrdinalIgnoreCase));

                // If the stored ACL has no Everyone entry, FirstOrDefault yields an empty entry
                // (no role), which is not appended.
                if (everyOneRoleEntry.Role != null)
                {
                    aclEntries = aclEntries.Concat(new[] {everyOneRoleEntry}).ToArray();
                }
            }
            
            // The downstream handler reads this rewritten body. Example: a PUT of [Everyone,
            // Editors] with a stored Everyone entry becomes [Editors, stored Everyone].
            ctx.Request.Body = new MemoryStream(JsonConvert.SerializeObject(aclEntries).GetBytes());
            return next();
        }

        private static async Task ProcessGetPermissions(IOwinContext ctx, Func<Task> next)
        {
            var body = ctx.Response.Body;
            // The response goes into memory so it can be parsed and changed after the next handler
            // has written it.
            var stream = new MemoryStream();

            ctx.Response.Body = stream;

            await next();

            var responseText = stream.ToArray().GetString();
            // JObject.Parse throws if the downstream body is not a JSON object, for example when
            // it is empty.
            var responseObject = JObject.Parse(responseText);
            
            var permissionsValue = responseObject.GetValue("permissions", StringComparison.OrdinalIgnoreCase);
            if (permissionsValue == null)
            {
                permissionsValue = new JArray();
            }

            // The entries are changed in place inside responseObject, so the flag reaches the
            // client. A fallback empty array is not attached, so nothing is marked.
            var permissions = permissionsValue;
            permissions.OfType<JObject>()
                .Where(aclEntry => IsEveryOneRoleEntry(AccessControlEntry.FromJson(aclEntry)))
                .ForEach(aclEntry => 
                {
                    aclEntry["IsReadOnly"] = true;
                });

            // The original stream must be restored before writing; otherwise the JSON would go
            // into the discarded buffer.
            ctx.Response.Body = body;
            await ctx.WriteJson(responseObject);
        }
        
        private static bool IsPermissionsRequest(IOwinRequest request) 
            => PathRegEx.IsMatch(request.Path.Value) || BulkPathRegEx.IsMatch(request.Path.Value);
        
        private static bool IsPatch(IOwinRequest request) 
            => string.Equals(request.Method, "PATCH", StringComparison.OrdinalIgnoreCase);
        
        private static bool IsPut(IOwinRequest request) 
            => string.Equals(request.Method, "PUT", StringComparison.OrdinalIgnoreCase);

        private static bool IsGet(IOwinRequest request) 
            => string.Equals(request.Method, "GET", StringComparison.OrdinalIgnoreCase);
        
        /// <summary>
        /// Only the exact string "True" enables it, because the comparison is ordinal and
        /// case-sensitive; "true" or "1" do not.
        /// </summary>
        private static bool IsEveryoneRoleDisabled(IConfiguration configuration) 
            => configuration
                .IfNotNull(a=>a.Get(ConfigurationSection.Site))
                .IfNotNull(siteSettings=>siteSettings.Get(EveryoneRoleDisabledSettingKey, "")) 
                .IfNotNull(val => bool.TrueString.Equals(val));

        /// <summary>
        /// Role names match case-insensitively, so "everyone" counts too.
        /// </summary>
        private static bool IsEveryOneRoleEntry(AccessControlEntry aclEntry)
            => string.Equals(aclEntry.Role, "Everyone", StringComparison.OrdinalIgnoreCase);
    }
}
