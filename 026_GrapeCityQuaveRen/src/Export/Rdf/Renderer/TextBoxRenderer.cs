/*
 * Renders a text box into an RDF page. Boxes with delayed content, cumulative values or delayed
 * visibility are queued on the context for later, with a zero-based page index. Other boxes are
 * drawn at once: background, background image, text produced by the item's text renderer, then
 * border. Font and colours are written to the page only when they differ from what the context
 * last recorded. RenderText resets spacing and angle and restores any vertical or shrink flag it
 * changed.
 */
using GrapeCity.QuaveRen.Document.Section;
using static GrapeCity.QuaveRen.Document.Section.TabStopsItem;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Export.Rdf.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.ToC;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;

using Page = GrapeCity.QuaveRen.Document.Section.Page;

namespace GrapeCity.QuaveRen.Export.Rdf.Renderer
{
   internal class TextBoxRenderer : ReportItemRenderer
   {
      /// <summary>
      /// Converts tab stop positions from twips to inches, so 720 twips becomes 0.5 inch.
      /// </summary>
      private const float TwipsPerInch = 1440f;

      public override ControlType GetControlType()
      {
         return ControlType.Textbox;
      }

      public override void RenderContents(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds)
      {
         ITextBox textbox = area.ReportItem as ITextBox;
         if ((textbox.Characteristics & (Characteristics.HasDelayedContent | Characteristics.IsCumulative | Characteristics.HasDelayedVisibility)) != 0)
         {
            context.DelayTextList.Add(new DelayedText(area.Page, area, bounds, textbox, area.Page.PageNumber - 1)); // Subtract 1 because report pages are 1-based while RDL pages are 0-based
         }
         else
         {
            Render(context, area, page, bounds, textbox, null);
         }
      }

      public bool IsVertical(IStyle style)
      {
         if (style == null)
            throw new ArgumentNullException(nameof(style));

         // Any writing mode other than lr-tb, compared case-insensitively, counts as vertical; so
         // does a null writing mode.
         return !string.Equals(style.WritingMode, "lr-tb", StringComparison.InvariantCultureIgnoreCase);
      }

      public virtual void Render(RdfRenderContext context, ILayoutArea area, Page page, RectangleF bounds, ITextBox textbox, IBookmarkService bookmarkService)
      {
         IStyle arStyle = area.GetStyle();

         Color backcolor = arStyle.BackgroundColor.GetColor();
         if (context.BackColor != backcolor)
         {
            context.BackColor = backcolor;
            page.BackColor = backcolor;
         }

         if (backcolor != Color.Transparent && backcolor != Color.Empty && bounds.Height != 0)
            page.FillRect(bounds);

         RenderBackgroundImage(area, page, bounds);

         var str = new System.IO.StringWriter();
         context.RenderersFactory.GetRenderer<ITextRenderer>(textbox).Render(str, area, bookmarkService);
         string contentValue = str.ToString();
         // With ExcelBorders set, an empty value becomes a single space, so RenderText still runs
         // for that box.
         if (context.ExcelBorders && string.IsNullOrEmpty(contentValue))
            contentValue = " ";

         // A font is built and set only when none is cached or the cached font differs from the
         // style.
         if (context.Font == null || !Utils.FontEquals(context.Font, arStyle))
         {
            FontEx font = arStyle.GetFont();
            context.Font = font;
            page.Font = font.Font;
         }

         var action = textbox.Action;
         string hyperlink = action != null && action.ActionType == ActionType.HyperLink ? action.HyperLink : null;
         // Text is drawn when there is content or a hyperlink; the border is drawn in either case.
         if (!string.IsNullOrEmpty(contentValue) || hyperlink != null)
            RenderText(context, page, bounds, textbox, contentValue, hyperlink);

         RenderBorder(context, area, page, bounds);
      }

      private void RenderText(RdfRenderContext context, Page page, RectangleF bounds, ITextBox textbox, string contentValue, string hyperlink)
      {
         IStyle style = textbox.Style;
         bool isContentVertical = IsVertical(style);

         Color textColor = style.Color.ToColor(Color.Black);
         if (context.ForeColor != textColor)
         {
            context.ForeColor = textColor;
            page.ForeColor = textColor;
         }

         // Format information is written only when TextInfoItem.Create returns an item for this
         // format, value and culture.
         TextInfoItem info = TextInfoItem.Create(style.Format, textbox.Value, GetCulture(style.Language), null);
         if (info != null)
            page.WriteTextInfo(info);

         try
         {
            // A wrap mode string that does not parse falls back to WordWrap.
            page.WrapMode = (WrapMode)Enum.Parse(typeof(WrapMode), style.WrapMode, true);
         }
         catch (ArgumentException)
         {
            page.WrapMode = WrapMode.WordWrap; // default
         }

         // Only the exact value "RTL" turns on right-to-left.
         page.RightToLeft = style.Direction == "RTL";

         // Vertical text keeps the page's previous alignment and character spacing.
         if (!isContentVertical)
         {
            page.TextAlignment = Utils.GetTextAlign(style.TextAlign, textbox.Value);
            page.VerticalTextAlignment = (VerticalTextAlignment)Enum.Parse(typeof(VerticalTextAlignment), style.VerticalAlign, true);
            page.CharacterSpacing = style.CharacterSpacing.ToInches();
         }

         if (page.TextAlignment == TextAlignment.Justify)
            page.TextJustify = Utils.GetTextJustity(style.TextJustify);
         // The angle is converted to tenths of a degree in the opposite direction: 90 gives (360 −
         // 90) % 360 × 10 = 2700, and 0 gives 0.
         page.TextAngle = (int)Math.Round((360f - textbox.Style.Angle) % 360 * 10);
         page.LineSpacing = style.LineSpacing.ToInches();
         // Tab stops are reassigned when the text box has some or the page still holds some, so a
         // box without tab stops clears those left by an earlier box.
         if (textbox.TabStops.Count != 0 || page.TabStops.Count() != 0)
         {
            page.TabStops = textbox.TabStops.Select(t => GrapeCity.QuaveRen.Document.Section.TabStopsItem.TabStop.Create(t.Position.ToTwips() / TwipsPerInch, t.LeadingChar, (TabStopTypes)(byte)t.Type)).ToArray();
         }

         var actualContentRect = bounds;
         Utils.ApplyPadding(style, ref actualContentRect);

         bool forceShrink = textbox.Style.ShrinkToFit && !isContentVertical;
         TextRenderHint oldHint = page.TextRenderHint;
         if (forceShrink)
            page.TextRenderHint |= TextRenderHint.Autoshrink;

         bool oldTextVertical = page.VerticalText;
         if (isContentVertical)
            page.VerticalText = isContentVertical;

         // Justified text is passed as one unwrapped string; other text is split into lines by the
         // context within the padded rectangle.
         string[] wrappedString = page.TextAlignment == TextAlignment.Justify ? new string[] { contentValue } : context.FormatText(page, contentValue, actualContentRect);
         if (hyperlink != null)
            page.DrawText(wrappedString, actualContentRect, hyperlink);
         else
            page.DrawText(wrappedString, actualContentRect);

         if (forceShrink)
            page.TextRenderHint = oldHint;

         // Spacing and angle are reset to zero rather than restored, so later renderers start from
         // these values.
         page.CharacterSpacing = 0;
         page.LineSpacing = 0;
         page.TextAngle = 0;
         if (isContentVertical)
            page.VerticalText = oldTextVertical;
      }

      private static CultureInfo GetCulture(string language)
      {
         // A missing or unknown language falls back to the current culture.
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
