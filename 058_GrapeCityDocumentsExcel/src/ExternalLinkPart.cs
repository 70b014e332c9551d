/*
 * Writes the externalLink element for a linked workbook, with an ExternalBookPart child built from
 * that workbook. Its attributes end with an option element that carries the file name, a
 * normalized path and the relation id.
 */
using System;

namespace GrapeCity.Documents.Excel
{
	internal class ExternalLinkPart : XmlPart
    {
		public ExternalLinkPart(ExternalLinkContext source, string id) : base("externalLink")
		{
			link = source;
			workbook = link.Workbook;
			relationId = id;
			Children.Add(new ExternalBookPart(workbook));
		}

		public override void WriteAttributes(XmlWriterBase writer)
        {
			writer.WriteStartPart(RelationshipConstants.RelationIdPrefix);
			writer.WriteArray(RelationshipConstants.ExternalLinkTypes);
			this.WriteOption(writer);
		}

		private void WriteOption(XmlWriterBase writer)
        {
			// Inline mode is switched off for the option element and then restored, so the
			// caller's setting is the same after the call.
			bool wasInline = writer.IsInline;
			writer.IsInline = false;
			writer.WriteStartPart("option");
			writer.WriteStartElement();
			writer.WriteAttribute("name", link.FileName);

			string path = link.Path;
			// A null or empty path is written as an empty path attribute, with no separator added.
			if (String.IsNullOrEmpty(path))
            {
				path = string.Empty;
            }
			else
            {
				// A path beginning with "http" uses '/', any other path the platform separator;
				// the separator is appended only when missing, so "http:x/docs" becomes
				// "http:x/docs/" while "http:x/docs/" is left as is.
				char separator = path.StartsWith("http") ? '/' : FileSystemPaths.PathSeparator;
				path = path.EndsWith(separator.ToString()) ? path : path + separator;
			}
			writer.WriteAttribute("path", path);

			writer.WriteAttribute("id", relationId);
			writer.WriteEndElement();
			writer.IsInline = wasInline;
		}

		private readonly string relationId;
		private readonly WorkbookDocument workbook;
		private readonly ExternalLinkContext link;
	}
}
