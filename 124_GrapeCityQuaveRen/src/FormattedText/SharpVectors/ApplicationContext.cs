/*
 * Gives the process's current working directory, both as a DirectoryInfo and as a file URI.
 */
using GrapeCity.QuaveRen;
using System;
using System.IO;

namespace GrapeCity.QuaveRen.FormattedText.SharpVectors
{
    internal class ApplicationContext
    {
        public static DirectoryInfo DocumentDirectory
        {
            get
            {
                return new DirectoryInfo(Directory.GetCurrentDirectory());
            }
        }
        public static Uri DocumentDirectoryUri
        {
            get
            {
                // The trailing slash makes relative URIs resolve inside the directory, and
                // backslashes become forward slashes for the URI.
                string path = DocumentDirectory.FullName + "/";
                path = "file://" + path.Replace("\\", "/");
                return new Uri(path);
            }
        }
    }
}
