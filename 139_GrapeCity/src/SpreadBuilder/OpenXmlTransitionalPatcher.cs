/*
 * Rewrites parts of an Open XML spreadsheet package in one of two ways: Patch opens the whole zip
 * in update mode, and PatchFileInternal works on a single named part passed in as a stream.
 * GetPatchers turns the flag settings into an ordered list of up to three singleton patchers. The
 * relationships patcher turns absolute /xl/ targets in .rels parts into relative paths. The
 * content-types patcher adds a missing Override entry for the workbook, and the workbook patcher
 * moves xmlns:r declarations from sheet elements to the root. CommonFilePatcher does the extract,
 * patch and replace cycle for zip entries, and each patcher returns its input rewound to 0 when it
 * has nothing to change.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    /// Represents the helper class that can patch transitional format files
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    static class OpenXmlTransitionalPatcher
    {
        /// <summary>
        /// Patch a transitional format file in place
        /// </summary>
        /// <param name="inputFile">Filename of input</param>
        /// <param name="settings">Type of patching</param>
        public static void Patch(string inputFile, OpenXmlTransitionalPatchSettings settings)
        {
            // A missing file is ignored silently, with no exception.
            if (!File.Exists(inputFile))
                return;

            // Opened for both reading and writing because the archive is updated in place.
            using (var stream = new FileStream(inputFile, FileMode.Open, FileAccess.ReadWrite))
            {
                Patch(stream, settings);
            }
        }

        /// <summary>
        /// Patch a transitional format file from a stream
        /// </summary>
        /// <param name="stream">Stream to transitional format file.</param>
        /// <param name="settings">Type of patching</param>
        public static void Patch(Stream stream, OpenXmlTransitionalPatchSettings settings)
        {
            // ZipArchive in Update mode needs a readable, writable and seekable stream, so any
            // other stream is left untouched and the method returns without reporting anything.
            if (!stream.CanRead || !stream.CanWrite || !stream.CanSeek)
            {
                return;
            }

            // leaveOpen is true, so the caller's stream stays open. The archive's changes are
            // written to it when the archive is disposed at the end of this block.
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
        /// Chains one part's stream through every selected patcher and returns the last result.
        /// Each patcher returns either the same stream, rewound, or a new MemoryStream, so the
        /// caller may get back a different stream from the one it passed in.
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
        /// Yields the patchers lazily in a fixed order: relationships, then content types, then
        /// workbook. If no flag is set, the sequence is empty and nothing is patched.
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

        /// <summary>
        /// Base class for the patchers. PatchFile copies a zip entry into memory, calls
        /// PatchFileCore, and replaces the entry whenever a non-null stream comes back.
        /// </summary>
        private abstract class CommonFilePatcher : IFilePatcherInternal
        {
            public abstract void Patch(ZipArchive zip);

            public abstract Stream PatchFileInaternal(string name, Stream inputStream);

            protected void PatchFile(ZipArchive zip, string name)
            {
                // An absent part is skipped, so packages without the target entry pass through
                // unchanged.
                if (!zip.Entries.Any(e => e.FullName == name))
                    return;

                var entry = zip.GetEntry(name);
                using (Stream sourceStream = new MemoryStream())
                {
                    ExtractEntryToStream(entry, sourceStream);
                    // Rewound so that PatchFileCore parses from the first byte.
                    sourceStream.Position = 0;

                    using (Stream patched = PatchFileCore(name, sourceStream))
                    {
                        // The base PatchFileCore returns null, which leaves the entry alone. The
                        // subclasses return the rewound input when nothing changed, so in that
                        // case the entry is rewritten with its original bytes.
                        if (patched != null)
                        {
                            PackageZipFromStream(zip, name, patched);
                        }
                    }
                }
            }
            
            private void ExtractEntryToStream(ZipArchiveEntry zipFile, Stream targetStream)
            {
                using (var input = zipFile.Open())
                {
                    input.CopyTo(targetStream);
                }
            }

            /// <summary>
            /// Deletes the old entry and creates a new one under the same name, so the entry holds
            /// only the patched bytes. The stream is copied from its current position, which the
            /// patchers set to 0.
            /// </summary>
            private void PackageZipFromStream(ZipArchive zip, string name, Stream stream)
            {
                var entry = zip.GetEntry(name);
                entry?.Delete();

                var newEntry = zip.CreateEntry(name);
                using (Stream output = newEntry.Open())
                {
                    stream.CopyTo(output);
                }
            }

            protected virtual Stream PatchFileCore(string name, Stream inputStream)
            {
                return null;
            }
        }

        /// <summary>
        /// Moves the relationships-namespace declaration (xmlns:r) off sheet elements in
        /// xl/workbook.xml and onto the document root.
        /// </summary>
        private class WorkbookFilePatcher : CommonFilePatcher
        {
            public static readonly IFilePatcher Instance = new WorkbookFilePatcher();
            private const string WorkbookName = "xl/workbook.xml";
            private const string MainNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            private const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

            private WorkbookFilePatcher()
            {

            }

            public override void Patch(ZipArchive zip)
            {
                PatchFile(zip, WorkbookName);
            }

            /// <summary>
            /// No part name is checked here, so any part given to PatchFileInternal while the
            /// workbook flag is set gets parsed as XML.
            /// </summary>
            public override Stream PatchFileInaternal(string name, Stream inputStream)
            {
                return this.PatchFileCore(name, inputStream);
            }

            protected override Stream PatchFileCore(string name, Stream inputStream)
            {
                var doc = new XmlDocument();
                try
                {
                    // Input that is not well-formed XML is returned rewound and unchanged.
                    doc.Load(inputStream);
                }
                catch (XmlException)
                {
                    inputStream.Position = 0;
                    return inputStream;
                }
                var r_prefix_removed_needed = false;
                var namespaceManager = new XmlNamespaceManager(doc.NameTable);
                namespaceManager.AddNamespace("x", MainNamespace);
                namespaceManager.AddNamespace("r", RelationshipsNamespace);
                // The prefixes x and r are bound in the namespace manager, so this selects only
                // sheet elements in the main namespace that have an id attribute in the
                // relationships namespace.
                var nodes = doc.DocumentElement.SelectNodes("//x:sheet[@r:id]", namespaceManager);
                foreach (XmlNode node in nodes)
                {
                    // Looks up a local xmlns:r declaration by its qualified name.
                    var xr = node.Attributes["xmlns:r"];
                    if (xr != null)
                    {
                        var root_r = doc.DocumentElement.Attributes["xmlns:r"];
                        node.Attributes.Remove(xr);
                        // Only the first declaration found is moved to the root, and only when the
                        // root has none of its own. Declarations on all later sheets are just
                        // removed.
                        if (!r_prefix_removed_needed)
                        {
                            if (root_r == null)
                            {
                                doc.DocumentElement.Attributes.Append(xr);
                            }
                        }
                        r_prefix_removed_needed = true;
                    }
                }

                // The document is re-serialized only if something was removed. Indentation is off
                // so no whitespace is added to the part.
                if (r_prefix_removed_needed)
                {
                    var ns = new MemoryStream();
                    var writer = XmlWriter.Create(ns, new XmlWriterSettings
                    {
                        Indent = false,
                        NewLineHandling = NewLineHandling.None,
                    });
                    doc.Save(writer);
                    writer.Flush();

                    ns.Position = 0;
                    return ns;
                }

                inputStream.Position = 0;
                return inputStream;
            }
        }

        /// <summary>
        /// Makes sure [Content_Types].xml declares the workbook content type for /xl/workbook.xml,
        /// adding an Override element when it is missing.
        /// </summary>
        private class ContentTypeFilePatcher : CommonFilePatcher
        {
            public static readonly IFilePatcher Instance = new ContentTypeFilePatcher();
            private const string ContentTypesName = "[Content_Types].xml";
            private const string WorkbookName = "/xl/workbook.xml";
            private const string WorkbookContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
            private const string ContentTypesNamespace = "http://schemas.openxmlformats.org/package/2006/content-types";

            private ContentTypeFilePatcher()
            {

            }
            
            public override void Patch(ZipArchive zip)
            {
                PatchFile(zip, ContentTypesName);
            }

            public override Stream PatchFileInaternal(string name, Stream inputStream)
            {
                // Leading slashes are trimmed, so both "[Content_Types].xml" and
                // "/[Content_Types].xml" are accepted. Any other part, or a null name, is returned
                // unchanged.
                if (name == null || name.TrimStart('/') != ContentTypesName)
                {
                    return inputStream;
                }

                return this.PatchFileCore(name, inputStream);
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

                var namespaceManager = new XmlNamespaceManager(doc.NameTable);
                namespaceManager.AddNamespace("ns", ContentTypesNamespace);

                // Searches only the direct Override children of the root for one whose PartName is
                // exactly "/xl/workbook.xml".
                var node = doc.DocumentElement.SelectSingleNode($"ns:Override[@PartName='{WorkbookName}']", namespaceManager);
                if (node == null)
                {
                    // The element is created in the content-types namespace so that it serializes
                    // without an empty namespace declaration.
                    var child = doc.CreateElement("Override", ContentTypesNamespace);
                    child.SetAttribute("PartName", WorkbookName);
                    child.SetAttribute("ContentType", WorkbookContentType);
                    doc.DocumentElement.AppendChild(child);


                    var ns = new MemoryStream();
                    var writer = XmlWriter.Create(ns, new XmlWriterSettings
                    {
                        Indent = false,
                        NewLineHandling = NewLineHandling.None,
                    });
                    doc.Save(writer);
                    writer.Flush();

                    ns.Position = 0;
                    return ns;
                }

                inputStream.Position = 0;
                return inputStream;
            }
        }

        /// <summary>
        /// Rewrites Target attributes that start with "/xl/" in relationship parts, making them
        /// relative to the folder that holds the _rels folder.
        /// </summary>
        private class RelationshipsFilePatcher : CommonFilePatcher
        {
            public static readonly IFilePatcher Instance = new RelationshipsFilePatcher();
            /// <summary>
            /// Matches a Target attribute whose quoted value starts with /xl/. The lazy .+? stops
            /// the match at the next quote, so each attribute is matched on its own.
            /// </summary>
            private static readonly Regex TargetRegex = new Regex(@"Target\w*=\w*\""/xl/.+?\""", RegexOptions.Compiled);
            /// <summary>
            /// At least one character must come before "_rels/", so "xl/_rels/workbook.xml.rels"
            /// matches but the root "_rels/.rels" does not.
            /// </summary>
            private static readonly Regex RelationshipRegex = new Regex(@"^.+_rels/.+\.rels$", RegexOptions.Compiled);
            private const int XlLevel = 1;

            private RelationshipsFilePatcher()
            {

            }

            public override void Patch(ZipArchive zip)
            {
                // The names are copied into a list first, because PatchFile deletes and recreates
                // entries and that changes zip.Entries during the loop.
                foreach (var name in zip.Entries.Select(e => e.FullName).ToList())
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
                    return inputStream;

                return PatchFileCore(name, inputStream);
            }

            protected override Stream PatchFileCore(string name, Stream inputStream)
            {
                string content;
                // Disposing the reader also closes inputStream. The result is always a new stream
                // holding the whole text, even when no Target matched.
                using (var reader = new StreamReader(inputStream))
                {
                    content = reader.ReadToEnd();
                }

                var relativeDepth = GetLevel(name);
                // Example: for "xl/worksheets/_rels/sheet1.xml.rels", GetLevel gives 2 and the
                // depth is 2 - 1 = 1, so Target="/xl/drawings/d1.xml" becomes
                // "../drawings/d1.xml". For "xl/_rels/workbook.xml.rels" the depth is 0, so
                // "/xl/worksheets/sheet1.xml" becomes "worksheets/sheet1.xml".
                content = ReplaceAbsolutePathWithRelative(content, relativeDepth - XlLevel);

                var ns = new MemoryStream();
                var writer = new StreamWriter(ns);
                writer.Write(content);
                writer.Flush();
                ns.Position = 0;
                return ns;
            }
            private string ReplaceAbsolutePathWithRelative(string content, int relativeDepth)
            {
                // Every "/xl/" inside the matched attribute text is replaced, not only the leading
                // one.
                return TargetRegex.Replace(content, match => match.Value.Replace("/xl/", GetRelativePath(relativeDepth)));
            }

            private bool IsRelationships(string name)
            {
                return RelationshipRegex.IsMatch(name);
            }

            private int GetLevel(string name)
            {
                // Counts the path segments minus two, leaving out the _rels folder and the file
                // name. "xl/_rels/a.rels" splits into 3 segments and gives 1.
                return name.Split('/').Length - 2;
            }

            private string GetRelativePath(int relativeDepth)
            {
                var relativePath = "";
                // A depth of zero or less gives an empty prefix.
                for (var i = 0; i < relativeDepth; i++)
                {
                    relativePath += "../";
                }
                return relativePath;
            }
        }

        /// <summary>
        /// Every Instance field has this public-facing type, so the outer class casts to
        /// IFilePatcherInternal to reach the per-part method.
        /// </summary>
        private interface IFilePatcher
        {
            void Patch(ZipArchive zip);
        }

        private interface IFilePatcherInternal : IFilePatcher
        {
            Stream PatchFileInaternal(string name, Stream inputStream);
        }
    }
}
