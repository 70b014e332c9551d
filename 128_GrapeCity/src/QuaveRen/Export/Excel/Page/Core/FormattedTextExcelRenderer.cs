namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Linq;
	using System.Text.RegularExpressions;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas;

	sealed class FormattedTextExcelRenderer : ReportItemExcelRenderer
	{
		const string WhitespaceRegEx = @"\s+";
		const string AnyTagRegEx = @"<[^>]*>";

		static readonly string[] TagsToStrip = { "head", "script", "style" };
		static readonly string[] SingleLinebreakTags = { "br", "li", "tr" };
		static readonly string[] DoubleLinebreakTags = { "p" };
		const string EnclosingTagRegEx = @"\s*<\s*{0}[^>]*>.*<\s*/\s*{0}\s*>\s*";
		const string OpeningTagRegEx = @"<\s*{0}[^>]*>";
		const string OpeningOrClosingTagRegEx = @"<\s*/?\s*{0}[^>]*>";
		const string CRLF = "\r\n";
		const string CrlfRegEx = @"(\s*\r\n){3}(\s*\r\n)+";

		/// <summary>
		/// Order matters. Stripped elements are removed with their content first. Then "br", "li"
		/// and "tr" opening tags become one line break, and "p" tags become two. All of this must
		/// run before AnyTagRegEx deletes the remaining tags.
		/// </summary>
		static readonly IList<TagReplaceInfo> TagReplaces = new[]
		                                                    {
			                                                    new TagReplaceInfo(TagsToStrip, EnclosingTagRegEx, string.Empty),
			                                                    new TagReplaceInfo(SingleLinebreakTags, OpeningTagRegEx, CRLF),
			                                                    new TagReplaceInfo(DoubleLinebreakTags, OpeningOrClosingTagRegEx, CRLF + CRLF)
		                                                    };

		public override void Render(ExcelRenderingContext context, ComponentRenderingArea componentRenderingArea, IReportItem reportItem)
		{
			var item = reportItem as IFormattedText;
			while (item != null && item.ParsedHtml != null)
			{
				var plainText = ConvertHtmlToPlainText(item.ParsedHtml.OuterXml);

				// Very approximated solution for the problem.
				// It calculates the height of the text via drawing it on prepared bitmap and obtaining metrics from the drawer.
				using (var bmp = new Bitmap(1, 1))
				using (var rgDrawer = Graphics.FromImage(bmp))
				{
					rgDrawer.PageUnit = GraphicsUnit.Pixel;

					// Calculate the measure string
					System.Drawing.SizeF measureResult;
					using (var measureFont = new Font(
						componentRenderingArea.Range.FontName,
						(float) componentRenderingArea.Range.FontSize + 1))
					{
						measureResult = rgDrawer.MeasureString(
							plainText,
							measureFont,
							(int) (componentRenderingArea.Range.PointsWidth / ExcelTemplateGenerator.TemplateGenerators.ReportItemTemplateGenerator.SingleUnitWidth * rgDrawer.DpiX));
					}

					// Store intermediate values for easier understanding of the further calculations
					var oneLineVerticalOffset = Utils.PixelsToVertical(1, rgDrawer.DpiY);
					var rangeVerticalOffset = componentRenderingArea.Range.PointsHeight;

					// Calculate the difference between the size of the text, and the size of the range
					// where the text is drawn.
					// The range height adjusting to text size is made via iterations.
					var remainingHeight = Utils.PixelsToVertical(measureResult.Height, rgDrawer.DpiY) - rangeVerticalOffset;

					// Each pass pushes the following content down one row and grows the range,
					// then subtracts the original range height. Example with a 15pt range and 40pt
					// of text: 25 remains, so it extends by 0; then 10 remains, so it extends by
					// 10; then -5 remains and the loop stops.
					while (remainingHeight >= oneLineVerticalOffset)
					{
						// Expand the range downward on the unit of one line
						componentRenderingArea.PushDown(componentRenderingArea, context, 1);
						componentRenderingArea.Range = componentRenderingArea.Range.ExtendBelow(
							remainingHeight > rangeVerticalOffset
								? 0
								: remainingHeight);

						// decrease the size diff by the checked and expanded range
						remainingHeight -= rangeVerticalOffset;
					}
				}
				// The value is set only after the range has grown, so it lands in the final range.
				componentRenderingArea.Range.SetValue(plainText);
				return;
			}
		}

		static string ConvertHtmlToPlainText(string xhtml)
		{
			// Whitespace, including source line breaks, is collapsed first. The only breaks left
			// are the ones tags produce, and the ".*" in EnclosingTagRegEx, which doesn't cross
			// line breaks, can then span a whole element.
			xhtml = Regex.Replace(xhtml, WhitespaceRegEx, " ");

			foreach (var tagReplace in TagReplaces)
			{
				foreach (var tagName in tagReplace.Tags)
				{
					xhtml = Regex.Replace(xhtml, string.Format(tagReplace.RegEx, tagName), tagReplace.ReplaceString, RegexOptions.IgnoreCase);
				}
			}

			xhtml = Regex.Replace(xhtml, AnyTagRegEx, string.Empty);
			xhtml = Regex.Replace(xhtml, CrlfRegEx, CRLF + CRLF + CRLF);
			// Entities are decoded only after tags are removed, so a decoded "<" is never taken
			// for a tag. Trim drops leading and trailing breaks.
			return HttpUtility.HtmlDecode(xhtml).Trim();
		}

		private struct TagReplaceInfo
		{
			public readonly string[] Tags;
			public readonly string RegEx;
			public readonly string ReplaceString;

			public TagReplaceInfo(string[] tags, string regEx, string replaceString)
			{
				Tags = tags;
				RegEx = regEx;
				ReplaceString = replaceString;
			}
		}
	}
}
