/*
 * Turns a prefixed source path into a readable stream. ResolverBase removes the prefix to get
 * CleanPath, and each subclass interprets what remains. FileResolver reads it as a file under a
 * root folder. LinkResolver fetches it with a web request. ResourceResolver looks it up as an
 * embedded manifest resource, first in a given assembly and then in that assembly's direct
 * references.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Hosting;
using GrapeCity.QuaveRen.Web.Tools;
using Uri = System.Uri;

namespace GrapeCity.QuaveRen.Web.Internal
{
    internal class FileResolver : ResolverBase
    {
        private readonly string _rootPath;

        /// <summary>
        /// The encoded "%2F" is turned back into "/" before combining, so "reports%2Fa.rdlx"
        /// becomes root plus "reports/a.rdlx"; if CleanPath is itself rooted, Path.Combine returns
        /// it unchanged.
        /// </summary>
        public string FullPath => Path.Combine(this._rootPath, this.CleanPath.Replace("%2F", "/"));

        public override string FileName => Path.GetFileName(this.FullPath);

        public override string FolderName => Path.GetDirectoryName(this.FullPath);

        public FileResolver(string fileName, string rootFolder)
            : base(UriPrefixes.File, fileName)
        {
            this._rootPath = rootFolder;
            // An empty root means the web application root; MapPath returning null leaves "" and
            // paths resolve against the process working directory.
            if (string.IsNullOrEmpty(this._rootPath))
            {
                this._rootPath = HostingEnvironment.MapPath("~") ?? "";
            }
            else
            {
                // A relative root folder is placed under the application root, while an absolute
                // one is kept as given.
                this._rootPath = Path.IsPathRooted(this._rootPath)
                    ? this._rootPath
                    : Path.Combine(HostingEnvironment.MapPath("~") ?? "", this._rootPath);
            }
        }

        public override Stream GetStream()
        {
            return File.Open(this.FullPath, FileMode.Open, FileAccess.Read, FileShare.Read);
        }

        public bool IsFileExist()
        {
            return File.Exists(this.FullPath);
        }
    }

    internal class LinkResolver : ResolverBase
    {
        public override string FileName => Path.GetFileName(this.CleanPath);

        /// <summary>
        /// Strips the trailing file name from CleanPath, e.g. "reports/a.json" gives "reports/".
        /// </summary>
        public override string FolderName => this.CleanPath.Remove(this.CleanPath.Length - this.FileName.Length);

        public LinkResolver(string link) : base(UriPrefixes.Link, link)
        {
        }

        public override Stream GetStream()
        {
            // Anything that is not a well-formed relative or absolute URI is rejected with a
            // WebViewerException before any request is made.
            if (!Uri.IsWellFormedUriString(this.CleanPath, UriKind.RelativeOrAbsolute))
            {
                throw new WebViewerException(string.Format(Resources.Errors_ReportTypeIsUnknown, this.CleanPath));
            }
            var request = System.Net.WebRequest.Create(this.CleanPath);
            return request.GetResponse().GetResponseStream();
        }
    }

    internal class ResourceResolver : ResolverBase
    {
        public Assembly AssemblyWithResource => this._assemblyWithResource;
        public override string FileName => this._fileName;
        public override string FolderName => this._folderName;

        private readonly Assembly _assemblyWithResource;
        private readonly string _fileName;
        private readonly string _folderName;

        public ResourceResolver(string resourceName, Assembly assembly) : base(UriPrefixes.Resource, resourceName)
        {
            // FolderName becomes the assembly's simple name, and FileName is the rest after that
            // name and one separator, e.g. "Lib.Reports.a.rdlx" in assembly "Lib" gives
            // "Reports.a.rdlx"; with no assembly found both stay null.
            this._assemblyWithResource = GetAssemblyWithResource(assembly);
            if (this.AssemblyWithResource != null)
            {
                this._folderName = this.AssemblyWithResource.GetName().Name;
                this._fileName = this.CleanPath.Substring(this.FolderName.Length + 1);
            }
        }

        private Assembly GetAssemblyWithResource(Assembly assembly)
        {
            if (!ContainsResource(assembly))
            {
                // Only direct references are searched, each loaded by name; if none holds the
                // resource the result is null.
                return assembly.GetReferencedAssemblies()
                    .Select(Assembly.Load)
                    .FirstOrDefault(ContainsResource);
            }
            return assembly;
        }

        public override Stream GetStream()
        {
            // Returns null when no assembly holding the resource was found.
            return this.AssemblyWithResource?.GetManifestResourceStream(this.CleanPath);
        }

        private bool ContainsResource(Assembly targetAssembly)
        {
            return targetAssembly.GetManifestResourceNames().FirstOrDefault(IsMatchingResourceName) != null;
        }

        private bool IsMatchingResourceName(string n)
        {
            // Resource names must match the whole CleanPath, ignoring case.
            return n.Equals(this.CleanPath, StringComparison.InvariantCultureIgnoreCase);
        }
    }

    internal abstract class ResolverBase
    {
        private readonly string _prefix;
        private readonly string _path;

        public string CleanPath
        {
            // The prefix check is case-sensitive; after removal, spaces and slashes are trimmed
            // from both ends, so "file:/reports/a.rdlx" gives "reports/a.rdlx", and a path without
            // the prefix is returned untouched.
            get { return this._path.StartsWith(this._prefix) ? this._path.Substring(this._prefix.Length).Trim(new[] { ' ', '/', '\\' }) : this._path; } 
        }

        public abstract string FileName { get; }

        public abstract string FolderName { get; }

        public abstract Stream GetStream();

        protected ResolverBase(string prefix, string path)
        {
            this._prefix = prefix;
            this._path = path;
        }
    }
}
