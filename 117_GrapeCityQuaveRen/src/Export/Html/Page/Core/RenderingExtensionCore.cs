/*
 * Writes the page-level HTML frame around rendered report content: the XHTML document start, the
 * head with title, styles and document map script, the body and reportContainer div, and the
 * matching closing tags. Every method writes through the writers of one PageRenderingContext, and
 * null HtmlSettings is treated as full document output outside the web viewer. The close methods
 * mirror the open ones, so the same settings and IsPageLast value must hold for both or end tags
 * will not match their begin tags.
 */
using GrapeCity.QuaveRen.Core.Export.Html.Page;
using GrapeCity.QuaveRen.Core.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Html.Page.Core.HtmlRenderers;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using System.Linq;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core
{
	internal static class RenderingExtensionCore
	{
		#region Header & Footer

		/// <summary>
		/// A fragment gets no head at all. The X-UA-Compatible meta is written when there are no
		/// settings or for MHT output.
		/// </summary>
		internal static void WriteHead(IReport report, IMetadataDictionary metadataRoot, PageRenderingContext context)
		{
			if (context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.Fragment)
				return;
			context.HeadWriter.RenderBeginTag("head");
			WriteTitle(context, report.Name);
			if (context.MainContext.HtmlSettings == null || context.MainContext.HtmlSettings.MhtOutput)
			{
				context.HeadWriter.WriteCustomTag("meta",
					new KeyValuePair<string, string>("http-equiv", "X-UA-Compatible"),
					new KeyValuePair<string, string>("content", "IE=11"));
			}
			// An external stylesheet link is used only with StyleStream on, non-MHT output and
			// outside mail message mode; otherwise styles, plus TOC styles when there is a
			// document map, are written inline and the style writer is closed.
			if (context.MainContext.HtmlSettings != null && context.MainContext.HtmlSettings.StyleStream && !context.MainContext.HtmlSettings.MhtOutput && !context.MainContext.IsMailMessageMode)
			{
				context.WriteImportedStyle(context.MainContext.StyleUri);
			}
			else
			{
				context.WriteStyleOpenTag();
				context.MainContext.StyleManager.WriteStyles(report,
															 context.HeadWriter,
															 context);
				if (context.MainContext.ContainsDocumentMap)
					context.HeadWriter.Write(DocumentMapHtmlRenderer.GetTocStyles());
				context.MainContext.CloseStyleWriter();
				context.WriteStyleEndTag();
			}

			// The TOC script is added only when the .TOC entry has subtrees.
			if (context.MainContext.ContainsDocumentMap && DocumentMapHtmlRenderer.HasSubTrees(metadataRoot[".TOC"] as IMetadataDictionary))
			{
				context.HeadWriter.Write(context.MainContext.DocumentMapRenderer.GetTocScript());
				context.HeadWriter.WriteLine();
			}
			context.HeadWriter.RenderEndTag();
			context.HeadWriter.WriteLine();
		}

		/// <summary>
		/// The first end tag closes reportContainer; the second, under the same condition under
		/// which WriteTocDiv opens tocTarget, closes that div; the last closes body unless output
		/// is a fragment.
		/// </summary>
		internal static void CloseReportContainerDiv(PageRenderingContext context)
		{
			context.BodyWriter.RenderEndTag();
			if (context.MainContext.ContainsDocumentMap && context.IsPageLast && (context.MainContext.HtmlSettings == null || !context.MainContext.HtmlSettings.PreviewSettings.WebViewer))
			{
				context.BodyWriter.RenderEndTag();
			}

			if (context.MainContext.HtmlSettings == null || !context.MainContext.HtmlSettings.Fragment)
				context.BodyWriter.RenderEndTag();
		}

		/// <summary>
		/// Writes the reportContainer DIV opening tag along with the BODY opening tag, if appropriate.
		/// </summary>
		internal static void OpenReportContainerDiv(IMetadataDictionary metadataRoot, PageRenderingContext context)
		{
			if (context.MainContext.HtmlSettings == null || !context.MainContext.HtmlSettings.Fragment)
			{
				context.BodyWriter.RenderBeginTag("body");
				context.BodyWriter.AddAttribute("style", "margin:0;padding:0;");
			}

			// The TOC markup comes before reportContainer opens, so on the last page the container
			// nests inside tocTarget.
			WriteTocDiv(metadataRoot, context);
			context.BodyWriter.WriteCustomDivTag("id", "reportContainer");
			context.BodyWriter.AddAttribute("style", "background-color:white;box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");
		}

		/// <summary>
		/// Acts only on the last page of a report with a document map; outside the web viewer it
		/// writes the TOC and opens the tocTarget div, in the web viewer it only registers the map
		/// entries with the main context.
		/// </summary>
		private static void WriteTocDiv(IMetadataDictionary metadataRoot, PageRenderingContext context)
		{
			if (!(context.MainContext.ContainsDocumentMap && context.IsPageLast))
				return;

			var tocRoot = metadataRoot[".TOC"] as IMetadataDictionary;
			if (context.MainContext.HtmlSettings == null || !context.MainContext.HtmlSettings.PreviewSettings.WebViewer)
			{
				context.MainContext.DocumentMapRenderer.Render(tocRoot, context.BodyWriter);
				context.BodyWriter.WriteCustomDivTag("class", "tocTarget");
				context.BodyWriter.AddAttribute("style", "box-sizing:border-box;-moz-box-sizing:border-box;-webkit-box-sizing:border-box;");
			}
			else
			{
				FillDocumentMap(tocRoot, context.MainContext);
			}
		}

		/// <summary>
		/// Depth first: each entry is registered before its children, so the order follows the
		/// tree. A null dictionary adds nothing.
		/// </summary>
		private static void FillDocumentMap(IMetadataDictionary entry, IHtmlRenderingExtensionContextInternal context)
		{
			if (entry == null)
				return;
			foreach (IMetadataDictionaryEntry subEntry in entry)
			{
				IMetadataDictionary childTree = subEntry as IMetadataDictionary;
				context.AddDocumentMapArea(subEntry.LayoutArea, subEntry.Name);
				if (childTree != null && childTree.Any())
				{
					FillDocumentMap(childTree, context);
				}
			}
		}

		/// <summary>
		/// The html element opened here stays open until WriteClosingHtmlTag ends it.
		/// </summary>
		internal static void WriteOpeningTags(PageRenderingContext context)
		{
			context.PageWriter.WriteStartDocument();
			context.PageWriter.WriteDocType("html",
				"-//W3C//DTD XHTML 1.1//EN",
				"http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd",
				null);
			context.PageWriter.RenderBeginTag("html");
			context.PageWriter.AddAttribute("xmlns", "http://www.w3.org/1999/xhtml");
			context.PageWriter.AddAttribute("xml:lang", "en");
			context.PageWriter.WriteLine();
			context.PageWriter.WriteLine();
		}

		internal static void WriteClosingHtmlTag(PageRenderingContext context)
		{
			// A null context or page writer results in nothing being written.
			if (context == null || context.PageWriter == null) return;
			context.PageWriter.WriteLine();
			context.PageWriter.RenderEndTag();
		}

		private static void WriteTitle(PageRenderingContext context, string title)
		{
			context.HeadWriter.RenderBeginTag("title");
			context.HeadWriter.WriteLine();
			context.HeadWriter.WriteLine(title);
			context.HeadWriter.RenderEndTag();
			context.HeadWriter.WriteLine();
		}

		#endregion

		#region Helpers

		internal static void RenderEval(float left, float top, float width, PageRenderingContext context, bool relativePosition)
		{
			var color = context.EvaluationBanner.Color;
			var font = context.EvaluationBanner.Font;

			var msg = context.EvaluationBanner.Text;
			context.BodyWriter.RenderBeginTag("div");
			context.BodyWriter.BeginStyleAttribute();
			context.BodyWriter.AddStyleValue("font-family", font.Family);
			// The colour becomes a six digit hex value; R 255, G 0, B 0 gives #FF0000.
			context.BodyWriter.AddStyleValue("color", $"#{color.R:X2}{color.G:X2}{color.B:X2}");
			context.BodyWriter.AddStyleValue("font-size", font.Size.ToString() + "pt");
			context.BodyWriter.AddStyleValue("position", relativePosition ? "relative" : "absolute");
			context.BodyWriter.AddStyleValue("left", HtmlUtils.GetTranslatedLength(left, context.MainContext.Units));
			context.BodyWriter.AddStyleValue("top", HtmlUtils.GetTranslatedLength(top, context.MainContext.Units));
			context.BodyWriter.AddStyleValue("width", HtmlUtils.GetTranslatedLength(width, context.MainContext.Units));
			// The high z-index keeps the banner above page content, and pre-line keeps the line
			// breaks in its text.
			context.BodyWriter.AddStyleValue("z-index", "9999");
			context.BodyWriter.AddStyleValue("white-space", "pre-line");
			context.BodyWriter.EndStyleAttribute();
			context.BodyWriter.WriteLine(msg);
			context.BodyWriter.RenderEndTag();
		}

		#endregion
	}
}
