namespace TeslaDb.Server
{
    using Microsoft.Owin;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Owin;
    using System;
    using System.IO;
    using System.Text;
    using System.Threading.Tasks;
    using TeslaDb.Common;

    /// <summary>
    /// Hands the document store and the requesting user to the REST handlers through the OWIN
    /// environment, and reads and writes their JSON.
    /// </summary>
    public static class OwinContextAppExtensions
    {
        private const string StoreKey = "tesladb.Store";
        private const string AuthenticateKey = "tesladb.Authenticate";
        private const string TokenKey = "tesladb.ResolveToken";
        private const string UserKey = "tesladb.User";

        /// <summary>
        /// Every later handler works on store; authenticate turns the request's token into its user.
        /// </summary>
        public static IAppBuilder UseDocumentStore(this IAppBuilder app, IDocumentEngine store, Func<IDocumentEngine, string, IUser> authenticate)
        {
            return app.Use((ctx, next) =>
            {
                ctx.Set(StoreKey, store);
                ctx.Set(AuthenticateKey, authenticate);
                return next();
            });
        }

        public static IAppBuilder UseTokenResolve(this IAppBuilder app, Func<IOwinContext, string> resolveToken)
        {
            return app.Use((ctx, next) =>
            {
                ctx.Set(TokenKey, resolveToken);
                return next();
            });
        }

        public static IDocumentEngine GetDocumentStore(this IOwinContext ctx)
        {
            var store = ctx.Get<IDocumentEngine>(StoreKey);
            if (store == null)
                throw new InvalidOperationException("No document store: UseDocumentStore must come first.");
            return store;
        }

        /// <summary>
        /// The request's token as UseTokenResolve finds it; null without a resolver.
        /// </summary>
        public static string GetAuthToken(this IOwinContext ctx)
        {
            var resolveToken = ctx.Get<Func<IOwinContext, string>>(TokenKey);
            return resolveToken == null ? null : resolveToken(ctx);
        }

        /// <summary>
        /// Anonymous when no authentication is set up.
        /// </summary>
        public static IUser GetCurrentUser(this IOwinContext ctx)
        {
            var user = ctx.Get<IUser>(UserKey);
            if (user != null)
                return user;
            var authenticate = ctx.Get<Func<IDocumentEngine, string, IUser>>(AuthenticateKey);
            user = authenticate == null ? Users.Anonymous : authenticate(ctx.GetDocumentStore(), ctx.GetAuthToken());
            ctx.Set(UserKey, user);
            return user;
        }

        /// <summary>
        /// Runs action in a session of the current user and applies its changes.
        /// </summary>
        public static T OpenDocumentSession<T>(this IOwinContext ctx, Func<IDocumentSession, T> action)
        {
            using (var session = ctx.GetDocumentStore().OpenSession(ctx.GetCurrentUser()))
            {
                var result = action(session);
                session.ApplyChanges();
                return result;
            }
        }

        public static void OpenDocumentSession(this IOwinContext ctx, Action<IDocumentSession> action)
        {
            ctx.OpenDocumentSession<object>(session =>
            {
                action(session);
                return null;
            });
        }

        public static Task WriteJson(this IOwinContext ctx, object value)
        {
            ctx.Response.ContentType = "application/json";
            return ctx.Response.WriteAsync(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
        }

        /// <summary>
        /// The request body as JSON; null when the body is empty.
        /// </summary>
        public static JToken ReadJToken(this IOwinContext ctx)
        {
            using (var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
            {
                var text = reader.ReadToEnd();
                return string.IsNullOrWhiteSpace(text) ? null : JToken.Parse(text);
            }
        }

        /// <summary>
        /// An empty body reads as an empty object.
        /// </summary>
        public static JObject ReadJObject(this IOwinContext ctx)
        {
            return (JObject)ctx.ReadJToken() ?? new JObject();
        }

        public static JArray ReadJArray(this IOwinContext ctx)
        {
            return (JArray)ctx.ReadJToken();
        }

        /// <summary>
        /// The query value converted to T, or defaultValue when absent.
        /// </summary>
        /// <summary>
        /// The query value of key, or defaultValue when the query has none.
        /// </summary>
        public static string Get(this IReadableStringCollection query, string key, string defaultValue)
        {
            return query.Get(key) ?? defaultValue;
        }

        public static T Get<T>(this IReadableStringCollection query, string key, T defaultValue)
        {
            var value = query.Get(key);
            return value == null ? defaultValue : value.ToType<T>();
        }
    }
}
