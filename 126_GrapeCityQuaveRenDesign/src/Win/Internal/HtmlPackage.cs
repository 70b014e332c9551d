/*
 * Holds generated HTML text and its side files, keyed by relative path, and writes both to disk,
 * putting each side file in or under the HTML file's folder and creating any missing subfolders
 * first.
 */
using System.Collections.Generic;
using System.IO;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class HtmlPackage
    {
        public string Html { get; set; }
        
        public Dictionary<string, byte[]> Content { get; }

        public HtmlPackage()
        {
            Html = string.Empty;
            Content = new Dictionary<string, byte[]>();
        }

        public void WriteToFile(string fileName)
        {
            File.WriteAllText(fileName, Html);

            var htmlFileInfo = new FileInfo(fileName);

            foreach (var pair in Content)
            {
                // Each key resolves against the HTML file's folder, so key "img/a.png" with file
                // name "C:\out\page.html" is written to "C:\out\img\a.png".
                string filePath = Path.GetFullPath(Path.Combine(htmlFileInfo.DirectoryName, pair.Key));

                string directory = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                File.WriteAllBytes(filePath, pair.Value);
            }
        }
    }
}
