/*
 * Rewrites absolute part targets in the relationship entries of a saved .docx package into
 * relative ones. Patch opens the stream as a zip archive in update mode. For each entry that
 * exists, ReplaceString copies it into memory, decodes it as UTF-8, does a plain text replace and
 * writes the result back under the same name.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Export.Word
{
	[ExcludeFromCodeCoverage]
	class OpenOfficePatcher
	{
		const string Rels = "_rels/.rels";
		const string DocRels = "word/_rels/document.xml.rels";
		const string HeaderRels = "word/_rels/header.xml.rels";

		public static void Patch(Stream stream)
		{
			// Update mode needs a readable, writable and seekable stream. With leaveOpen true the
			// caller's stream stays open, and the changes are written when the archive is
			// disposed.
			using (var zip = new ZipArchive(stream, ZipArchiveMode.Update, true))
			{
				// Replacements are plain text over the whole entry; in the part relationships only
				// targets are rewritten, so external addresses stay as they are.
				ReplaceString(zip, Rels, "/word", "word");
				ReplaceString(zip, DocRels, "Target=\"/word/", "Target=\"");
				ReplaceString(zip, DocRels, "Target=\"/media", "Target=\"../media");
				ReplaceString(zip, HeaderRels, "Target=\"/media", "Target=\"../media");
			}
		}

		static void ReplaceString(ZipArchive zip, string filename, string oldValue, string newValue)
		{
			// An entry that is not in the package is skipped.
			if (zip.GetEntry(filename) == null) return;
			var zipEntry = zip.GetEntry(filename);
			using (var zipToExtract = new MemoryStream())
			{
				ExtractFileToStream(zipEntry, zipToExtract);
				zipToExtract.Position = 0;
				var text = StreamToString(zipToExtract).Replace(oldValue, newValue);
				var stream = StringToStream(text);
				PackageFileFromStream(zip, filename, stream);
			}
		}

		static void ExtractFileToStream(ZipArchiveEntry zipFile, Stream targetStream)
		{
			using (var s = zipFile.Open())
			{
				s.CopyTo(targetStream);
			}
		}

		static void PackageFileFromStream(ZipArchive zip, string name, Stream stream)
		{
			// The old entry is deleted first, because CreateEntry adds a second entry with the
			// same name rather than replacing the existing one.
			if (zip.GetEntry(name) != null)
				zip.GetEntry(name).Delete();
			using (var s = zip.CreateEntry(name).Open())
			{
				stream.CopyTo(s);
			}
		}

		public static string StreamToString(Stream stream)
		{
			stream.Position = 0;
			using (var reader = new StreamReader(stream, Encoding.UTF8))
			{
				return reader.ReadToEnd();
			}
		}

		public static Stream StringToStream(string src)
		{
			var byteArray = Encoding.UTF8.GetBytes(src);
			return new MemoryStream(byteArray);
		}
	}
}
