/*
 * Rewrites relationship targets in a Word package in place, turning absolute part paths into paths
 * relative to the folder of the relationship file. Each replacement reads one entry into memory,
 * does a plain text replace, then deletes the entry and recreates it with the new content.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
    internal class TemplatesPatcher
    {
        private const string Rels = "_rels/.rels";
        private const string DocRels = "word/_rels/document.xml.rels";
        private const string HeaderRels = "word/_rels/header.xml.rels";

        public static void Patch(Stream stream)
        {

            // leaveOpen is true, so the caller's stream stays usable after the archive is
            // disposed; the archive writes its changes back when it is disposed.
            using (var zip = new ZipArchive(stream, ZipArchiveMode.Update, true))
            {
                Patch(zip, Rels, "/word", "word");
                // Replacements run in sequence on the rewritten text; for example
                // Target="/word/header1.xml" becomes Target="header1.xml" and
                // Target="/media/image1.png" becomes Target="../media/image1.png".
                Patch(zip, DocRels, "Target=\"/word/", "Target=\"");
                Patch(zip, DocRels, "Target=\"/media", "Target=\"../media");
                Patch(zip, HeaderRels, "Target=\"/media", "Target=\"../media");
            }
        }

        private static void Patch(ZipArchive zip, string fileName, string token, string replaceString)
        {
            // A package without this entry is left unchanged.
            if (zip.GetEntry(fileName) == null)
                return;

            var zipEntry = zip.GetEntry(fileName);
            using (var stream = new MemoryStream())
            {
                UpdateZipEntryForPatch(zipEntry, stream);
                stream.Position = 0;
                var streamToAdd = StringToStream(StreamToString(stream).Replace(token, replaceString));
                AddStreamInZipStream(zip, fileName, streamToAdd);
            }
        }

        private static void UpdateZipEntryForPatch(ZipArchiveEntry entry, Stream changedStream)
        {
            using (var unchangedStream = entry.Open())
            {
                unchangedStream.CopyTo(changedStream);
            }
        }

        private static void AddStreamInZipStream(ZipArchive zip, string newEntry, Stream streamToAdd)
        {
            // The old entry is deleted first because CreateEntry does not replace an existing
            // entry and would add a second one with the same name.
            if (zip.GetEntry(newEntry) != null)
                zip.GetEntry(newEntry).Delete();
            using (var stream = zip.CreateEntry(newEntry).Open())
            {
                streamToAdd.CopyTo(stream);
            }
        }

        public static string StreamToString(Stream stream)
        {
            stream.Position = 0;
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        public static Stream StringToStream(string src)
        {
            byte[] byteArray = Encoding.UTF8.GetBytes(src);
            return new MemoryStream(byteArray);
        }
    }
}
