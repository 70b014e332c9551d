/*
 * Measures text content ranges for layout and answers the per-range questions it asks: whether a
 * range may wrap, grow, shrink or shrink to fit, whether it can be cached or is vertical, and how
 * to split or shift it. Measure turns a range's unscaled bounds into a text area by removing
 * padding, borders and any interactivity icon space. It measures with the root provider using the
 * style's font and string format, then adds the margins back and corrects for rotation. Its result
 * is the int-based TextMetrics declared here, and IsFailed recognises the void result Measure
 * gives when no vertical room is left.
 */
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Image;
using GrapeCity.QuaveRen.Rendering.Text;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Tools;
using static GrapeCity.QuaveRen.Layout.Devices;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Layout
{
  /// <summary>
  /// Device properties needed for text layout.
  /// </summary>
  internal struct DeviceCaps
  {
    /// <summary>
    /// These flags are passed to Utils.InteractivityIconPadding when Measure sizes a range that
    /// starts at position 0.
    /// </summary>
    public readonly bool SupportsInteractivity;
    public readonly bool SupportsInteractiveSorting;

    public DeviceCaps(bool supportsInteractivity, bool supportsInteractiveSorting)
    {
      SupportsInteractivity = supportsInteractivity;
      SupportsInteractiveSorting = supportsInteractiveSorting;
    }
  }

  /// <summary>
  /// Measure fills Width and Height rounded up to whole numbers; Fitted is true when every
  /// character except trailing whitespace fit.
  /// </summary>
  internal struct TextMetrics
  {
    public readonly int Width;
    public readonly int Height;
    public readonly int CharactersFitted;
    public readonly int LinesFilled;
    public readonly bool Fitted;

    public TextMetrics(int width, int height, int charactersFitted, int linesFilled, bool fitted)
    {
      Width = width;
      Height = height;
      CharactersFitted = charactersFitted;
      LinesFilled = linesFilled;
      Fitted = fitted;
    }
  }

  internal static class TextLayoutExtensions
  {
    /// <summary>
    /// Split textcontentrange into two at point where charactersFit characters fit with respect to horizontal offset.
    /// </summary>
    public static ITextContentRange[] Split(this ITextContentRange range, int charactersFit)
    {
      // The fitted part runs from StartPosition up to but not including endPosition, and the
      // remainder starts there with -1 as its end. Example: start 10 with charactersFit 4 gives 10
      // to 14 and a remainder from 14. Both parts keep the source's horizontal offset and ScaleX.
      int endPosition = range.StartPosition + charactersFit;
      ITextContentRange fitted = new TextContentRange(range, range.HorizontalOffset, range.StartPosition, endPosition, false, range.ScaleX);
      ITextContentRange remainder = new TextContentRange(range, range.HorizontalOffset, endPosition, -1, false, range.ScaleX);
      return new ITextContentRange[] { fitted, remainder };
    }

    public static ITextContentRange Offset(this ITextContentRange range, int offset)
    {
      // A zero offset returns the same instance rather than a new range.
      return offset != 0 ?
        new TextContentRange(range, range.HorizontalOffset + offset, range.StartPosition, range.EndPosition, false, range.ScaleX) :
        range;
    }

    /// <summary>
    /// Check if text measurements can be cached.
    /// </summary>
    public static bool CanCacheTextMeasurement(this ITextContentRange range)
    {
      // Owners that are not textboxes never qualify.
      ITextBox textBox = range.Owner as ITextBox;
      return
        textBox != null &&
        textBox.Characteristics == Characteristics.Default &&
        !textBox.ShrinkToFit &&
        !range.IsVertical();
    }

    public static bool CanWrap(this ITextContentRange range)
    {
      IReportItem reportItem = range.Owner;
      // Any WrapMode other than NoWrap, in any letter case and including null, allows wrapping.
      return !String.Equals(reportItem.Style.WrapMode, "NoWrap", StringComparison.InvariantCultureIgnoreCase);
    }

    public static bool CanGrow(this ITextContentRange range)
    {
      ITextBox textItem = range.Owner as ITextBox;
      return textItem != null && textItem.CanGrow;
    }

    public static bool CanShrink(this ITextContentRange range)
    {
      // Shrink-to-fit takes precedence, so a textbox with both flags does not count as shrinkable.
      ITextBox textItem = range.Owner as ITextBox;
      return
        textItem != null &&
        textItem.CanShrink &&
        !range.ShrinkToFit();
    }

    public static bool ShrinkToFit(this ITextContentRange range)
    {
      // Vertical ranges never shrink to fit.
      ITextBox textItem = range.Owner as ITextBox;
      return
        textItem != null &&
        textItem.ShrinkToFit &&
        !range.IsVertical();
    }

    /// <summary>
    /// Check if this range has vertical text orientation.
    /// </summary>
    public static bool IsVertical(this ITextContentRange range)
    {
      return String.Equals(range.Owner.Style.WritingMode, "tb-rl", StringComparison.InvariantCultureIgnoreCase);
    }

    /// <summary>
    /// Determine if the range cannot grow and is too small to hold anything beyond its vertical padding.
    /// </summary>
    public static bool IsWorkspaceVoid(this ITextContentRange range)
    {
      Debug.Assert(!range.IsVertical());

      IStyle style = range.Owner.Style;
      if (style == null)
        throw new InvalidOperationException();

      // Example: top and bottom padding of 3 each against a height of 6 leaves no room, so the
      // range is void unless it can grow.
      var noSpaceForText =
        style.PaddingTop.ToLayoutUnits() +
        style.PaddingBottom.ToLayoutUnits() >= range.Height;
      return !range.CanGrow() && noSpaceForText;
    }

    /// <summary>
    /// Empty but valid content range (including padding, if any)
    /// </summary>
    public static ITextContentRange ToEmpty(this ITextContentRange range)
    {
        return TextFragment.EmptyRange(range.Owner, range.Width, range.Height);
    }

    /// <summary>
    /// Returns the size the text takes with padding and borders, plus how many characters and lines
    /// fit in boundWidth by boundHeight; minHeight decides whether vertically angled text stays
    /// vertical.
    /// </summary>
    public static TextMetrics Measure(this ITextContentRange range, string contentText, float boundWidth, float boundHeight,
                                        float minHeight, DeviceCaps caps, ITextMetricsProvider rootProvider, bool ignorePadding = false)
    {
      ITextItem textItem = range.Owner as ITextItem;

      if (textItem == null)
        throw new InvalidOperationException("Invalid ITextItem for IContentRange");

      IStyle style = textItem.Style;

      if (style == null)
        throw new InvalidOperationException();

      float b = boundHeight;

      // ContentRange limits are unscaled, but they are intended for a scaled textbox text at measuring: 
      float w = boundWidth / range.ScaleX;
      // Horizontal padding is divided by ScaleX like the width, but the icon padding added for a
      // range at start 0 and the vertical margins are not.
      var hMargin = ignorePadding ? 0.0f : Utils.HorzMarginsAndBorders(style) / range.ScaleX;
      if (range.StartPosition == 0)
        hMargin += Utils.InteractivityIconPadding(textItem, caps.SupportsInteractivity, caps.SupportsInteractiveSorting);
      var vMargin = Utils.VertMarginsAndBorders(style);

      // optimization for void items
      if (String.IsNullOrEmpty(contentText))
        return new TextMetrics((int)Math.Ceiling(hMargin), (int)Math.Ceiling(vMargin), 0, 0, true);

      // From here the bounds describe the text area only; a non-positive boundHeight skips the
      // no-room exit below.
      w -= hMargin;
      b -= vMargin;

      // When the margins use up all the given height, the result has no characters, zero height
      // and Fitted false, the shape IsFailed detects.
      if (b <= 0 && boundHeight > 0) 
        return new TextMetrics((int)Math.Ceiling(w), 0, 0, 0, false);

      var textBox = textItem as ITextBox;
      bool vertical = Tools.Utils.IsVerticalAngled(textBox);
      // Vertically angled textboxes are measured with width and height swapped.
      SizeF bounds = vertical ? new SizeF(b, w) : new SizeF(w, b);

      // The root provider always does the measuring; the helper only supplies the font.
      ITextMetricsProvider textMetricsProvider = range.GetTextMetricsProvider(rootProvider, out IFontInfo fontInfo);
      // The layout service comes from a TextMetricsProvider when that is the provider, else from
      // the item's services, else a new invariant-culture service; it is used only to build a
      // format for vertical styles.
      ITextLayoutService textLayoutService = textMetricsProvider is TextMetricsProvider 
        ? ((TextMetricsProvider)textMetricsProvider).TextLayoutService
        : textItem.GetService(typeof(ITextLayoutService)) as ITextLayoutService ?? new TextLayoutService(System.Globalization.CultureInfo.InvariantCulture);

      ITextLayoutService textLayoutService2 = textLayoutService;

      var styleExtended = style as IStyleExtended;
      StringFormat stringFormat = styleExtended?.GetStringFormat(bounds.Height);
      StringFormat vertStringFormat = null;
      if (Rendering.Text.StyleStringFormat.IsVertical(style))
      {
        // Cloning or building a fresh format means clearing LineLimit and NoClip leaves the
        // style's own format untouched. stringFormat points at the same copy, so both measurements
        // below use it.
        var tempStringFormat = stringFormat != null ? (StringFormat)stringFormat.Clone() : CreateStringFormat(style, textLayoutService2, bounds.Height);
        vertStringFormat = tempStringFormat;
        stringFormat = tempStringFormat;
        vertStringFormat.FormatFlags &= ~(StringFormatFlags.LineLimit | StringFormatFlags.NoClip);
      }

      var size = textMetricsProvider.MeasureString(fontInfo, contentText, style, stringFormat, bounds.Width, bounds.Height);

      // Text measured vertically and wider than minHeight is measured again horizontally in the
      // unswapped area. Example: w 100 and b 50 measure in 50 by 100; a measured width of 60 with
      // minHeight 40 re-measures in 100 by 50.
      if (vertical && size.Width > minHeight)
      {
        vertical = false;
        bounds = new SizeF(w, b);
        size = textMetricsProvider.MeasureString(fontInfo, contentText, style, stringFormat, bounds.Width, bounds.Height);
        DiagContext.Render.Assert((size.LinesFilled > 1), "Possible legacy text layout problems");
      }

      // Disposal has to follow the second measurement, since stringFormat refers to the same
      // object.
      if (vertStringFormat != null)
        vertStringFormat.Dispose();

      // word lines measure, need to adjust the size, apply padding, etc.
      var fitted = size.CharsFitted >= contentText.TrimEnd(' ', '\t', '\n', '\r').Length;

      // Trailing spaces, tabs and line breaks need not fit: for "abc \n", five characters, three
      // fitted characters count as fitted. Sizes of vertical text are swapped back before the
      // margins are added.
      b = (vertical ? size.Width : size.Height) + vMargin;
      w = (vertical ? size.Height : size.Width) + hMargin;

      AdjustForAngle(textBox, vertical, ref w, ref b);

      // Rotated boxes that may grow or shrink are then capped at the text area plus margins.
      if (textBox != null && textBox.Angle != 0.0f && (textBox.CanGrow || textBox.CanShrink))
      {
        b = Math.Min(b, bounds.Height + vMargin);
        w = Math.Min(w, bounds.Width + hMargin);
      }

      // Sizes round up, so 12.1 becomes 13.
      return new TextMetrics((int)Math.Ceiling(w), (int)Math.Ceiling(b), size.CharsFitted, size.LinesFilled, fitted);
    }

    private static StringFormat CreateStringFormat(IStyle styleEvaluator, ITextLayoutService textLayoutService, float boundHeight)
    {
      var styleExtended = styleEvaluator as IStyleExtended;
      StringFormat stringFormat = styleExtended?.GetStringFormat(boundHeight);

      // Non-extended styles get a format derived from GenericTypographic.
      stringFormat = stringFormat == null ?
          TextMetricsProvider.CreateStringFormatFromNonExtendedStyle(styleEvaluator, textLayoutService, boundHeight, StringFormat.GenericTypographic) :
          (StringFormat)stringFormat.Clone(); // don't modify the incoming string format directly!

      TextMetricsUtils.FixStringFormat(styleEvaluator, stringFormat);
      return stringFormat;
    }

    /// <summary>
    /// Rotates the measured box by the negated angle and takes the resulting height. The height
    /// rises only if the box can grow and falls only if it can shrink, and the width is never
    /// changed. Vertically angled boxes are passed with width and height swapped.
    /// </summary>
    private static void AdjustForAngle(ITextBox textBox, bool isVerticalAngled, ref float boundWidth, ref float boundHeight)
    {
      if (textBox == null || textBox.Angle == 0 ||
          (!textBox.CanGrow && !textBox.CanShrink))
        return;
      Tools.Utils.CalcRectRotation(
        isVerticalAngled ? boundHeight : boundWidth,
        isVerticalAngled ? boundWidth : boundHeight,
        -textBox.Angle, out var _, out var _, out var _, out float height);

      if (height > boundHeight && textBox.CanGrow)
        boundHeight = height;
      else if (height < boundHeight && textBox.CanShrink)
        boundHeight = height;
    }

    #region Utils

    /// <summary>
    /// Return the text measuring provider for this text item together with the font descriptor
    /// that should be passed to the provider at the time of the call.
    /// </summary>
    private static ITextMetricsProvider GetTextMetricsProvider(this ITextContentRange range, ITextMetricsProvider rootProvider, out IFontInfo fontInfo)
    {
      ITextItem textItem = range.Owner as ITextItem;
      if (textItem == null)
        throw new InvalidOperationException("Invalid ITextItem for IContentRange");

      IStyle style = textItem.Style;
      var styleExtended = style as IStyleExtended;
      IFontInfo descriptor;
      if (styleExtended != null)
        descriptor = styleExtended.FontDescriptor;
      else
      {
        // Without an extended style, the font is built from the style's family, its size in
        // points, style, weight and decoration.
        float size = style.FontSize.ToPoints();
        descriptor = new FontDescriptor(null, style.FontFamily, size, style.FontStyle, style.FontWeight, style.TextDecoration);
      }
      fontInfo = descriptor;

      return rootProvider;
    }
    #endregion
  }

  internal static class TextMetricsExtensions
  {
    // Code relies on failed measurements to be void
    public static bool IsFailed(this TextMetrics metrics)
    {
      // Width is not checked, so the no-room result from Measure counts as failed even when its
      // width is nonzero.
      return !metrics.Fitted && metrics.CharactersFitted == 0 && metrics.Height == 0;
    }
  }
}
