/*
 * Reads and writes the page settings of a report section. On read, ReadItemContent2 sends each
 * attribute and child to Handle, which parses bounded lengths, header and footer surrogates, a
 * column count and the paper orientation. If no orientation was accepted, the orientation is
 * derived from the page width and height. On write, WriteItemContent2 emits a Page element with an
 * optional header, footer, column count and column spacing, followed by the orientation, size and
 * margins.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.Xml;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal class ReportSectionPageSerializer : ReportElementSerializer<ReportSectionPage>
	{
		/// <summary>
		/// Column spacing equal to this value is not written, so 0.5in acts as the spacing default
		/// on output.
		/// </summary>
		private static readonly Length COLUMN_SPACING_LENGTH = new Length("0.5in");

		public ReportSectionPageSerializer(SerializationContext manager) : base(manager, "ReportSectionPage") { }

		protected override void ReadItemContent2(NamespaceMappingXmlReader node, ReportSectionPage reportSectionPage)
		{
			// Stays true unless a PaperOrientation element parses to a known value. Only in that
			// case is the stated orientation kept instead of being derived from the page size.
			bool postFixOrientation = true;
			ReadAttributesAndChildren(node, reportSectionPage, new Func<ReportSectionPage, NamespaceMappingXmlReader, ReportElementSerializer<ReportSectionPage>, bool>((a, rdr, t) =>
			{
				string name = rdr.LocalName;
				var result = Handle(a, rdr, t);
				// A PaperOrientation element that fails to parse returns false, so the flag stays
				// set.
				if (name == nameof(ReportSectionPage.PaperOrientation) && result)
					postFixOrientation = false;
				return result;
			}), null);

			if (postFixOrientation)
			{
				// For example, width 11in and height 8.5in give Landscape, and equal sizes give
				// Portrait. A zero or negative dimension leaves the orientation unchanged.
				if (reportSectionPage.PageWidth.ToTwips() > 0 && reportSectionPage.PageHeight.ToTwips() > 0) { reportSectionPage.PaperOrientation = reportSectionPage.PageWidth > reportSectionPage.PageHeight ? PaperOrientation.Landscape : PaperOrientation.Portrait; }
			}
		}

		private static bool Handle(ReportSectionPage page, NamespaceMappingXmlReader reader, ReportElementSerializer<ReportSectionPage> reader2)
		{
			switch (reader.LocalName)
			{
				case nameof(ReportSectionPage.PageWidth):
					// The range arguments 0 and 160 bound each accepted length. Only PageHeight
					// allows an upper bound of 1000.
					page.PageWidth = ReadLength(reader, 0, 160);
					break;
				case nameof(ReportSectionPage.TopMargin):
					page.TopMargin = ReadLength(reader, 0, 160);
					break;
				case nameof(ReportSectionPage.PageHeight):
					page.PageHeight = ReadLength(reader, 0, 1000);
					break;
				case nameof(ReportSectionPage.LeftMargin):
					page.LeftMargin = ReadLength(reader, 0, 160);
					break;
				case nameof(ReportSectionPage.PageHeader):
					page.PageHeader = reader2.ReadSurrogate<PageHeaderFooter>(reader);
					break;
				case nameof(ReportSectionPage.PageFooter):
					page.PageFooter = reader2.ReadSurrogate<PageHeaderFooter>(reader);
					break;
				case nameof(ReportSectionPage.PaperOrientation):
					var ei = ReadExpression(reader);
					// The expression must evaluate to a constant whose text matches a
					// PaperOrientation name, ignoring case. A null expression or result gives a
					// null string, so TryParse fails and false is returned.
					return Enum.TryParse(ei?.EvalConst(false)?.ToString(), true, out PaperOrientation po) && SetPO(po);
				case nameof(ReportSectionPage.RightMargin):
					page.RightMargin = ReadLength(reader, 0, 160);
					break;
				case nameof(ReportSectionPage.BottomMargin):
					page.BottomMargin = ReadLength(reader, 0, 160);
					break;
				case nameof(ReportSectionPage.Columns):
					// The column count is read through ReadZIndex with bounds 1 and 1000.
					page.Columns = ReadZIndex(reader, 1, 1000);
					break;
				case nameof(ReportSectionPage.ColumnSpacing):
					page.ColumnSpacing = ReadLength(reader, 0, 160);
					break;
				default:
					// Unknown names return false, which tells the caller the node was not handled
					// here.
					return false;
			}
			return true;

			bool SetPO(PaperOrientation po)
			{
				page.PaperOrientation = po;
				return true;
			}
		}

		protected override void WriteItemContent2(XmlWriter writer, ReportSectionPage reportSectionPage)
		{
			writer.WriteStartElement("Page");

			if (reportSectionPage.PageHeader != null)
			{
				// The member name is pushed onto the context before the header is written under
				// the PageHeaderFooter element name.
				Manager2.Context.Push(nameof(ReportSectionPage.PageHeader));
				WriteSurrogateNamed(reportSectionPage.PageHeader, nameof(PageHeaderFooter), writer);
			}

			if (reportSectionPage.PageFooter != null)
			{
				Manager2.Context.Push(nameof(ReportSectionPage.PageFooter));
				WriteSurrogateNamed(reportSectionPage.PageFooter, nameof(PageHeaderFooter), writer);
			}

			// Columns is written only when it differs from the context default.
			if (reportSectionPage.Columns != Manager2.Defaults.ColumnDefault)
				writer.WriteElementString(nameof(ReportSectionPage.Columns), XmlConvert.ToString(reportSectionPage.Columns));

			if (!reportSectionPage.ColumnSpacing.IsUndefined && reportSectionPage.ColumnSpacing != COLUMN_SPACING_LENGTH)
			{
				writer.WriteElementString(nameof(ReportSectionPage.ColumnSpacing), (string)reportSectionPage.ColumnSpacing);
			}

			// The orientation is always written, so when the file is read again the stated value
			// takes precedence over the size-derived one.
			writer.WriteElementString(nameof(ReportSectionPage.PaperOrientation), reportSectionPage.PaperOrientation.ToString());
			// Height and width are written with SkipInvalid, while the margins use the default
			// condition.
			WriteLength(writer, reportSectionPage.PageHeight, nameof(ReportSectionPage.PageHeight), Condition.SkipInvalid);
			WriteLength(writer, reportSectionPage.PageWidth, nameof(ReportSectionPage.PageWidth), Condition.SkipInvalid);
			WriteLength(writer, reportSectionPage.TopMargin, nameof(ReportSectionPage.TopMargin));
			WriteLength(writer, reportSectionPage.BottomMargin, nameof(ReportSectionPage.BottomMargin));
			WriteLength(writer, reportSectionPage.LeftMargin, nameof(ReportSectionPage.LeftMargin));
			WriteLength(writer, reportSectionPage.RightMargin, nameof(ReportSectionPage.RightMargin));
			writer.WriteEndElement();
		}
	}
}
