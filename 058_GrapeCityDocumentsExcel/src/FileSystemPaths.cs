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

        /// <summary>The text after the last separator; the whole text when there is none.</summary>
        public static string GetFileName(string path)
        {
            int index = LastSeparator(path);
            return index < 0 ? path : path.Substring(index + 1);
        }
    }
}
