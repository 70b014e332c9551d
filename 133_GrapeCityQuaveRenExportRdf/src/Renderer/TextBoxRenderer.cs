/*
 * Renders text boxes onto an RDF page. RenderContents draws at once unless the text box shows a
 * page number, total pages or overflow. In those cases it queues a DelayedText in the context to
 * be drawn later. Render fills the background, draws any background image, renders the text
 * through the text renderer into a string, updates the cached font, and calls RenderText and then
 * draws the border. RenderText copies style settings into the page's persistent text state, lays
 * the text out with the page's layout service, and then draws the resulting lines.
 */
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using ITextBox = GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITextBox;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
    internal class TextBoxRenderer : ReportItemRenderer
    {
        /// <summary>
        /// Converts tab stop positions from twips; for example, 720 twips becomes 0.5 in.
        /// </summary>
        const float TwipsPerInch = 1440f;
        public override ControlType GetControlType()
        {
            return ControlType.TextBox;
        }

        public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
        {
            var textbox = area.ReportItem as ITextBox;
            // Requires the report item to be an ITextBox. A box with none of the three
            // characteristic flags is drawn immediately, without a bookmark service.
            if ((textbox.Characteristics & (TextBoxCharacteristics.PageNumber | TextBoxCharacteristics.TotalPages | TextBoxCharacteristics.OverFlow)) == 0)
                Render(context, area, page, bounds, textbox, null);
            else
            {
                // The last argument is a zero-based page index; page 3 gives 2.
                context.DelayTextList.Add(new DelayedText(area.Page, area, bounds, textbox, area.Page.PageNumber - 1));
            }
        }

        /// <summary>
        /// Any writing mode other than "lr-tb" (compared case-insensitively), including null or
        /// empty, counts as vertical.
        /// </summary>
        public bool IsVertical(IStyle style)
        {
            if (style == null)
                throw new ArgumentNullException(nameof(style));
            return !string.Equals(style.WritingMode, "lr-tb", StringComparison.InvariantCultureIgnoreCase);
        }

        public virtual void Render(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds, ITextBox textbox, IBookmarkService bookmarkService)
        {
            var style = area.GetStyle();

            var backColor = Utils.GetColor(style.BackgroundColor);
            if (context.BackColor != backColor)
            {
                context.BackColor = backColor;
                page.BackColor = backColor;
            }

            if (backColor != Color.Transparent && backColor != Color.Empty && bounds.Height != 0)
                page.FillRect(bounds);

            RenderBackgroundImage(area, page, bounds, context.RenderersFactory.GetRenderer<IImageRenderer>(area.ReportItem));

            var textWriter = new StringWriter();
            context.RenderersFactory.GetRenderer<ITextRenderer>(textbox).Render(textWriter, area, bookmarkService);
            var contentValue = textWriter.ToString();

            // In Excel-borders mode, empty content becomes one space so the text path still runs.
            if (context.ExcelBorders && string.IsNullOrEmpty(contentValue))
                contentValue = " ";

            // The font is rebuilt when none is cached or the cached one differs from the style.
            // The context and the page get the same font.
            if (context.Font == null || context.Font != null && !Utils.FontEquals(context.Font, style))
            {
                var font = Utils.GetFont(style);
                context.Font = font;
                page.Font = font.Font;
            }

            var action = area.GetAction();
            // Only Link actions yield a hyperlink. Text is drawn if the content is non-empty or a
            // hyperlink exists, so a link with empty text still draws.
            var hyperlink = action != null && action.ActionType == ActionType.Link ? action.HyperLink : null;


            if (!string.IsNullOrEmpty(contentValue) || hyperlink != null)
            {
                RenderText(context, page, bounds, textbox, contentValue, hyperlink);
            }

            RenderBorder(context, area, page, bounds);
        }

        private void RenderText(RdfRenderContext context, Page page, RectangleF bounds, ITextBox textbox, string contentValue, string hyperlink)
        {
            var itemStyle = textbox.Style;
            var vertical = IsVertical(itemStyle);

            // A missing color falls back to black.
            var foreColor = itemStyle.Color.ToColor(Color.Black);
            if (context.ForeColor != foreColor)
            {
                context.ForeColor = foreColor;
                page.ForeColor = foreColor;
            }

            // A text info record is written only when Create returns one.
            var textInfoItem = Document.Section.TextInfoItem.Create(itemStyle.Format, textbox.Value, GetCulture(itemStyle.Language), null);
            if (textInfoItem != null)
                page.WriteTextInfo(textInfoItem);

            try
            {
                // An unknown wrap mode name falls back to WordWrap. A null name is also caught,
                // because ArgumentNullException derives from ArgumentException.
                page.WrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), itemStyle.WrapMode, true);
            }
            catch (ArgumentException)
            {
                page.WrapMode = WrapMode.WordWrap;
            }

            page.RightToLeft = itemStyle.Direction == "RTL";
            page.TextAlignment = Utils.GetTextAlign(itemStyle.TextAlign, textbox.Value);
            // Unlike the wrap mode, an unrecognized vertical alignment name is not caught here and
            // propagates.
            page.VerticalTextAlignment = (VerticalTextAlignment)Enum.Parse(typeof(VerticalTextAlignment), itemStyle.VerticalAlign, true);
            page.CharacterSpacing = itemStyle.CharacterSpacing.ToInches();
            if (page.TextAlignment == TextAlignment.Justify)
                page.TextJustify = Utils.GetTextJustity(itemStyle.TextJustify);
            // The angle is stored in tenths of a degree and mirrored: 30 degrees gives 3300, 0
            // gives 0 and -30 gives 300.
            page.TextAngle = (int)Math.Round(((360 - textbox.Style.Angle) % 360) * 10);
            page.LineSpacing = itemStyle.LineSpacing.ToInches();

            // The tab stops are replaced when this box has any or the page still holds some. A box
            // without tab stops therefore clears those left by the previous box.
            if (textbox.TabStops.Count != 0 || page.TabStops.Count() != 0)
            {
                page.TabStops = textbox.TabStops.Select(t =>
                        (Document.Section.TabStopsItem.TabStop.Create(t.Position / TwipsPerInch, t.LeadingChar, (Document.Section.TabStopsItem.TabStopTypes) (byte) t.Type)))
                    .ToArray();
            }

            // Layout width and the drawing rectangle both use the bounds shrunk by the style's
            // padding.
            var padding = bounds;
            Utils.ApplyPadding(itemStyle, ref padding);

            var textRenderHint = page.TextRenderHint;
            // NoMeasure is OR-ed in, so the other hint flags already on the page are kept.
            textRenderHint |= TextRenderHint.NoMeasure;
            page.TextRenderHint = textRenderHint;

            page.VerticalText = vertical;

            // The layout reads the page state set above, so those assignments must happen before
            // this call.
            var result = page.TextLayoutService.Layout(contentValue, page.Font, padding.Width,
                new Core.Document.TextLayoutParams()
                {
                    Padding = page.Padding,
                    CharacterSpacing = page.CharacterSpacing,
                    EnableKinsoku = true,
                    HorizontalAlignment = page.TextAlignment,
                    IsRtl = page.RightToLeft,
                    IsVertical = page.VerticalText,
                    LineSpacing = page.LineSpacing,
                    MultiLine = true, // required for word-wrap
                    TextAngle = (float) ((-page.TextAngle) / 10), // -360..0 => 360..0 => 0..360
                    TextJustify = page.TextJustify,
                    VerticalAlignment = page.VerticalTextAlignment,
                    WrapMode = page.WrapMode
                });
            var text = result.Strings;
            string[] virtualText = null;
            if (page.TextAlignment == TextAlignment.Justify)
            {
                // lines with spaces are justified, lines without spaces are not (e.g. the ending line)
                // so we need virtual line breaks to force the non-spaced sections to be justified
                virtualText = text;
                text = result.LogicalStrings ?? result.Strings;
            }
            // Both overloads get the same lines and virtual lines; only the hyperlink differs.
            if (hyperlink != null)
                page.DrawTextFallback(text, padding.Left, padding.Top, padding.Width, padding.Height, hyperlink, virtualText);
            else
                page.DrawTextFallback(text, padding.Left, padding.Top, padding.Width, padding.Height, virtualText);
        }

        /// <summary>
        /// Null, empty or unknown culture names fall back to the current culture.
        /// CultureNotFoundException derives from ArgumentException, so it is caught.
        /// </summary>
        private static CultureInfo GetCulture(string language)
        {
            if (string.IsNullOrEmpty(language))
                return CultureInfo.CurrentCulture;

            try
            {
                return CultureInfo.GetCultureInfo(language);
            }
            catch (ArgumentException)
            {
                return CultureInfo.CurrentCulture;
            }
        }
    }
}
