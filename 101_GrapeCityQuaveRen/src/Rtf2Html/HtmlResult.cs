/*
 * Holds converted HTML text plus the binary resources it refers to, and saves both to disk with
 * each resource placed relative to the HTML file's folder.
 */
using System.Collections.Generic;
using System.IO;

namespace Rtf2Html
{
    [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
    internal sealed class HtmlResult
    {
        public string Html
        {
            get;
            set;
        }

        /// <summary>
        /// Keys are paths relative to the HTML file's folder; values are the bytes written there.
        /// </summary>
        public Dictionary<string, byte[]> Content
        {
            get;
            private set;
        }

        public HtmlResult()
        {
            Html = string.Empty;
            Content = new Dictionary<string, byte[]>();
        }

        /// <summary>
        /// Overwrites fileName with Html, then writes each Content entry, creating missing folders
        /// first; key images/a.png beside out/page.html lands at out/images/a.png.
        /// </summary>
        public void WriteToFile(string fileName)
        {
            File.WriteAllText(fileName, Html);
            var fileInfo = new FileInfo(fileName);
            foreach (var pair in Content)
            {
                var fullFileName = Path.GetFullPath(Path.Combine(fileInfo.DirectoryName, pair.Key));
                var directory = Path.GetDirectoryName(fullFileName);
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
                File.WriteAllBytes(fullFileName, pair.Value);
            }
        }
    }
}
