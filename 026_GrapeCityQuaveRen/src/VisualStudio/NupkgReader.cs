/*
 * Opens a .nupkg as a zip archive and returns the text of its .nuspec entry, or an empty string if
 * there is none.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace GrapeCity.QuaveRen.VisualStudio
{
  //Reads the nuspec file of the nuget package
  internal static class NupkgReader
  {
    public static string GetNuspecContent(string nupkgFile)
    {
      string nuspecContent = "";
      using (ZipArchive archive = ZipFile.OpenRead(nupkgFile))
      {
        foreach (ZipArchiveEntry entry in archive.Entries)
        {
          // Every matching entry is read, so if several names end in .nuspec, the last one wins.
          if (entry.FullName.EndsWith(".nuspec", StringComparison.OrdinalIgnoreCase))
          {
            using (StreamReader reader = new StreamReader(entry.Open()))
            {
              nuspecContent = reader.ReadToEnd();
            }
          }
        }
      }
      return nuspecContent;
    }
  }
}
