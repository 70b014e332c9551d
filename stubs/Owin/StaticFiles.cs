// Stand-in for Microsoft.Owin.StaticFiles and Microsoft.Owin.FileSystems: UseFileServer serves the
// files of a folder (GET and HEAD), with the folder's default file for a folder's path, and the
// content type from the file's extension.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Owin;
using Microsoft.Owin.FileSystems;
using Microsoft.Owin.StaticFiles;
using Microsoft.Owin.StaticFiles.ContentTypes;

namespace Microsoft.Owin.FileSystems
{
    public interface IFileSystem
    {
        /// <summary>The full path of the file or folder at subpath, or null when it lies outside the root.</summary>
        string GetFullPath(string subpath);
    }

    public class PhysicalFileSystem : IFileSystem
    {
        public PhysicalFileSystem(string root)
        {
            Root = Path.GetFullPath(root);
        }

        public string Root { get; }

        public string GetFullPath(string subpath)
        {
            var full = Path.GetFullPath(Path.Combine(Root, (subpath ?? "").TrimStart('/', '\\')));
            var rootWithSeparator = Root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return full == Root || full.StartsWith(rootWithSeparator, StringComparison.Ordinal) ? full : null;
        }
    }
}

namespace Microsoft.Owin.StaticFiles.ContentTypes
{
    public interface IContentTypeProvider
    {
        bool TryGetContentType(string subpath, out string contentType);
    }

    public class FileExtensionContentTypeProvider : IContentTypeProvider
    {
        public IDictionary<string, string> Mappings { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".html", "text/html" }, { ".htm", "text/html" }, { ".js", "application/javascript" }, { ".css", "text/css" },
            { ".json", "application/json" }, { ".txt", "text/plain" }, { ".xml", "text/xml" }, { ".svg", "image/svg+xml" },
            { ".png", "image/png" }, { ".gif", "image/gif" }, { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".ico", "image/x-icon" },
            { ".woff", "font/woff" }, { ".ttf", "font/ttf" }, { ".map", "application/json" }, { ".properties", "text/plain" }
        };

        public bool TryGetContentType(string subpath, out string contentType)
        {
            return Mappings.TryGetValue(Path.GetExtension(subpath) ?? "", out contentType);
        }
    }
}

namespace Microsoft.Owin.StaticFiles
{
    public class DefaultFilesOptions
    {
        public IList<string> DefaultFileNames { get; set; } = new List<string> { "default.htm", "default.html", "index.htm", "index.html" };
    }

    public class StaticFileOptions
    {
        public IContentTypeProvider ContentTypeProvider { get; set; } = new FileExtensionContentTypeProvider();
    }

    public class FileServerOptions
    {
        public PathString RequestPath { get; set; }
        public IFileSystem FileSystem { get; set; }
        public bool EnableDefaultFiles { get; set; }
        public DefaultFilesOptions DefaultFilesOptions { get; } = new DefaultFilesOptions();
        public StaticFileOptions StaticFileOptions { get; } = new StaticFileOptions();
    }
}

namespace Owin
{
    public static class FileServerExtensions
    {
        public static IAppBuilder UseFileServer(this IAppBuilder app, FileServerOptions options)
        {
            return app.Use(async (ctx, next) =>
            {
                var method = ctx.Request.Method;
                PathString subpath;
                if ((method != "GET" && method != "HEAD") || !ctx.Request.Path.StartsWithSegments(options.RequestPath, out subpath))
                {
                    await next();
                    return;
                }
                var path = options.FileSystem.GetFullPath(subpath.Value);
                if (path != null && Directory.Exists(path) && options.EnableDefaultFiles)
                    path = options.DefaultFilesOptions.DefaultFileNames.Select(name => Path.Combine(path, name)).FirstOrDefault(File.Exists);
                string contentType;
                if (path == null || !File.Exists(path) || !options.StaticFileOptions.ContentTypeProvider.TryGetContentType(path, out contentType))
                {
                    await next();
                    return;
                }
                ctx.Response.StatusCode = 200;
                ctx.Response.ContentType = contentType;
                if (method == "GET")
                    await ctx.Response.WriteAsync(File.ReadAllBytes(path));
            });
        }
    }
}
