using System.Globalization;
using System.Text;
using GrapeCity.QuaveRen.Export.Word.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Export.Word.Page.Renderers
{
	/// <summary>
	/// Renders text items (text boxes, table of contents entries, and check boxes through
	/// <see cref="CheckBoxRenderer"/>) as VML text boxes placed on the page (written from its
	/// callers): the shape carries the position, size, fill and border, its text box the paddings
	/// and a paragraph of the item's text.
	/// </summary>
	internal class TextBoxRenderer : ReportItemRenderer
	{
		protected WordRendererContext _context;
		protected WordHtmlWriter _htmlWriter;
		protected ILayoutArea _layoutArea;

		public TextBoxRenderer()
		{
			ShapeIdPrefix = "_x0000_tb";
			ShapeIdNumber = 1;
		}

		/// <summary>The shapes' id prefix, numbered from <see cref="ShapeIdNumber"/> on.</summary>
		protected string ShapeIdPrefix { get; set; }

		protected int ShapeIdNumber { get; set; }

		public override void Render(ILayoutArea layoutArea, WordRendererContext context)
		{
			RenderWithId(layoutArea, context, ShapeIdPrefix + ShapeIdNumber.ToString(CultureInfo.InvariantCulture));
			ShapeIdNumber++;
		}

		/// <summary>Renders the text box as the shape of the given id.</summary>
		public void RenderWithId(ILayoutArea layoutArea, WordRendererContext context, string id)
		{
			_layoutArea = layoutArea;
			_context = context;
			_htmlWriter = context.WordHtmlWriter;
			var item = layoutArea.ReportItem ?? GetReportItem(layoutArea);
			var style = layoutArea.GetStyle();

			_htmlWriter.WriteBeginTag("v:rect");
			_htmlWriter.WriteAttribute("id", id);
			_htmlWriter.WriteStyle(GetLocationStyle(layoutArea, context) + GetSizeStyle(layoutArea));
			var imgKey = context.ImageManager.GetBackgroundImageKey(layoutArea, context);
			RenderBackgroundColor(_htmlWriter, Utils.GetCSSColor(style.BackgroundColor), !string.IsNullOrEmpty(imgKey));
			var defaultBorder = UseDefaultBorder(style);
			if (defaultBorder)
			{
				RenderBorder(_htmlWriter, style, true);
			}
			else
			{
				_htmlWriter.WriteAttribute("stroked", "f");
			}
			RenderBackgroundImage(imgKey, layoutArea, context);
			_htmlWriter.CloseTag();

			_htmlWriter.WriteBeginTag("v:textbox");
			_htmlWriter.WriteAttribute("inset", Paddings);
			_htmlWriter.CloseTag();
			_htmlWriter.WriteBeginTag("div");
			_htmlWriter.CloseTag();
			RenderParagraph(item);
			_htmlWriter.WriteEndTag("div");
			_htmlWriter.WriteEndTag("v:textbox");
			_htmlWriter.WriteEndTag("v:rect");
			_htmlWriter.WriteLine();

			if (!defaultBorder)
			{
				RenderGroupBorder(layoutArea, _htmlWriter, style, GetLocationStyle(layoutArea, context) + GetSizeStyle(layoutArea));
			}
		}

		private void RenderParagraph(IReportItem item)
		{
			var text = Utils.GetTextBoxValue(_layoutArea, _context.RenderersFactory, _context.BookmarkService);
			var empty = string.IsNullOrEmpty(text);
			_htmlWriter.WriteBeginTag("p");
			var paragraphStyle = new StringBuilder("margin:0pt;");
			if (!empty)
			{
				paragraphStyle.AppendFormat("text-align:{0};", TextAlign);
				paragraphStyle.Append(GetParagraphStyle(item.Style, _context.MetricsProvider));
			}
			_htmlWriter.WriteStyle(paragraphStyle.ToString());
			_htmlWriter.CloseTag();

			_htmlWriter.WriteBeginTag(DefaultWrapperTag);
			_htmlWriter.WriteStyle(GetTextStyle(item, empty));
			_htmlWriter.CloseTag();
			WriteTocBookmark(_context, _layoutArea);
			_htmlWriter.WriteBookmark(item.Bookmark);
			var linked = _htmlWriter.WriteBeginHref(Utils.GetActionLink(item.Action));
			var tokens = text.Split('\t');
			for (var index = 0; index < tokens.Length; index++)
			{
				_htmlWriter.Write(tokens[index]);
				if (index < tokens.Length - 1)
				{
					_htmlWriter.WriteCharEntity('\t');
				}
			}
			if (linked)
			{
				_htmlWriter.WriteEndHref();
			}
			_htmlWriter.WriteEndTag(DefaultWrapperTag);
			_htmlWriter.WriteEndTag("p");
		}

		/// <summary>The VML text box inset: the item's paddings, left, top, right, bottom.</summary>
		protected virtual string Paddings
		{
			get
			{
				var style = _layoutArea.GetStyle();
				return string.Format(CultureInfo.InvariantCulture, "{0},{1},{2},{3}",
					Length.FromTwips(style.PaddingLeft.ToTwips(), Length.Unit.Points),
					Length.FromTwips(style.PaddingTop.ToTwips(), Length.Unit.Points),
					Length.FromTwips(style.PaddingRight.ToTwips(), Length.Unit.Points),
					Length.FromTwips(style.PaddingBottom.ToTwips(), Length.Unit.Points));
			}
		}

		protected virtual string TextAlign
		{
			get
			{
				var item = _layoutArea.ReportItem ?? GetReportItem(_layoutArea);
				return Utils.GetTextAlign(item.Style.TextAlign, item.Style.Direction, (item as ITextItem)?.Value);
			}
		}
	}
}
