/*
 * Strips the directory and only the last extension from a path, e.g. "docs/a.b.xlsx" gives "a.b".
 */
using GrapeCity.Spreadsheet;
using System.IO;

namespace GrapeCity.Spreadsheet
{
    static class PathUtils
    {
        public static string GetFileNameWithoutExtension(string filename)
		{
			filename = Path.GetFileName(filename);

			int lastDot = filename.LastIndexOf('.');
			if (lastDot != -1)
				return filename.Substring(0, lastDot);
			else
				return filename;
		}
    }
}
