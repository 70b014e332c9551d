namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Splits a link path, such as C:\dir\[Book1.xlsx]Sheet1 or https://host/dir/Book1.xlsx, into
    /// its folder and its file name. Both '/' and '\' separate folders, as links may come from
    /// either kind of system.
    /// </summary>
    internal static class FileSystemPaths
    {
        private static int LastSeparator(string path)
        {
            return path == null ? -1 : path.LastIndexOfAny(new[] { '/', '\\' });
        }

        /// <summary>The folder part, with its closing separator; empty when there is none.</summary>
        public static string GetPathFromPathFileName(string path)
        {
            int index = LastSeparator(path);
            return index < 0 ? string.Empty : path.Substring(0, index + 1);
        }

        /// <summary>The directory separator of this system.</summary>
        public static char PathSeparator => System.IO.Path.DirectorySeparatorChar;

        /// <summary>The name after the directory, with a separator between them unless the directory ends in one.</summary>
        public static string Combine(string directory, string name)
        {
            if (string.IsNullOrEmpty(directory))
                return name;
            char last = directory[directory.Length - 1];
            return last == '/' || last == '\\' ? directory + name : directory + PathSeparator + name;
        }

        /// <summary>The root of the path ("C:\", "/", or empty for a relative path).</summary>
        public static string GetPathRoot(string path) => string.IsNullOrEmpty(path) ? path : System.IO.Path.GetPathRoot(path);

        public static string GetDirectoryName(string path) => string.IsNullOrEmpty(path) ? path : System.IO.Path.GetDirectoryName(path);

        /// <summary>The text after the last separator; the whole text when there is none.</summary>
        public static string GetFileName(string path)
        {
            int index = LastSeparator(path);
            return index < 0 ? path : path.Substring(index + 1);
        }
    }
}
