/*
 * Rewrites parts of an .xlsx zip package in place in three ways. Relationship targets that start
 * with /xl/ become relative paths. A workbook content-type override is added when none exists.
 * Per-sheet xmlns:r declarations in the workbook move to the root element. The settings flags
 * choose which of three singleton patchers run, always in the order relationships, content types,
 * workbook. The zip-based Patch opens the archive in update mode and lets each patcher replace
 * entries. PatchFileInternal instead passes one part's stream through the selected patchers, each
 * taking the previous one's output.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Linq;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal static class OpenXmlTransitionalPatcher
    {
        /// <summary>
        /// A missing file is ignored without error; otherwise the file is opened read-write because
        /// the archive is updated in place.
        /// </summary>
        public static void Patch(string inputFile, OpenXmlTransitionalPatchSettings settings)
        {
            if (!File.Exists(inputFile))
            {
                return;
            }

            using (var inputStream = new FileStream(inputFile, FileMode.Open, FileAccess.ReadWrite))
            {
                Patch(inputStream, settings);
            }
        }

        /// <summary>
        /// Returns without changes unless the stream can be read, written and sought, as update
        /// mode needs all three. The archive is opened with leaveOpen set, so the caller's stream
        /// stays open. Disposing the archive at the end of the using block writes the changes back.
        /// </summary>
        public static void Patch(Stream stream, OpenXmlTransitionalPatchSettings settings)
        {
            if (!stream.CanRead || !stream.CanWrite || !stream.CanSeek)
            {
                return;
            }

            using (var zip = new ZipArchive(stream, ZipArchiveMode.Update, true))
            {
                var patchers = GetPatchers(settings);
                foreach (var patcher in patchers)
                {
                    ((IFilePatcherInternal)patcher).Patch(zip);
                }
            }
        }

        /// <summary>
        /// Works on one part that has already been taken out of the archive, identified by name.
        /// Each patcher returns either the same stream rewound or a new MemoryStream. For .rels
        /// parts the relationships patcher reads its input through a StreamReader, which disposes
        /// it, so callers must use only the returned stream.
        /// </summary>
        internal static Stream PatchFileInternal(string name, Stream inputStream, OpenXmlTransitionalPatchSettings settings)
        {
            if (!inputStream.CanRead || !inputStream.CanWrite || !inputStream.CanSeek)
            {
                return inputStream;
            }

            var patchers = GetPatchers(settings);
            foreach (var patcher in patchers)
            {
                inputStream = ((IFilePatcherInternal)patcher).PatchFileInaternal(name, inputStream);
            }

            return inputStream;
        }

        /// <summary>
        /// Each flag is tested on its own, so any combination works; the yield order sets the order
        /// the patchers run in.
        /// </summary>
        private static IEnumerable<IFilePatcher> GetPatchers(OpenXmlTransitionalPatchSettings settings)
        {
            if ((settings & OpenXmlTransitionalPatchSettings.PatchRelationships) != 0)
            {
                yield return RelationshipsFilePatcher.Instance;
            }

            if ((settings & OpenXmlTransitionalPatchSettings.PatchContentType) != 0)
            {
                yield return ContentTypeFilePatcher.Instance;
            }

            if ((settings & OpenXmlTransitionalPatchSettings.PatchWorkbook) != 0)
            {
                yield return WorkbookFilePatcher.Instance;
            }
        }

        private interface IFilePatcher
        {
            void Patch(ZipArchive zip);
        }

        private interface IFilePatcherInternal : IFilePatcher
        {
            Stream PatchFileInaternal(string name, Stream inputStream);
        }

        /// <summary>
        /// Shared zip handling. PatchFile copies an entry into memory, passes it to PatchFileCore,
        /// and writes any non-null result back under the same name. The base PatchFileCore returns
        /// null, which leaves the entry untouched.
        /// </summary>
        private abstract class CommonFilePatcher : IFilePatcherInternal
        {
            public abstract void Patch(ZipArchive zip);
            public abstract Stream PatchFileInaternal(string name, Stream inputStream);

            protected void PatchFile(ZipArchive zip, string name)
            {
                // A part that is not in the archive is skipped rather than treated as an error.
                if (!zip.Entries.Any(e => e.FullName == name))
                {
                    return;
                }

                var entry = zip.GetEntry(name);
                using (Stream entryStream = new MemoryStream())
                {
                    ExtractEntryToStream(entry, entryStream);
                    // Rewinds after copying so PatchFileCore reads from the start.
                    entryStream.Position = 0;

                    // When nothing changed, the result may be entryStream itself. It is then
                    // disposed here and again by the outer using, and the entry is still rewritten
                    // with the same bytes.
                    using (var resultStream = PatchFileCore(name, entryStream))
                    {
                        if (resultStream != null)
                        {
                            PackageZipFromStream(zip, name, resultStream);
                        }
                    }
                }
            }

            private void ExtractEntryToStream(ZipArchiveEntry zipFile, Stream targetStream)
            {
                using (Stream zipFileStream = zipFile.Open())
                {
                    zipFileStream.CopyTo(targetStream);
                }
            }

            private void PackageZipFromStream(ZipArchive zip, string name, Stream stream)
            {
                // The old entry is deleted first so the archive keeps a single entry with this
                // name; CreateEntry alone would add a duplicate.
                zip.GetEntry(name)?.Delete();
                var newFileEntry = zip.CreateEntry(name);
                using (Stream writer = newFileEntry.Open())
                {
                    stream.CopyTo(writer);
                }
            }

            protected virtual Stream PatchFileCore(string name, Stream inputStream)
            {
                return null;
            }
        }

        /// <summary>
        /// Moves xmlns:r declarations from sheet elements up to the workbook root element.
        /// </summary>
        private class WorkbookFilePatcher : CommonFilePatcher
        {
            private const string WorkbookName = "xl/workbook.xml";
            private const string MainNamespace = @"http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            private const string RelationshipsNamespace = @"http://schemas.openxmlformats.org/officeDocument/2006/relationships";

            private WorkbookFilePatcher()
            {
            }

            public override void Patch(ZipArchive zip)
            {
                PatchFile(zip, WorkbookName);
            }

            /// <summary>
            /// Passes every part to PatchFileCore whatever its name.
            /// </summary>
            public override Stream PatchFileInaternal(string name, Stream inputStream)
            {
                return PatchFileCore(name, inputStream);
            }

            protected override Stream PatchFileCore(string name, Stream inputStream)
            {
                var doc = new XmlDocument();
                try
                {
                    doc.Load(inputStream);
                }
                catch (XmlException)
                {
                    // Content that fails to parse as XML is returned unchanged, rewound so the
                    // next reader starts at the beginning.
                    inputStream.Position = 0;
                    return inputStream;
                }

                bool isModified = false;
                var xmlNamespaceManager = new XmlNamespaceManager(doc.NameTable);
                xmlNamespaceManager.AddNamespace("x", MainNamespace);
                xmlNamespaceManager.AddNamespace("r", RelationshipsNamespace);

                // Selects sheet elements that carry an r:id attribute in the relationships
                // namespace. The match uses the namespace URI, not the prefix written in the file.
                foreach (XmlNode node in doc.DocumentElement.SelectNodes("//x:sheet[@r:id]", xmlNamespaceManager))
                {
                    // xmlns:r is the declaration attribute itself, so only sheets that declare it
                    // locally are changed.
                    var relationshipAttr = node.Attributes["xmlns:r"];
                    if (relationshipAttr != null)
                    {
                        node.Attributes.Remove(relationshipAttr);
                        // Only the first removed declaration is moved to the root, and only if the
                        // root has none; later ones are simply dropped.
                        if (!isModified && doc.DocumentElement.Attributes["xmlns:r"] == null)
                        {
                            doc.DocumentElement.Attributes.Append(relationshipAttr);
                        }

                        isModified = true;
                    }
                }

                // A changed document is written without indentation or newline changes. An
                // unchanged one returns the rewound input, so its bytes are not serialised again.
                if (isModified)
                {
                    var outputStream = new MemoryStream();
                    var writer = XmlWriter.Create(outputStream, new XmlWriterSettings { Indent = false, NewLineHandling = NewLineHandling.None });
                    doc.Save(writer);
                    writer.Flush();
                    outputStream.Position = 0;
                    return outputStream;
                }

                inputStream.Position = 0;
                return inputStream;
            }

            public static readonly IFilePatcher Instance = new WorkbookFilePatcher();
        }

        /// <summary>
        /// Makes sure [Content_Types].xml has an Override that declares /xl/workbook.xml as the
        /// spreadsheet main part.
        /// </summary>
        private class ContentTypeFilePatcher : CommonFilePatcher
        {
            private const string ContentTypesName = @"[Content_Types].xml";
            private const string WorkbookName = @"/xl/workbook.xml";
            private const string WorkbookContentType = @"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
            private const string ContentTypesNamespace = @"http://schemas.openxmlformats.org/package/2006/content-types";

            private ContentTypeFilePatcher()
            {
            }

            public override void Patch(ZipArchive zip)
            {
                PatchFile(zip, ContentTypesName);
            }

            public override Stream PatchFileInaternal(string name, Stream inputStream)
            {
                // Leading slashes are ignored, so "/[Content_Types].xml" and "[Content_Types].xml"
                // both match; a null name passes through untouched.
                if (name == null || name.TrimStart('/') != ContentTypesName)
                {
                    return inputStream;
                }

                return PatchFileCore(name, inputStream);
            }

            protected override Stream PatchFileCore(string name, Stream inputStream)
            {
                var doc = new XmlDocument();
                try
                {
                    doc.Load(inputStream);
                }
                catch (XmlException)
                {
                    inputStream.Position = 0;
                    return inputStream;
                }

                var xmlNamespaceManager = new XmlNamespaceManager(doc.NameTable);
                xmlNamespaceManager.AddNamespace("ns", ContentTypesNamespace);
                // Adds the Override only when none exists for that part name; an existing one is
                // kept even if its content type differs.
                if (doc.DocumentElement.SelectSingleNode(@"ns:Override[@PartName='/xl/workbook.xml']", xmlNamespaceManager) == null)
                {
                    // Created in the content-types namespace so it serialises without an empty
                    // xmlns and matches this XPath on a later run.
                    var element = doc.CreateElement("Override", ContentTypesNamespace);
                    element.SetAttribute("PartName", WorkbookName);
                    element.SetAttribute("ContentType", WorkbookContentType);
                    doc.DocumentElement.AppendChild(element);

                    var outputStream = new MemoryStream();
                    var writer = XmlWriter.Create(outputStream, new XmlWriterSettings { Indent = false,  NewLineHandling = NewLineHandling.None });
                    doc.Save(writer);
                    writer.Flush();
                    outputStream.Position = 0;
                    return outputStream;
                }

                inputStream.Position = 0;
                return inputStream;
            }

            public static readonly IFilePatcher Instance = new ContentTypeFilePatcher();
        }

        /// <summary>
        /// Turns absolute /xl/ targets in .rels parts into paths relative to the folder that holds
        /// the .rels file.
        /// </summary>
        private class RelationshipsFilePatcher : CommonFilePatcher
        {
            private RelationshipsFilePatcher()
            {
            }

            public override void Patch(ZipArchive zip)
            {
                // Copies the names first because PatchFile deletes and re-creates entries, which
                // would change the collection while it is being enumerated.
                var names = zip.Entries.Select(e => e.FullName).ToList();
                foreach (var name in names)
                {
                    if (IsRelationships(name))
                    {
                        PatchFile(zip, name);
                    }
                }
            }

            public override Stream PatchFileInaternal(string name, Stream inputStream)
            {
                if (!IsRelationships(name))
                {
                    return inputStream;
                }

                return PatchFileCore(name, inputStream);
            }

            protected override Stream PatchFileCore(string name, Stream inputStream)
            {
                string content;
                // Disposing the reader also disposes inputStream.
                using (StreamReader reader = new StreamReader(inputStream))
                {
                    content = reader.ReadToEnd();
                }

                // "xl/_rels/workbook.xml.rels" splits into 3 segments, giving level 1 and depth 0,
                // so "/xl/worksheets/sheet1.xml" becomes "worksheets/sheet1.xml".
                // "xl/worksheets/_rels/sheet1.xml.rels" gives level 2 and depth 1, so
                // "/xl/drawings/drawing1.xml" becomes "../drawings/drawing1.xml".
                int level = GetLevel(name);
                content = ReplaceAbsolutePathWithRelative(content, level - XlLevel);
                var outputStream = new MemoryStream();
                // The writer is flushed but not disposed, because disposing it would close
                // outputStream.
                var writer = new StreamWriter(outputStream);
                writer.Write(content);
                writer.Flush();
                outputStream.Position = 0;
                return outputStream;
            }

            private string ReplaceAbsolutePathWithRelative(string content, int relativeDepth)
            {
                return TargetRegex.Replace(content, match => match.Value.Replace(@"/xl/", GetRelativePath(relativeDepth)));
            }

            private bool IsRelationships(string name)
            {
                return RelationshipRegex.IsMatch(name);
            }

            private int GetLevel(string name)
            {
                return name.Split('/').Length - 2;
            }

            private const int XlLevel = 1;

            /// <summary>
            /// A depth of zero or less gives an empty prefix.
            /// </summary>
            private string GetRelativePath(int relativeDepth)
            {
                string path = "";
                for (int i = 0; i < relativeDepth; i++)
                {
                    path += "../";
                }

                return path;
            }

            public static readonly IFilePatcher Instance = new RelationshipsFilePatcher();
            /// <summary>
            /// TargetRegex matches a Target attribute whose quoted value starts with /xl/, lazily
            /// up to the closing quote. RelationshipRegex needs at least one character before
            /// _rels/, so the package root "_rels/.rels" is not patched.
            /// </summary>
            private static readonly Regex TargetRegex = new Regex(@"Target\w*=\w*\""/xl/.+?\""", RegexOptions.Compiled);
            private static readonly Regex RelationshipRegex = new Regex(@"^.+_rels/.+\.rels$", RegexOptions.Compiled);
        }
    }
}
