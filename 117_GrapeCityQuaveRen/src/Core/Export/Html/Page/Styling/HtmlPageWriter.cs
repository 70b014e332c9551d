/*
 * Writes the fixed scaffolding of an HTML report page: the XHTML document and html element, the
 * head with title, styles and table-of-contents script, and the body with its report container.
 * Calls come in pairs. WriteDocumentStart opens html and WriteDocumentEnd closes it.
 * WriteBodyStart opens body, an optional tocTarget div and reportContainer, and WriteBodyEnd
 * closes them innermost first under matching conditions. A null HtmlSettings is treated as a full
 * document outside the web viewer. Document map output appears only on the last page.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Export.Html.Page.Styling
{
	internal static class HtmlPageWriter
	{
		/// <summary>
		/// In fragment mode no head is written at all. Styles are written inline unless a style
		/// stream is requested and the output is neither MHT nor a mail message; in that case only
		/// an import of StyleUri is written. The TOC script is added only when the ".TOC" entry has
		/// subtrees.
		/// </summary>
		internal static void WriteHead(IReport reportStart, IMetadataDictionary documentMapTop, HtmlPage context)
		{
			if (context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.Fragment)
				return;

			context.HeadWriter.StartElement("head");
			WriteTitle(context, reportStart.Name);
			// The compatibility meta element is written for default (null) settings and for MHT
			// output.
			if (context.MainContext.HtmlSettings == null || context.MainContext.HtmlSettings.MhtOutput)
				context.HeadWriter.StartElementWithPairs("meta", new[] { new KeyValuePair<string, string>("http-equiv", "X-UA-Compatible"), new KeyValuePair<string, string>("content", "IE=11") });
			if (context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.StyleStream && (!context.MainContext.HtmlSettings.MhtOutput && !context.MainContext.IsMailMessageMode))
			{
				context.WriteStyleImport(context.MainContext.StyleUri);
			}
			else
			{
				context.BeginStyleElement();
				context.MainContext.StyleManager.WriteStyles(reportStart, context.HeadWriter, context);
				if (context.MainContext.ContainsDocumentMap)
					context.HeadWriter.WriteRawContent(TableOfContentsRenderer.GetTocStyles());
				context.MainContext.CloseStyleWriter();
				context.EndStyleElement();
			}
			if (context.MainContext.ContainsDocumentMap && TableOfContentsRenderer.HasSubTrees(documentMapTop[".TOC"] as IMetadataDictionary))
			{
				context.HeadWriter.WriteRawContent(context.MainContext.DocumentMapRenderer.GetTocScript());
				context.HeadWriter.WriteEmptyLine();
			}
			context.HeadWriter.EndElement(); //head
			context.HeadWriter.WriteEmptyLine();
		}

		/// <summary>
		/// Closes reportContainer first, then tocTarget, then body, the reverse of the opening
		/// order. The conditions here must stay identical to those in WriteBodyStart and
		/// WriteDocumentMap, or the tags end up unbalanced.
		/// </summary>
		internal static void WriteBodyEnd(HtmlPage bodyContext)
		{
			bodyContext.BodyWriter.EndElement();
			if (bodyContext.MainContext.ContainsDocumentMap && bodyContext.IsPageLast && ((bodyContext.MainContext.HtmlSettings == null || !bodyContext.MainContext.HtmlSettings.PreviewSettings.WebViewer)))
				bodyContext.BodyWriter.EndElement();
			if (bodyContext.MainContext.HtmlSettings == null || !bodyContext.MainContext.HtmlSettings.Fragment)
				bodyContext.BodyWriter.EndElement();
		}

		internal static void WriteBodyStart(IMetadataDictionary documentMapTop, HtmlPage context)
		{
			if (context.MainContext.HtmlSettings == null || !context.MainContext.HtmlSettings.Fragment)
			{
				context.BodyWriter.StartElement("body");
				context.BodyWriter.AddAttribute("style", "margin:0;padding:0;");
			}
			WriteDocumentMap(documentMapTop, context);

			context.BodyWriter.StartDiv("id", "reportContainer");
			context.BodyWriter.AddAttribute("style", "background-color:white;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");
		}

		/// <summary>
		/// Only the last page carries the map. Outside the web viewer, the map is rendered into the
		/// body and a tocTarget div is left open for WriteBodyEnd to close. In the web viewer
		/// nothing is written; the entries are only registered as areas on the main context.
		/// </summary>
		private static void WriteDocumentMap(IMetadataDictionary documentMapTop, HtmlPage context)
		{
			if (!context.MainContext.ContainsDocumentMap || !context.IsPageLast)
				return;

			var documentMapStart = documentMapTop[".TOC"] as IMetadataDictionary;
			if (context.MainContext.HtmlSettings == null || !context.MainContext.HtmlSettings.PreviewSettings.WebViewer)
			{
				context.MainContext.DocumentMapRenderer.Render(documentMapStart, context.BodyWriter);
				context.BodyWriter.StartDiv("class", "tocTarget");
				context.BodyWriter.AddAttribute("style", "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");
				return;
			}
			AddDocumentMapAreas(documentMapStart, context.MainContext);
		}

		/// <summary>
		/// Walks the map depth-first, registering each entry before its children. A null dictionary
		/// adds nothing, and entries that are not dictionaries, or are empty, are registered but
		/// not descended into.
		/// </summary>
		private static void AddDocumentMapAreas(IMetadataDictionary metadata, IMainRenderContext context)
		{
			var metaDic = metadata;
			if (metaDic == null)
				return;

			foreach (IMetadataDictionaryEntry item in metaDic)
			{
				var metaChild = item as IMetadataDictionary;
				context.AddDocumentMapArea(item.LayoutArea, item.Name);
				if (metaChild != null && metaChild.Any())
					AddDocumentMapAreas(metaChild, context);
			}
		}

		/// <summary>
		/// Leaves the html element open; WriteDocumentEnd closes it.
		/// </summary>
		internal static void WriteDocumentStart(HtmlPage context)
		{
			context.PageWriter.WriteStartDocument();
			context.PageWriter.WriteDocType("html", "-//W3C//DTD XHTML 1.1//EN", "http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd", null);
			context.PageWriter.StartElement("html");
			context.PageWriter.AddAttribute("xmlns", "http://www.w3.org/1999/xhtml");
			context.PageWriter.AddAttribute("xml:lang", "en");
			context.PageWriter.WriteEmptyLine();

			context.PageWriter.WriteEmptyLine();
		}

		/// <summary>
		/// A missing context or page writer makes this a no-op.
		/// </summary>
		internal static void WriteDocumentEnd(HtmlPage context)
		{
			if (context == null || context.PageWriter == null)
				return;

			context.PageWriter.WriteEmptyLine();
			context.PageWriter.EndElement();
		}

		/// <summary>
		/// The title is HTML-encoded, so a report name containing &lt; or &amp; is written as
		/// entities.
		/// </summary>
		private static void WriteTitle(HtmlPage context, string title)
		{
			// <title> start tag
			context.HeadWriter.StartElement("title");
			context.HeadWriter.WriteEmptyLine();
			// report name
			context.HeadWriter.WriteRawLine(WebUtility.HtmlEncode(title));
			// </title> end tag
			context.HeadWriter.EndElement();
			context.HeadWriter.WriteEmptyLine();
		}

		/// <summary>
		/// The color is written as #RRGGBB, so R 255, G 0, B 128 gives "#FF0080". The font size is
		/// formatted with the invariant culture, so it always uses a dot as the decimal separator.
		/// When position is true the banner is placed relative to the flow; otherwise it is
		/// absolute at left and top. A z-index of 9999 keeps it above other content, and pre-line
		/// keeps the text's line breaks.
		/// </summary>
		internal static void WriteEvaluationBanner(float left, float top, float width, HtmlPage context, bool position)
		{
			var foreColor = context.EvaluationBanner.Color;
			var font = context.EvaluationBanner.Font;

			var text = context.EvaluationBanner.Text;
			context.BodyWriter.StartElement("div");
			context.BodyWriter.StartStyleAttribute();
			context.BodyWriter.WriteStyleValue("font-family", font.Family);
			context.BodyWriter.WriteStyleValue("color", string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}", foreColor.R, foreColor.G, foreColor.B));
			context.BodyWriter.WriteStyleValue("font-size", font.Size.ToString(CultureInfo.InvariantCulture) + "pt"); //NOTE: pt
			context.BodyWriter.WriteStyleValue("position", position ? "relative" : "absolute");
			context.BodyWriter.WriteStyleValue("left", HtmlStyleHelper.GetTranslatedLength(left, context.MainContext.Units));
			context.BodyWriter.WriteStyleValue("top", HtmlStyleHelper.GetTranslatedLength(top, context.MainContext.Units));
			context.BodyWriter.WriteStyleValue("width", HtmlStyleHelper.GetTranslatedLength(width, context.MainContext.Units));
			context.BodyWriter.WriteStyleValue("z-index", "9999");
			context.BodyWriter.WriteStyleValue("white-space", "pre-line");
			context.BodyWriter.EndStyleAttribute();
			context.BodyWriter.WriteRawLine(text);
			context.BodyWriter.EndElement();
		}
	}
}
