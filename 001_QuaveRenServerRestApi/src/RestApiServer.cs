/*
 * Hosts the application web server over a shared service provider and keeps the handles it must
 * release. Start builds the server on the configured port, with per-token user resolution and an
 * error handler. During setup, Configure creates a model draft storage and layers it over the
 * provider. It then maps SignalR and the API handlers. When a site directory exists, it adds the
 * designer bundle listing and a static file server. Restart and Dispose release every handle
 * gathered in _disposables.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using QuaveRen.Server.RestApi.Servicing;
using QuaveRen.Server.Implementation;
using QuaveRen.Server.Security;
using QuaveRen.Server.Servicing;
using QuaveRen.Server.RestApi.Handlers;
using AppBuilder = Owin.IAppBuilder;
using IServiceProvider = QuaveRen.Server.Servicing.IServiceProvider;
using TeslaDb.Common;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin.StaticFiles;
using Microsoft.Owin.StaticFiles.ContentTypes;
using QuaveRen.Server.RestApi.SiteHandlers;
using Owin;
using Owin.Routing;

namespace QuaveRen.Server.RestApi
{
    public sealed class RestApiServer : IDisposable
    {
        /// <summary>
        /// Interval in minutes, passed to ModelDraftStorage as a TimeSpan, alongside the 60-minute
        /// hash clear interval below.
        /// </summary>
        private const int ModelEditorAutoSaveInterval = 3;
        private const int ModelEditorHashClearInterval = 60;

        private readonly IServiceProvider _serviceProvider;
        /// <summary>
        /// Holds the running server handle from Start and each model draft storage created in
        /// Configure. Both are released together on Restart or Dispose.
        /// </summary>
        private readonly List<IDisposable> _disposables = new List<IDisposable>();
        private bool _isDisposed;

        public RestApiServer(IServiceProvider serviceProvider, Config config = null)
        {
            _serviceProvider = serviceProvider;
            _disposables.Add(Start(config));
        }

        private IDocumentEngine Store
        {
            get
            {
                EnsureNotDisposed();
                return _serviceProvider.Get<IDocumentEngine>();
            }
        }

        /// <summary>
        /// Restart app web server with new configuration
        /// </summary>
        public void Restart(Config config)
        {
            // Disposing first stops the current server and its draft storage, then a fresh server
            // is started with the new configuration.
            foreach (var disposable in _disposables)
                disposable.Dispose();
            _disposables.Clear();
            _disposables.Add(Start(config));
        }

        private IDisposable Start(Config config)
        {
            // A null config falls back to defaults, and a port of 0 falls back to
            // ServerBuilder.DefaultPort.
            if (config == null)
                config = new Config();
            return ServerBuilder.New()
                .WithPort(config.Port == 0 ? ServerBuilder.DefaultPort : config.Port)
                .WithDocumentStore(Store)
                .WithAppExtensions(app => Configure(app, config))
                .WithAuthProvider((db, token) => UserIdentificationImpl.ResolveUser(token, db, _serviceProvider))
                .WithErrorHandler(ErrorHandler.Handle)
                .Start();
        }

        private AppBuilder Configure(AppBuilder app, Config config)
        {
            // A new draft storage is created each time the app is configured. It is registered for
            // disposal so Restart does not leave the old one running.
            var modelDraftStorage = new ModelDraftStorage(Store,
                TimeSpan.FromMinutes(ModelEditorAutoSaveInterval),
                TimeSpan.FromMinutes(ModelEditorHashClearInterval));
            _disposables.Add(modelDraftStorage);

            // The container layers the draft storage and config over the shared provider for the
            // API handlers.
            var services = new ServiceContainer(_serviceProvider);
            services.Insert<IModelDraftStorage>(() => modelDraftStorage);
            services.Insert(config);

            // This registration goes into SignalR's global resolver, so it applies process-wide
            // rather than to this server instance alone.
            GlobalHost.DependencyResolver.Register(typeof(MonitorHub),
                () => new MonitorHub(_serviceProvider.Get<ISelsaLorFacility>()));
            app.MapSignalR("/signalr", new Microsoft.AspNet.SignalR.HubConfiguration
            {
                EnableDetailedErrors = true,
                EnableJavaScriptProxies = true
            });


            app = ApiBuilder.RegisterAppExtensions(app, services);
            // Middleware runs in registration order. A request reaches the designer bundle and
            // static files only if every earlier handler passes it on.
            app = app.UseApi<I18nHandler>()
                .UseApi<ResourceHttpHandler>()
                .UseApi<CustomUiHttpHandler>()
                .UseAdminSitePathRewrite();
            if (config.SiteDirectory != null && config.SiteDirectory.Exists)
            {
                var contentTypeProvider = new FileExtensionContentTypeProvider();
                // Existing keys are removed before Add, because Add on the mappings dictionary
                // throws on a duplicate key.
                var mappings = contentTypeProvider.Mappings;
                mappings.Remove(".properties");
                mappings.Remove(".woff");
                mappings.Add(".less", "text/css");
                mappings.Add(".properties", "text/plain");
                mappings.Add(".woff", "application/x-font-woff");
                mappings.Add(".woff2", "application/x-font-woff");
                var fileServerOptions = new FileServerOptions
                {
                    EnableDefaultFiles = true,
                    FileSystem = new Microsoft.Owin.FileSystems.PhysicalFileSystem(config.SiteDirectory.FullName),
                    RequestPath = new Microsoft.Owin.PathString("")
                };
                // When both default files exist, index.debug.html is preferred over index.html.
                fileServerOptions.DefaultFilesOptions.DefaultFileNames = new[] { "index.debug.html", "index.html" };
                fileServerOptions.StaticFileOptions.ContentTypeProvider = contentTypeProvider;
                app = ConfigureDesignerBundle(app, config.SiteDirectory);
                return app.UseFileServer(fileServerOptions);
            }
            return app;
        }

        /// <summary>
        /// Serves the list of designer bundles.
        /// </summary>
        internal AppBuilder ConfigureDesignerBundle(AppBuilder builder, DirectoryInfo siteDirectory)
        {
            return builder.Use(async (context, next) =>
            {
                // For the path /designer/bundle, the handler returns a JSON map of the designer
                // subfolders that contain bundle.js. A folder named 2.1 gives {"v2.1": "2.1"}. Any
                // other path goes to the next middleware. If the designer folder is missing,
                // GetDirectories throws DirectoryNotFoundException.
                var designerDirectory = new DirectoryInfo(Path.Combine(siteDirectory.FullName, "designer"));
                if (context.Request.Path.Value == "/designer/bundle")
                {
                    var data = designerDirectory.GetDirectories()
                        .Where(info => info.GetFiles("bundle.js").Length > 0)
                        .Select(info => new { path = info.Name, name = "v" + info.Name })
                        .ToDictionary(arg => arg.name, arg => arg.path);
                    context.Response.ContentType = "text/javascript";
                    context.Response.Write(data.ConvertToJson());
                    return;
                }
                await next();
            });
        }

        private void EnsureNotDisposed()
        {
            if (_isDisposed)
                throw new ObjectDisposedException("Storages._instance");
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer only marks the instance disposed. Managed handles are released only by an
        /// explicit Dispose.
        /// </summary>
        ~RestApiServer()
        {
            Dispose(false);
        }

        private void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            if (disposing)
            {
                foreach (var disposable in _disposables)
                {
                    disposable.Dispose();
                }
                _disposables.Clear();
            }

            // Once this flag is set, Store throws ObjectDisposedException.
            _isDisposed = true;
        }

        /// <summary>
        /// A null SiteDirectory, or one that does not exist, turns off static file serving and the
        /// designer bundle listing.
        /// </summary>
        public sealed class Config
        {
            public DirectoryInfo SiteDirectory;
            public int Port = ServerBuilder.DefaultPort;
        }
    }
}
