/*
 * Repairs an Open XML spreadsheet package in place, or a single part stream, through up to three
 * steps chosen by flags in the settings. For a whole package, Patch opens the stream as a zip
 * archive in update mode and hands it to each step in a fixed order: relationship parts, then the
 * content-types part, then the workbook part. For a single part, PatchStream passes the stream
 * through each step's PatchFileInaternal in that same order, feeding each step the output of the
 * one before. Each step is a stateless singleton that reads a part and rewrites it when needed, or
 * else returns the input rewound to its start.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal static class OpenXmlPatcher
	{
		public static void Patch(string inputFile, OpenXmlTransitionalPatchSettings settings)
		{
			// A missing file is skipped without any error being raised.
			if (!File.Exists(inputFile))
			{
				return;
			}
			// The file is opened for both reading and writing because the archive is updated in
			// place.
			using (FileStream fileStream = new FileStream(inputFile, FileMode.Open, FileAccess.ReadWrite))
			{
				OpenXmlPatcher.Patch(fileStream, settings);
			}
		}

		public static void Patch(Stream stream, OpenXmlTransitionalPatchSettings settings)
		{
			// Update mode on a zip archive needs a readable, writable and seekable stream, so any
			// other stream is left untouched without error.
			if (!stream.CanRead || !stream.CanWrite || !stream.CanSeek)
			{
				return;
			}
			// leaveOpen is true, so disposing the archive writes the changes back but leaves the
			// caller's stream open.
			using (ZipArchive zipArchive = new ZipArchive(stream, ZipArchiveMode.Update, true))
			{
				// The foreach casts each yielded step to IPatchFileStep; all three steps derive
				// from PartPatcherBase, which implements it.
				foreach (OpenXmlPatcher.IPatchFileStep step in OpenXmlPatcher.GetPatchSteps(settings))
				{
					step.Patch(zipArchive);
				}
			}
		}

		internal static Stream PatchStream(string name, Stream inputStream, OpenXmlTransitionalPatchSettings settings)
		{
			if (!inputStream.CanRead || !inputStream.CanWrite || !inputStream.CanSeek)
			{
				return inputStream;
			}
			foreach (OpenXmlPatcher.IPatchFileStep step in OpenXmlPatcher.GetPatchSteps(settings))
			{
				// Each step receives the stream the previous one returned; the relationships and
				// content-types steps check the name first, while the workbook step parses
				// whatever it is given.
				inputStream = step.PatchFileInaternal(name, inputStream);
			}
			return inputStream;
		}

		/// <summary>
		/// The flags are tested independently, so any combination is allowed, including none; the
		/// yield order is the order in which the steps run.
		/// </summary>
		private static IEnumerable<OpenXmlPatcher.IPatchStep> GetPatchSteps(OpenXmlTransitionalPatchSettings settings)
		{
			if ((settings & OpenXmlTransitionalPatchSettings.PatchRelationships) != 0)
			{
				yield return OpenXmlPatcher.RelationshipsPatcher.Instance;
			}
			if ((settings & OpenXmlTransitionalPatchSettings.PatchContentType) != 0)
			{
				yield return OpenXmlPatcher.ContentTypesPatcher.Instance;
			}
			if ((settings & OpenXmlTransitionalPatchSettings.PatchWorkbook) != 0)
			{
				yield return OpenXmlPatcher.WorkbookPatcher.Instance;
			}
		}

		private interface IPatchStep
		{
			void Patch(ZipArchive zip);
		}

		private interface IPatchFileStep : OpenXmlPatcher.IPatchStep
		{
			Stream PatchFileInaternal(string name, Stream inputStream);
		}

		private abstract class PartPatcherBase : OpenXmlPatcher.IPatchFileStep, OpenXmlPatcher.IPatchStep
		{
			public abstract void Patch(ZipArchive zip);

			public abstract Stream PatchFileInaternal(string name, Stream inputStream);

			/// <summary>
			/// Reads one entry fully into memory, lets the subclass transform it and writes the
			/// result back under the same name; an entry that does not exist is a no-op.
			/// </summary>
			protected void PatchEntry(ZipArchive zipArchive, string contentName)
			{
				if (!zipArchive.Entries.Any((ZipArchiveEntry entry) => entry.FullName == contentName))
				{
					return;
				}
				ZipArchiveEntry zipEntry = zipArchive.GetEntry(contentName);
				using (Stream stream = new MemoryStream())
				{
					this.CopyEntryTo(zipEntry, stream);
					// The position is reset so TransformPart reads the copied bytes from the
					// start.
					stream.Position = 0L;
					using (Stream stream2 = this.TransformPart(contentName, stream))
					{
						// The base TransformPart returns null, which keeps the entry as it is; the
						// subclasses here return either a new stream or the original one rewound,
						// and in both cases the entry is rewritten.
						if (stream2 != null)
						{
							this.ReplaceEntry(zipArchive, contentName, stream2);
						}
					}
				}
			}

			private void CopyEntryTo(ZipArchiveEntry entry, Stream stream)
			{
				using (Stream stream2 = entry.Open())
				{
					stream2.CopyTo(stream);
				}
			}

			private void ReplaceEntry(ZipArchive zipArchive, string name, Stream inputStream)
			{
				// The old entry is deleted before a new one with the same name is created, so the
				// archive never holds two entries with that name.
				zipArchive.GetEntry(name)?.Delete();
				using (Stream stream = zipArchive.CreateEntry(name).Open())
				{
					inputStream.CopyTo(stream);
				}
			}

			protected virtual Stream TransformPart(string name, Stream stream)
			{
				return null;
			}
		}

		private class WorkbookPatcher : OpenXmlPatcher.PartPatcherBase
		{
			private WorkbookPatcher()
			{
			}

			public override void Patch(ZipArchive zip)
			{
				this.PatchEntry(zip, "xl/workbook.xml");
			}

			public override Stream PatchFileInaternal(string name, Stream inputStream)
			{
				return this.TransformPart(name, inputStream);
			}

			protected override Stream TransformPart(string name, Stream stream)
			{
				// With XmlResolver cleared, loading resolves no external entities or DTDs.
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				try
				{
					xmlDocument.Load(stream);
				}
				catch (XmlException)
				{
					// XML that cannot be parsed is passed through unchanged and rewound for the
					// next reader.
					stream.Position = 0L;
					return stream;
				}
				bool flag = false;
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
				xmlNamespaceManager.AddNamespace("x", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
				xmlNamespaceManager.AddNamespace("r", "http://schemas.openxmlformats.org/officeDocument/2006/relationships");
				// Each sheet element that has r:id and also declares the r prefix itself loses
				// that declaration, and the declaration moves to the root element. For example, a
				// sheet written with xmlns:r and r:id="rId1" keeps only r:id, and the workbook
				// root gains xmlns:r once.
				foreach (XmlNode obj in xmlDocument.DocumentElement.SelectNodes("//x:sheet[@r:id]", xmlNamespaceManager))
				{
					XmlAttribute xmlAttribute = obj.Attributes["xmlns:r"];
					if (xmlAttribute != null)
					{
						obj.Attributes.Remove(xmlAttribute);
						// Only the first removed declaration is moved, and only when the root has
						// none; later ones are dropped because the root declaration already covers
						// them.
						if (!flag && xmlDocument.DocumentElement.Attributes["xmlns:r"] == null)
						{
							xmlDocument.DocumentElement.Attributes.Append(xmlAttribute);
						}
						flag = true;
					}
				}
				if (flag)
				{
					MemoryStream memoryStream = new MemoryStream();
					// The document is written compactly, with no indentation and no newline
					// rewriting.
					XmlWriter xmlWriter = XmlWriter.Create(memoryStream, new XmlWriterSettings
					{
						Indent = false,
						NewLineHandling = NewLineHandling.None
					});
					xmlDocument.Save(xmlWriter);
					xmlWriter.Flush();
					memoryStream.Position = 0L;
					return memoryStream;
				}
				// When no declaration needed moving, the original stream is returned, rewound.
				stream.Position = 0L;
				return stream;
			}

			public static readonly OpenXmlPatcher.IPatchStep Instance = new OpenXmlPatcher.WorkbookPatcher();

			private const string WorkbookName = "xl/workbook.xml";

			private const string MainNamespace = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";

			private const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
		}

		private class ContentTypesPatcher : OpenXmlPatcher.PartPatcherBase
		{
			private ContentTypesPatcher()
			{
			}

			public override void Patch(ZipArchive zip)
			{
				this.PatchEntry(zip, "[Content_Types].xml");
			}

			public override Stream PatchFileInaternal(string name, Stream inputStream)
			{
				// Leading slashes are trimmed so that both "/[Content_Types].xml" and
				// "[Content_Types].xml" match; every other part passes through unchanged.
				if (name == null || name.TrimStart('/') != ContentTypesName)
				{
					return inputStream;
				}
				return this.TransformPart(name, inputStream);
			}

			protected override Stream TransformPart(string name, Stream stream)
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				try
				{
					xmlDocument.Load(stream);
				}
				catch (XmlException)
				{
					stream.Position = 0L;
					return stream;
				}
				XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
				xmlNamespaceManager.AddNamespace("ns", "http://schemas.openxmlformats.org/package/2006/content-types");
				// The XPath is relative to the root element, so only its direct Override children
				// are checked; when none of them names /xl/workbook.xml, one is appended with the
				// spreadsheet main content type and the document is serialized again.
				if (xmlDocument.DocumentElement.SelectSingleNode("ns:Override[@PartName='/xl/workbook.xml']", xmlNamespaceManager) == null)
				{
					XmlElement xmlElement = xmlDocument.CreateElement("Override", "http://schemas.openxmlformats.org/package/2006/content-types");
					xmlElement.SetAttribute("PartName", "/xl/workbook.xml");
					xmlElement.SetAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml");
					xmlDocument.DocumentElement.AppendChild(xmlElement);
					MemoryStream memoryStream = new MemoryStream();
					XmlWriter xmlWriter = XmlWriter.Create(memoryStream, new XmlWriterSettings
					{
						Indent = false,
						NewLineHandling = NewLineHandling.None
					});
					xmlDocument.Save(xmlWriter);
					xmlWriter.Flush();
					memoryStream.Position = 0L;
					return memoryStream;
				}
				stream.Position = 0L;
				return stream;
			}

			public static readonly OpenXmlPatcher.IPatchStep Instance = new OpenXmlPatcher.ContentTypesPatcher();

			private const string ContentTypesName = "[Content_Types].xml";

			private const string WorkbookName = "/xl/workbook.xml";

			private const string WorkbookContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";

			private const string ContentTypesNamespace = "http://schemas.openxmlformats.org/package/2006/content-types";
		}

		private class RelationshipsPatcher : OpenXmlPatcher.PartPatcherBase
		{
			private const int XlLevel = 1;

			private RelationshipsPatcher()
			{
			}

			public override void Patch(ZipArchive zip)
			{
				// The names are copied to a list first because PatchEntry deletes and recreates
				// entries, which would change the collection during enumeration.
				foreach (string text in (from entry in zip.Entries
				select entry.FullName).ToList<string>())
				{
					if (this.IsRelationshipPart(text))
					{
						this.PatchEntry(zip, text);
					}
				}
			}

			public override Stream PatchFileInaternal(string name, Stream inputStream)
			{
				if (!this.IsRelationshipPart(name))
				{
					return inputStream;
				}
				return this.TransformPart(name, inputStream);
			}

			/// <summary>
			/// Reads the part as text, rewrites absolute /xl/ targets into paths relative to the
			/// folder that owns the part, and returns a new UTF-8 memory stream; disposing the
			/// reader also disposes the input stream.
			/// </summary>
			protected override Stream TransformPart(string name, Stream stream)
			{
				string text;
				using (StreamReader streamReader = new StreamReader(stream))
				{
					text = streamReader.ReadToEnd();
				}
				// For example, xl/worksheets/_rels/sheet1.xml.rels has depth 2 and relative depth
				// 1, so Target="/xl/drawings/drawing1.xml" becomes "../drawings/drawing1.xml". For
				// xl/_rels/workbook.xml.rels the relative depth is 0, so "/xl/" is simply removed.
				int num = this.GetDepth(name);
				text = this.RewriteTargets(text, num - XlLevel);
				MemoryStream memoryStream = new MemoryStream();
				StreamWriter streamWriter = new StreamWriter(memoryStream);
				streamWriter.Write(text);
				streamWriter.Flush();
				memoryStream.Position = 0L;
				return memoryStream;
			}

			private string RewriteTargets(string text, int relativeDepth)
			{
				return OpenXmlPatcher.RelationshipsPatcher.TargetRegex.Replace(text, (Match match) => match.Value.Replace("/xl/", this.GetRelativePrefix(relativeDepth)));
			}

			private bool IsRelationshipPart(string contentName)
			{
				// The pattern needs at least one character before _rels/, so the package-root
				// _rels/.rels is not matched and never rewritten.
				return OpenXmlPatcher.RelationshipsPatcher.RelationshipRegex.IsMatch(contentName);
			}

			private int GetDepth(string contentName)
			{
				// The segment count minus two, one for the file name and one for the _rels folder,
				// gives the depth of the folder that owns the relationships.
				return contentName.Split(new char[]
				{
					'/'
				}).Length - 2;
			}

			private string GetRelativePrefix(int relativeDepth)
			{
				string text = "";
				for (int i = 0; i < relativeDepth; i++)
				{
					text += "../";
				}
				return text;
			}

			public static readonly OpenXmlPatcher.IPatchStep Instance = new OpenXmlPatcher.RelationshipsPatcher();

			/// <summary>
			/// Matches Target attributes whose value starts with /xl/, up to the next double quote.
			/// </summary>
			private static readonly Regex TargetRegex = new Regex("Target\\w*=\\w*\\\"/xl/.+?\\\"", RegexOptions.Compiled);

			private static readonly Regex RelationshipRegex = new Regex("^.+_rels/.+\\.rels$", RegexOptions.Compiled);
		}
	}
}
