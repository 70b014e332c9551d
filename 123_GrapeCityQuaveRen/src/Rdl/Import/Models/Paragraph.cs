/*
 * Holds one paragraph's layout settings and its text runs. HtmlWriter treats ListLevel 0 as not in
 * a list, and reads ListStyle "Bulleted", "Numbered" or empty as the kind of list.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Rdl.Import.Models
{
	internal class Paragraph
	{
		public Style Style; // Should have only styles available in HTML Read Only RTE
		public int ListLevel;
		public string ListStyle;
		public Length Width;
		public Length LineHeight;
		public Length HangingIndent;
		public Length LeftIndent;
		public Length RightIndent;
		public Length SpaceBefore;
		public Length SpaceAfter;
		public List<TextRun> TextRuns = new List<TextRun>();
	}
}
