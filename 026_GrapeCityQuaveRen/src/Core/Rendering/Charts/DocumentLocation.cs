/*
 * Exposes the process's current working directory as a DirectoryInfo and as a file URI that ends
 * in a slash and uses forward slashes only.
 */
using System;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal class DocumentLocation
    {
        public static DirectoryInfo DocumentDirectory => new DirectoryInfo(Directory.GetCurrentDirectory());
        public static Uri DocumentDirectoryUri
        {
            get
            {
                var uriPath = DocumentDirectory.FullName + @"/";
                uriPath = "file://" + uriPath.Replace(@"\", "/");
                return new Uri(uriPath);
            }
        }
    }
}
