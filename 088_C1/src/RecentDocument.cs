/*
 * Holds one recent-file entry: its path, a display name (by default the path's file name) and a
 * thumbnail; ToString shows the display name, or the path when the name is null or empty.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class RecentDocument
{
    public string FilePath;
    public string DisplayName;
    public Image Thumbnail;

    public RecentDocument(string filePath)
    {
        FilePath = filePath;
        DisplayName = System.IO.Path.GetFileName(filePath);
    }

    public RecentDocument(string filePath, string fileName)
    {
        FilePath = filePath;
        DisplayName = fileName;
    }

    public override string ToString()
    {
        if (!String.IsNullOrEmpty(DisplayName))
        {
            return DisplayName;
        }
        else
        {
            return FilePath;
        }
    }
}
