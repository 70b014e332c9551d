/*
 * Rewrites parts inside an Excel zip package so that they follow the transitional layout, either
 * in place in an archive or one part stream at a time. Each flag in the settings selects one
 * patcher. In order, they turn "/xl/" absolute targets in nested .rels files into relative paths,
 * add a workbook Override to [Content_Types].xml when it is missing, and move xmlns:r declarations
 * from sheet elements to the workbook root. For the archive path, each patcher copies its entry
 * into memory, transforms it in PatchFileCore and replaces the entry. PatchFileInternal instead
 * chains the same patchers over a single named part stream, with each output fed to the next
 * patcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO.Compression;

namespace GrapeCity.QuaveRen.Export.Excel
{
	/// <summary>
	/// Patcher for Excel workbooks.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public static class OpenXmlTransitionalPatcher
	{
		/// <summary>
		/// Patch input workbook file.
		/// </summary>
		/// <param name="inputFile">Input workbook file.</param>
		/// <param name="settings">Specifies patcher settings.</param>
		public static void Patch(string inputFile, OpenXmlTransitionalPatchSettings settings)
		{
			// A missing file is silently ignored rather than reported.
			if (!File.Exists(inputFile))
				return;
			// ReadWrite access is required because the archive is opened in Update mode below,
			// which needs a readable, writable and seekable stream.
			using (var stream = new FileStream(inputFile, FileMode.Open, FileAccess.ReadWrite))
			{
				Patch(stream, settings);
			}
		}
		/// <summary>
		/// Patch input workbook stream.
		/// </summary>
		/// <param name="stream">Workbook as a Stream.</param>
		/// <param name="settings">Specifies patcher settings.</param>
		public static void Patch(Stream stream, OpenXmlTransitionalPatchSettings settings)
		{
			if (!stream.CanRead || !stream.CanWrite || !stream.CanSeek)
				return;
			// leaveOpen is true, so the caller's stream outlives the archive; modified entries are
			// written back when the archive is disposed at the end of this block.
			using (var zip = new ZipArchive(stream, ZipArchiveMode.Update, true))
			{
				foreach (var filePatcher in GetPatchers(settings))
					filePatcher.Patch(zip);
			}
		}
		/// <summary>
		/// Returns the stream produced by the last patcher. This is either the input itself
		/// (rewound or untouched) or a new MemoryStream, so callers must use the return value and
		/// not the original reference.
		/// </summary>
		internal static Stream PatchFileInternal(string name, Stream inputStream, OpenXmlTransitionalPatchSettings settings)
		{
			if (!inputStream.CanRead || !inputStream.CanWrite || !inputStream.CanSeek)
				return inputStream;
			foreach (var filePatcher in GetPatchers(settings))
				inputStream = ((IFilePatcherInternal)filePatcher).PatchFileInaternal(name, inputStream);
			return inputStream;
		}
		/// <summary>
		/// The order of yields is the order in which the patchers run, and the sequence is produced
		/// lazily on each enumeration.
		/// </summary>
		private static IEnumerable<IFilePatcher> GetPatchers(OpenXmlTransitionalPatchSettings settings)
		{
			//Settings may combine several flags; therefore don't use switch-case
			if ((settings & OpenXmlTransitionalPatchSettings.PatchRelationships) != 0)
				yield return RelationshipsFilePatcher.Instance;
			if ((settings & OpenXmlTransitionalPatchSettings.PatchContentType) != 0)
				yield return ContentTypeFilePatcher.Instance;
			if ((settings & OpenXmlTransitionalPatchSettings.PatchWorkbook) != 0)
				yield return WorkbookFilePatcher.Instance;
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
		/// Shared archive plumbing: PatchFile locates an entry, hands its bytes to the subclass's
		/// PatchFileCore, and rewrites the entry only when a non-null stream comes back.
		/// </summary>
		private abstract class CommonFilePatcher : IFilePatcherInternal
		{
			public abstract void Patch(ZipArchive zip);
			public abstract Stream PatchFileInaternal(string name, Stream inputStream);
			protected void PatchFile(ZipArchive zip, string name)
			{
				// Matching on the exact FullName means a part stored with a different path or
				// casing is skipped.
				if (!zip.Entries.Any(e => e.FullName == name))
					return;
				var contentTypes = zip.GetEntry(name);
				using (Stream stream = new MemoryStream()) //we're probably patching one file in-memory
				{
					ExtractEntryToStream(contentTypes, stream);
					// Rewinding after the copy is required; otherwise PatchFileCore would read
					// from the end and see no content.
					stream.Position = 0;
					// Any returned stream, even the buffer itself when nothing changed, is written
					// back as the entry's new content and then disposed here.
					using (var patched = PatchFileCore(name, stream))
						if (patched != null)
							PackageZipFromStream(zip, name, patched);
				}
			}
			private void ExtractEntryToStream(ZipArchiveEntry zipFile, Stream targetStream)
			{
				using (var file = zipFile.Open())
				{
					file.CopyTo(targetStream);
				}
			}
			private void PackageZipFromStream(ZipArchive zip, string name, Stream stream)
			{
				// The old entry is deleted before a new one is created under the same name, so the
				// archive does not hold two entries with that path.
				zip.GetEntry(name)?.Delete();
				using (var zippedFile = zip.CreateEntry(name).Open())
				{
					stream.CopyTo(zippedFile);
				}
			}
			/// <summary>
			/// The base version returns null, which PatchFile treats as "leave the entry alone".
			/// </summary>
			protected virtual Stream PatchFileCore(string name, Stream inputStream)
			{
				return null;
			}
		}
		private class WorkbookFilePatcher : CommonFilePatcher
		{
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
			public override Stream PatchFileInaternal(string name, Stream inputStream)
			{
				return PatchFileCore(name, inputStream);
			}
			/// <summary>
			/// Returns a rewritten copy only when at least one sheet carried its own xmlns:r;
			/// otherwise the input stream is returned rewound.
			/// </summary>
			protected override Stream PatchFileCore(string name, Stream inputStream)
			{
				var xml = new XmlDocument();
				try
				{
					xml.Load(inputStream);
				}
				catch (XmlException)
				{
					// Unparseable XML is passed through unchanged; rewinding lets the caller copy
					// it from the start.
					inputStream.Position = 0;
					return inputStream;
				}
				bool appliedPatch = false;
				//Patch new namespace for r: relationshipses
				var namespaceManager = new XmlNamespaceManager(xml.NameTable);
				namespaceManager.AddNamespace("x", MainNamespace);
				namespaceManager.AddNamespace("r", RelationshipsNamespace);
				// Selects every sheet element that has an r:id attribute, wherever it sits, using
				// the prefixes registered just above.
				foreach (XmlNode node in xml.DocumentElement.SelectNodes("//x:sheet[@r:id]", namespaceManager))
				{
					// This finds only an explicit xmlns:r declaration written on the sheet element
					// itself.
					var relNamespaceAttribute = node.Attributes["xmlns:r"];
					if (relNamespaceAttribute != null)
					{
						node.Attributes.Remove(relNamespaceAttribute);
						// Only the first removed declaration is moved to the root, and only if the
						// root lacks one; the declarations removed later are dropped.
						if (!appliedPatch && xml.DocumentElement.Attributes["xmlns:r"] == null)
						{
							xml.DocumentElement.Attributes.Append(relNamespaceAttribute);
						}
						appliedPatch = true;
					}
				}
				if (appliedPatch)
				{
					var output = new MemoryStream();
					var xmlWriter = XmlWriter.Create(output, new XmlWriterSettings() { Indent = false, NewLineHandling = NewLineHandling.None });
					xml.Save(xmlWriter);
					// The writer is not disposed, so Flush is what pushes the serialized bytes
					// into output before it is rewound.
					xmlWriter.Flush();
					output.Position = 0;
					return output;
				}
				inputStream.Position = 0;
				return inputStream;
			}
			public static readonly IFilePatcher Instance = new WorkbookFilePatcher();
		}
		private class ContentTypeFilePatcher : CommonFilePatcher
		{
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
				// Accepts the name with or without a leading slash, for example
				// "/[Content_Types].xml"; any other part is returned unchanged.
				if (name == null || name.TrimStart('/') != ContentTypesName)
					return inputStream;
				return PatchFileCore(name, inputStream);
			}
			protected override Stream PatchFileCore(string name, Stream inputStream)
			{
				var xml = new XmlDocument();
				try
				{
					xml.Load(inputStream);
				}
				catch (XmlException)
				{
					inputStream.Position = 0;
					return inputStream;
				}
				var namespaceManager = new XmlNamespaceManager(xml.NameTable);
				namespaceManager.AddNamespace("ns", ContentTypesNamespace);
				//Exit if xl/workbook.xml is already registered
				if (xml.DocumentElement.SelectSingleNode($"ns:Override[@PartName='{WorkbookName}']", namespaceManager) != null)
				{
					inputStream.Position = 0;
					return inputStream;
				}
				// The element is created in the content-types namespace so that it serializes
				// without a prefix, like the existing Override entries.
				var newTag = xml.CreateElement("Override", ContentTypesNamespace);
				newTag.SetAttribute("PartName", WorkbookName);
				newTag.SetAttribute("ContentType", WorkbookContentType);
				xml.DocumentElement.AppendChild(newTag);
				var output = new MemoryStream();
				var xmlWriter = XmlWriter.Create(output, new XmlWriterSettings() { Indent = false, NewLineHandling = NewLineHandling.None });
				xml.Save(xmlWriter);
				xmlWriter.Flush();
				output.Position = 0;
				return output;
			}
			public static readonly IFilePatcher Instance = new ContentTypeFilePatcher();
		}
		private class RelationshipsFilePatcher : CommonFilePatcher
		{
			private const int XlLevel = 1;
			private RelationshipsFilePatcher()
			{
			}
			public override void Patch(ZipArchive zip)
			{
				// The names are snapshotted with ToList because PatchFile deletes and re-creates
				// entries, which would change the collection being enumerated.
				foreach (var file in zip.Entries.Select(e => e.FullName).ToList())
				{
					if (IsRelationships(file))
						PatchFile(zip, file);
				}
			}
			public override Stream PatchFileInaternal(string name, Stream inputStream)
			{
				if (!IsRelationships(name))
					return inputStream;
				return PatchFileCore(name, inputStream);
			}
			/// <summary>
			/// Reads the part as text and rewrites each matching Target value by regex rather than
			/// as XML. Disposing the reader also disposes inputStream.
			/// </summary>
			protected override Stream PatchFileCore(string name, Stream inputStream)
			{
				string content;
				using (var sr = new StreamReader(inputStream))
					content = sr.ReadToEnd();
				// For "xl/worksheets/_rels/sheet1.xml.rels", splitting on '/' gives 4 segments, so
				// the level is 2. With XlLevel subtracted, the depth is 1, and
				// "/xl/drawings/d.xml" becomes "../drawings/d.xml". For
				// "xl/_rels/workbook.xml.rels", the depth is 0 and the "/xl/" prefix is simply
				// removed.
				var level = GetLevel(name);
				content = ReplaceAbsolutePathWithRelative(content, level - XlLevel);
				var output = new MemoryStream();
				var writer = new StreamWriter(output);
				writer.Write(content);
				writer.Flush();
				output.Position = 0;
				return output;
			}
			private string ReplaceAbsolutePathWithRelative(string content, int relativeDepth)
			{
				// Replace acts on the whole matched attribute text, so each "/xl/" inside that
				// match is replaced, not only the leading one.
				return TargetRegex.Replace(content, match => match.Value.Replace("/xl/", GetRelativePath(relativeDepth)));
			}
			private bool IsRelationships(string name)
			{
				return RelationshipRegex.IsMatch(name);
			}
			private int GetLevel(string name)
			{
				return name.Split('/').Length - 2;
			}
			/// <summary>
			/// A depth of zero or less yields an empty string.
			/// </summary>
			private string GetRelativePath(int relativeDepth)
			{
				string relativePath = "";
				for (int i = 0; i < relativeDepth; i++)
				{
					relativePath += "../";
				}
				return relativePath;
			}
			public static readonly IFilePatcher Instance = new RelationshipsFilePatcher();
			/// <summary>
			/// Matches Target, then optional word characters, then '=', then optional word
			/// characters, then a quoted value that starts with "/xl/"; the lazy .+? stops at the
			/// first closing quote.
			/// </summary>
			private static readonly Regex TargetRegex = new Regex("Target\\w*=\\w*\\\"/xl/.+?\\\"", RegexOptions.Compiled);
			/// <summary>
			/// Requires at least one character before "_rels/", so the package-level "_rels/.rels"
			/// does not match and is never patched.
			/// </summary>
			private static readonly Regex RelationshipRegex = new Regex("^.+_rels/.+\\.rels$", RegexOptions.Compiled);
		}
	}
	/// <summary>
	/// Specifies patcher settings.
	/// </summary>
	[Flags]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public enum OpenXmlTransitionalPatchSettings
	{
		/// <summary>
		/// Patch rels/*.rels files, replacing their URL absolute paths with relative ones.
		/// </summary>
		PatchRelationships = 0x01,
		/// <summary>
		/// Patch [Content_Types].xml file, updating its content types metadata.
		/// </summary>
		PatchContentType = 0x02,
		/// <summary>
		/// Patch xl/workbook.xml file, moving relationship namespace declarations to its root.
		/// </summary>
		PatchWorkbook = 0x04,
		/// <summary>
		/// Patch all files.
		/// </summary>
		All = PatchRelationships | PatchContentType | PatchWorkbook
	}
}
