/*
 * Turns one filtered report page, a flat stream of canvas items, into a PageItemCollection of
 * text, image, fill and border cells for spreadsheet export. The static entry point builds a
 * one-shot builder that creates a RenderContext and walks the items in order. State items (fonts,
 * colors, alignment, clipping, section and control markers) change that shared context, and
 * drawing items read it when building page items. A border found ahead of the current item is held
 * in _upcomingBorder and attached to the next text or image; _eatNextBorderItem then drops the
 * border item itself. Rich-text runs are gathered and emitted as one cell at the next section or
 * control marker, and table cells are handled by nested builders that share the image cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Document.Section.Document.Filters;
using GrapeCity.QuaveRen.Export.Excel.Section;
using FileFormat = GrapeCity.SpreadBuilder.FileFormat;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Svg;
using GrapeCity.Documents.Text;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Image = System.Drawing.Image;
using IImageConverterService = GrapeCity.QuaveRen.Core.Document.IImageConverterService;
using ImageFormat = GrapeCity.QuaveRen.Document.Drawing.Imaging.ImageFormat;
using WrapMode = GrapeCity.QuaveRen.Drawing.WrapMode;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment;
using VerticalTextAlignment = GrapeCity.QuaveRen.Drawing.VerticalTextAlignment;
using GrapeCity.QuaveRen.Core.Drawing.Gc;
using PaddingEx = GrapeCity.QuaveRen.PaddingEx;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Rendering;
using DataDynamics.QuaveRen.Export.InternalC;
using CellAlignmentTypes = GrapeCity.QuaveRen.Document.Section.CellAlignmentTypes;
using BarcodeReplaceFilter = GrapeCity.QuaveRen.Document.Section.Document.Filters.BarcodeReplaceFilter;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
  internal sealed class ExcelPageBuilder
  {
    #region Fields

    /// <summary>
    /// Border reported by ExcelConversions.IsBorderDirectlyAhead for the current item, or set by
    /// input fields and picture controls. Text and image items take it as their own border. It is
    /// recomputed for every item, except during rich-text aggregation, where it is kept once found.
    /// </summary>
    private Border _upcomingBorder;
    /// <summary>
    /// Set when a produced item has taken _upcomingBorder, or when a table follows one, so the next
    /// Border item is skipped instead of adding a second border record. It is cleared as soon as
    /// one border has been skipped.
    /// </summary>
    private bool _eatNextBorderItem;
    /// <summary>
    /// Holds font, colors, alignment, the clip stack and the current control type. It is created in
    /// ProcessPageItems, which must therefore run before any other private method that reads it.
    /// </summary>
    private RenderContext _outputContext;
    private readonly IFilteredPage _page;
    private PageItemCollection _pageItems;
    /// <summary>
    /// Cache of CultureInfo keyed by culture id, filled by RecoverBoundsWithFormat so repeated
    /// items with the same culture build it once per builder.
    /// </summary>
    private readonly IDictionary<int, CultureInfo> _cultures = new Dictionary<int, CultureInfo>();
    private readonly ITextLayoutService _textService;
    private readonly IImageConverterService _imageConverterService;
    private readonly IDocumentFontsFactory _fonts;
    private SheetLayoutOptions _exportSettings;
    /// <summary>
    /// Link text gathered from DrawTextLink runs of a rich-text control, each prefixed with "\n";
    /// reset after the merged cell is emitted.
    /// </summary>
    private string _rtbHyperLink = string.Empty;
    /// <summary>
    /// Text of every run in the current rich-text control, each prefixed with "\n"; the first
    /// separator is trimmed when the cell is emitted.
    /// </summary>
    private string _rtbItemText = string.Empty;
    /// <summary>
    /// Union of the bounds of every aggregated rich-text run; RectangleF.Empty marks that no run
    /// has been added yet.
    /// </summary>
    private RectangleF _rtbBounds = RectangleF.Empty;
    /// <summary>
    /// Table whose cells are being processed. Its location turns cell-relative bounds into page
    /// bounds; it is null outside ProcessTable.
    /// </summary>
    private Table _currentTable;
    /// <summary>
    /// Latest TextInfo item. It feeds RecoverBoundsWithFormat and single-cell text items, and is
    /// cleared at ControlInfoEnd and after a chart.
    /// </summary>
    private TextInfoItem _textInfo;
    private const float INCHTOPOINT = 72f;
    /// <summary>
    /// True after JustifyDistributeAllLines until any horizontal alignment item or
    /// JustifyDistribute resets it. Together with Justify alignment it turns off format-based
    /// bounds recovery.
    /// </summary>
    private bool _isDistributeAllLines;
    /// <summary>
    /// PNG streams keyed by ResourcedCanvasItem.InnerKey, passed in by the caller and shared with
    /// nested cell builders, so one image resource is encoded once per export.
    /// </summary>
    private IDictionary<int, MemoryStream> _imagesData;
    /// <summary>
    /// Extra thickness per border line style, indexed by the style's integer value and summed for
    /// opposite sides in GetOffsetFromBorder.
    /// </summary>
    private static readonly float[] _offsetForBorderStyle;
    /// <summary>
    /// True while the DrawText runs of a RichText control are being gathered into one cell. It is
    /// only set when cell merging is allowed.
    /// </summary>
    private bool _isRichTextProcessing;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Only PageItemsFromPage and ProcessPageCell construct builders. _imagesData is assigned
    /// through an object initializer, not here.
    /// </summary>
    private ExcelPageBuilder(IFilteredPage page, ITextLayoutService textService, IImageConverterService imageConverterService, IDocumentFontsFactory fonts, SheetLayoutOptions exportSettings)
    {
      _page = page;
      _textService = textService;
      _imageConverterService = imageConverterService;
      _fonts = fonts;
      _exportSettings = exportSettings;
    }

    static ExcelPageBuilder()
    {
      // Fourteen entries: index 0 adds 0, indexes 1–6 add .25, 7–12 add .5 and 13 adds .75. Border
      // style values must therefore lie in 0–13.
      _offsetForBorderStyle = new[] { 0, .25f, .25f, .25f, .25f, .25f, .25f, .5f, .5f, .5f, .5f, .5f, .5f, .75f };
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Returns a new empty collection for a null page and ignores every other argument. Otherwise
    /// all builder state lives only for this call, while imageData gains entries for images encoded
    /// here.
    /// </summary>
    internal static PageItemCollection PageItemsFromPage(
            IFilteredPage page,
            ITextLayoutService textService,
            IImageConverterService imageConverterService,
            IDocumentFontsFactory fonts,
            SheetLayoutOptions exportSettings,
            IDictionary<int, MemoryStream> imageData,
            IFontResolver fontResolver,
            CompatibilityModes compatibilityMode)
    {
      // Casting to object forces a reference comparison, so no overloaded equality operator is
      // involved.
      if ((object)page == null)
      {
        return new PageItemCollection();
      }

      // Assigning _imagesData in the initializer before ProcessPageItems runs guarantees the cache
      // exists before any image is met.
      return new ExcelPageBuilder(page, textService, imageConverterService, fonts, exportSettings) { _imagesData = imageData }.
        ProcessPageItems(fontResolver, compatibilityMode);
    }
    #endregion Methods

    #region Private Methods

    /// <summary>
    /// Resets the context and forces red 8-point Arial so the message does not inherit the style
    /// left by the last page item.
    /// </summary>
    private void AddEvaluationMessage()
    {
      _outputContext.Reset();
      _outputContext.ForeColor = Color.Red;
      _outputContext.Font = new Font("Arial", 8, FontStyle.Regular);

      var msg = string.Empty;
      // Lines are joined with CRLF, so ["A","B"] gives "A\r\nB". An empty first line leaves msg
      // empty, so ["","B"] gives just "B".
      foreach (var line in _page.EvaluationMessage)
      {
        if (msg == string.Empty)
        {
          msg = line;
        }
        else
        {
          msg += "\r\n" + line;
        }
      }

      // clipText is false, so the message always takes the single-cell path even when it spans
      // several lines.
      ProcessTextItem(_page.EvaluationBounds, msg, string.Empty, false, _pageItems);
    }

    /// <summary>
    /// _pageItems and _outputContext must exist before the walk, because every Process method
    /// writes to or reads them. Evaluation text is added after the walk, so it is the last item.
    /// </summary>
    private PageItemCollection ProcessPageItems(IFontResolver fontResolver, CompatibilityModes compatibilityMode)
    {
      _pageItems = new PageItemCollection();
      var pObjects = new CanvasItemEnumerator((IList)_page.CanvasItems);
      _outputContext = new RenderContext(_page, fontResolver, compatibilityMode);

      ProcessPageItems(pObjects, fontResolver, compatibilityMode);

      if (_page.IsEval)
      {
        AddEvaluationMessage();
      }

      return _pageItems;
    }

    /// <summary>
    /// Main dispatch loop. Each item first updates the render context and the barcode filter's
    /// context, and only then is handled by type, so a drawing item always sees the state set
    /// before it.
    /// </summary>
    private void ProcessPageItems(ItemEnumeratorBase pObjects, IFontResolver fontResolver, CompatibilityModes compatibilityMode)
    {
      BarcodeReplaceFilter barcodeReplace = new BarcodeReplaceFilter(_page);
      while (pObjects.MoveNext())
      {
        var item = pObjects.Current;
        ProcessContextItem(item);
        barcodeReplace.UpdateContext(item);
        // Outside rich text the lookahead border is forgotten on every item. Inside rich text it
        // survives, so the merged cell gets the border found at the first run.
        if (!_isRichTextProcessing)
        {
          _upcomingBorder = null;
        }

        if ((_isRichTextProcessing && _upcomingBorder == null) || !_isRichTextProcessing)
        {
          ExcelConversions.IsBorderDirectlyAhead(pObjects, out _upcomingBorder);
        }

        switch (item.Type)
        {
          case CanvasType.VerticalText:
            _outputContext.VerticalText = ((VerticalText)item).IsVerticalText;
            break;
          case CanvasType.TextInfo:
            _textInfo = (TextInfoItem)item;
            break;
          case CanvasType.JustifyDistributeAllLines:
            _isDistributeAllLines = true;
            break;
          case CanvasType.JustifyDistribute:
            _isDistributeAllLines = false;
            break;
          case CanvasType.SetCharacterSpacing:
            _outputContext.CharacterSpacing = ((SetCharacterSpacing)item).CharacterSpacing;
            break;
          case CanvasType.SectionInfo:
          case CanvasType.ControlInfoEnd:
          case CanvasType.SectionInfoEnd:
            // These markers end a rich-text control. TrimStart drops the separator that
            // AggregateTextItem put before the first run, so "\nA\nB" is emitted as "A\nB".
            if (_isRichTextProcessing)
            {
              ProcessTextItem(_rtbBounds, _rtbItemText.TrimStart('\n'), _rtbHyperLink, true, _pageItems);
              _isRichTextProcessing = false;
              _rtbBounds = RectangleF.Empty;
              _rtbItemText = string.Empty;
              _rtbHyperLink = string.Empty;
            }

            // Runs after the flush, so the merged cell is built with the control type that was
            // active while it was gathered.
            ProcessSectionControlInfo(item);
            break;
          case CanvasType.ControlInfo:
            // Sets ControlType before the picture, rich-text or chart branch, so later offset and
            // bounds logic knows the control kind.
            ProcessSectionControlInfo(item);
            var controlInfoItem = item as ControlInfo;
            if ((object)controlInfoItem == null)
            {
              break;
            }

            switch (controlInfoItem.ControlType)
            {
              case ControlType.Picture:
                // Consumes items up to ControlInfoEnd from the shared enumerator, so those items
                // never reach this loop.
                ProcessPictureControl(pObjects);
                break;
              case ControlType.RichText:
                // Rich text is merged only when cell merging is allowed; otherwise each DrawText
                // run becomes its own cell.
                _isRichTextProcessing = _exportSettings.CanUseCellMerging;
                break;
              case ControlType.Chart:
                // The filter consumes the chart's items and returns one merged image. The callback
                // applies their context changes, leaving BackColor items out of the render
                // context.
                var mergedChartItem = barcodeReplace.FilterCanvasItems((IEnumerator<CanvasItem>)pObjects, (ci) =>
                {
                  if (ci.Type != CanvasType.BackColor)
                    ProcessContextItem(ci);
                });
                if (mergedChartItem != null)
                    ProcessImageItem(PngStream(mergedChartItem), controlInfoItem.Bounds, new ImageFormatInfo());
                // Clears the chart's TextInfo so it cannot affect later text items.
                _textInfo = null;
                break;
            }
            break;
          case CanvasType.Border:
            // The previous text or image already carries this border, so the item is consumed
            // without output.
            if (_eatNextBorderItem)
            {
              _eatNextBorderItem = false;
              break;
            }
            // Borders inside rich text are not emitted; the merged cell takes its border through
            // _upcomingBorder.
            if (_isRichTextProcessing)
            {
              break;
            }
            ProcessBorder((BorderItem)item);
            break;
          case CanvasType.LineItem:
            ProcessLine((LineItem)item);
            break;
          case CanvasType.SVG:
            ProcessSvgItem(item);
            break;
          case CanvasType.EnhMeta:
          case CanvasType.JPEG:
          case CanvasType.PING:
          case CanvasType.EnhMetaLink:
          case CanvasType.JPEGLink:
          case CanvasType.PINGLink:
            ProcessImageItem(item);
            break;
          case CanvasType.DrawText:
          case CanvasType.DrawText2:
          case CanvasType.DrawTextLink:
            // During rich text, runs are only gathered; the cell is emitted at the next section or
            // control marker.
            if (_isRichTextProcessing)
            {
              AggregateTextItem(item);
            }
            else
            {
              ProcessTextItem(item);
            }
            break;

          // The fill range is added first, unless the IgnoreColors tweak is set, so
          // ProcessTextItem can find it as the last item and take its color. A synthetic border,
          // dashed or solid, becomes _upcomingBorder for the text built next.
          case CanvasType.InputFieldText:
          case CanvasType.InputFieldCheckBox:
            InputFieldItem iFldItem = item as InputFieldItem;
            OriginalBoundsLayoutItem bitmapExportRange = new OriginalBoundsLayoutItem(iFldItem.Bounds, _outputContext, iFldItem.Bounds);
            if (!ExcelDebugHelper.IsTweakSet(TweakFlags.IgnoreColors, _exportSettings.Tweak))
            {
              _pageItems.Add(bitmapExportRange);
            }
            Border border = new Border();
            border.Color = iFldItem.BorderColor;
            border.Style =
              border.Style = (iFldItem.BorderStyle == InputBorderStyle.Dashed ? BorderLineStyle.Dash : BorderLineStyle.Solid);
            _upcomingBorder = border;
            InputFieldTextItem fieldTextItem = iFldItem as InputFieldTextItem;
            if (fieldTextItem != null)
            {
              ProcessTextItem(iFldItem.Bounds, fieldTextItem.Text, string.Empty, true, _pageItems);
              break;
            }

            InputFieldCheckBoxItem checkBoxItem = iFldItem as InputFieldCheckBoxItem;
            if (checkBoxItem != null)
            {
              // A checked box becomes a check mark and an unchecked one an empty string, both laid
              // out as ordinary text.
              ProcessTextItem(iFldItem.Bounds, checkBoxItem.Checked ? "✔" : "", string.Empty, true, _pageItems);
            }
            break;

          // The clipped rectangle becomes the cell, while the unclipped one is kept as
          // OriginalBounds for later comparison by text and border handling. When ClipShapeBounds
          // returns false, the fill is dropped.
          case CanvasType.FillRect:
            FillRect frItem = item as FillRect;
            RectangleF bounds = frItem.Bounds;

            if (_outputContext.IsClipActive)
            {
              if (!CanvasUtils.ClipShapeBounds(ref bounds, _outputContext.ClipRect))
              {
                break;
              }
            }
            OriginalBoundsLayoutItem frItemRange = new OriginalBoundsLayoutItem(bounds, _outputContext, frItem.Bounds);
            if (ExcelDebugHelper.IsTweakSet(TweakFlags.IgnoreColors, _exportSettings.Tweak))
            {
              break;
            }
            _pageItems.Add(frItemRange);
            break;

          // Clipped like FillRect, but emitted only when the back color is not transparent and the
          // back style is opaque.
          case CanvasType.Rect:
            bounds = (item as Rect).Bounds;

            if (_outputContext.IsClipActive)
            {
              if (!CanvasUtils.ClipShapeBounds(ref bounds, _outputContext.ClipRect))
              {
                break;
              }
            }

            if (_outputContext.BackColor == Color.Transparent || _outputContext.BackStyleTransparent)
            {
              break;
            }

            Rect rectItem = item as Rect;
            OriginalBoundsLayoutItem rectItemRange = new OriginalBoundsLayoutItem(bounds, _outputContext, rectItem.Bounds);
            if (ExcelDebugHelper.IsTweakSet(TweakFlags.IgnoreColors, _exportSettings.Tweak))
            {
              break;
            }
            _pageItems.Add(rectItemRange);
            break;

          // Cells take their borders from cell attributes, so a border item following the table is
          // skipped.
          case CanvasType.Table:
            if(_upcomingBorder != null)
            {
              _eatNextBorderItem = true;
            }
            ProcessTable((Table)item, fontResolver, compatibilityMode);
            break;
        }
      }
    }
    /// <summary>
    /// Entered with the enumerator on the picture's ControlInfo. Items through ControlInfoEnd, or
    /// to the end of the stream, are copied into a sub-list and replayed. Context items are
    /// applied, the last border and last image are remembered, Rect supplies line format and
    /// FillRect supplies back color. The image is emitted with the control's bounds as OutBounds;
    /// without an image, the border alone is emitted.
    /// </summary>
    private void ProcessPictureControl(ItemEnumeratorBase enumerator)
    {
      var nextItem = enumerator.Current;

      if (nextItem.Type != CanvasType.ControlInfo)
      {
        return;
      }

      var canvasItem = (ControlInfo)nextItem;
      var bounds = canvasItem.Bounds;
      var collection = new Collection<CanvasItem> { canvasItem };

      while (enumerator.MoveNext())
      {
        var contextualEnumerator = enumerator.Current;
        collection.Add(contextualEnumerator);
        if (CanvasType.ControlInfoEnd == contextualEnumerator.Type)
        {
          break;
        }
      }

      var processor = new CanvasItemEnumerator(collection);
      var imageFormat = new ImageFormatInfo();
      CanvasItem image = null;
      BorderItem border = null;
      // Clears the lookahead so a border from outside the control is not attached to this picture.
      _upcomingBorder = null;

      while (processor.MoveNext())
      {
        var currentItem = processor.Current;
        ProcessContextItem(currentItem);
        switch (currentItem.Type)
        {
          case CanvasType.Border:
            border = (BorderItem)currentItem;
            _upcomingBorder = border.InternalBorder;
            break;
          case CanvasType.EnhMeta:
          case CanvasType.JPEG:
          case CanvasType.PING:
          case CanvasType.EnhMetaLink:
          case CanvasType.JPEGLink:
          case CanvasType.PINGLink:
            image = currentItem;
            break;
          // SVGs are rasterized and emitted immediately, unlike bitmap images, which wait for the
          // replay to finish.
          case CanvasType.SVG:
            ProcessSvgItem(currentItem);
            break;
          case CanvasType.Rect:
            imageFormat.LineColor = _outputContext.ForeColor;
            imageFormat.LineStyle = _outputContext.PenStyle;
            imageFormat.LineWidth = _outputContext.PenThickness;
            break;
          case CanvasType.FillRect:
            imageFormat.HasBackColor = true;
            imageFormat.BackColor = _outputContext.BackColor;
            break;
        }
      }

      imageFormat.HasOutBounds = true;
      imageFormat.OutBounds = bounds;
      if (image != null)
      {
        ProcessImageItem(image, imageFormat);
      }
      else if (border != null)
      {
        ProcessBorder(border);
      }
    }

    /// <summary>
    /// Applies state-changing items to the render context. Other item types fall through with no
    /// effect, so the loops call it on every item unconditionally.
    /// </summary>
    private void ProcessContextItem(CanvasItem canvasItem)
    {
      switch (canvasItem.Type)
      {
        case CanvasType.ResetContext:
          _outputContext.Reset();
          break;

        case CanvasType.IntersectClip:
          IntersectClip intersectClip = canvasItem as IntersectClip;
          _outputContext.IntersectClipRect(intersectClip.Rectangle);
          break;

        case CanvasType.PushClipRect:
          _outputContext.PushClipRect();
          break;

        case CanvasType.PopClipRect:
          _outputContext.PopClipRect();
          break;

        case CanvasType.SelectFont:
          SelectFont selectedFont = canvasItem as SelectFont;
          // The font family name is resolved right after selection, so text layout sees the
          // resolved family.
          _outputContext.SelectFont(selectedFont.FontIndex);
          _outputContext.ResolveCurrentFontFamilyName();
          break;

        case CanvasType.AlignLeft:
          // Every horizontal alignment item also ends distribute-all-lines mode.
          _outputContext.TextAlignment = TextAlignment.Left;
          _isDistributeAllLines = false;
          break;

        case CanvasType.AlignRight:
          _outputContext.TextAlignment = TextAlignment.Right;
          _isDistributeAllLines = false;
          break;

        case CanvasType.AlignCenter:
          _outputContext.TextAlignment = TextAlignment.Center;
          _isDistributeAllLines = false;
          break;

        case CanvasType.AlignJustify:
          _outputContext.TextAlignment = TextAlignment.Justify;
          _isDistributeAllLines = false;
          break;

        case CanvasType.AlignTop:
          _outputContext.VerticalTextAlignment = VerticalTextAlignment.Top;
          break;

        case CanvasType.AlignBottom:
          _outputContext.VerticalTextAlignment = VerticalTextAlignment.Bottom;
          break;

        case CanvasType.AlignMiddle:
          _outputContext.VerticalTextAlignment = VerticalTextAlignment.Middle;
          break;

        case CanvasType.PenWidth:
          PenWidth penWidth = (PenWidth)canvasItem;
          _outputContext.PenThickness = penWidth.PenThickness;
          break;

        case CanvasType.PenStyle:
          PenStyle penStyle = (PenStyle)canvasItem;
          _outputContext.PenStyle = penStyle.Style;
          break;

        case CanvasType.ForeColor:
          ForeColor foreColor = (ForeColor)canvasItem;
          _outputContext.ForeColor = foreColor.Color;
          break;

        case CanvasType.BackColor:
          BackColor bgColor = (BackColor)canvasItem;
          _outputContext.BackColor = bgColor.Color;
          break;

        case CanvasType.TextAngle:
          TextAngle textAngle = (TextAngle)canvasItem;
          _outputContext.TextAngle = textAngle.Angle;
          break;

        case CanvasType.BackStyleTransparent:
          _outputContext.BackStyleTransparent = true;
          break;

        case CanvasType.BackStyleOpaque:
          _outputContext.BackStyleTransparent = false;
          break;
        case CanvasType.RightToLeft:
          // Both direction items are checked against the RTL type, and only a matching item
          // changes the flag.
          RTL isRTL = canvasItem as RTL;
          if (isRTL != null)
            _outputContext.RightToLeft = true;
          break;
        case CanvasType.LeftToRight:
          RTL isnotRTL = canvasItem as RTL;
          if (isnotRTL != null)
          {
            _outputContext.RightToLeft = false;
          }
          break;
        case CanvasType.SetLineSpacing:
          var isSpacing = canvasItem as SetLineSpacing;
          if (isSpacing != null)
          {
            _outputContext.LineSpacing = isSpacing.LineSpacing;
          }
          break;
      }
    }

    /// <summary>
    /// Skips borders that are empty or have zero width or height, and borders clipped away
    /// completely. A fill cell just before the border is replaced by a blank text cell that carries
    /// the border and the fill's color. Otherwise a standalone overlay is added.
    /// </summary>
    private void ProcessBorder(BorderItem border)
    {
      Border pBorder = border.InternalBorder;

      if (ExcelConversions.IsBorderEmpty(pBorder))
      {
        return;
      }

      RectangleF OriginalrectF = border.Bounds;

      if (0f == border.Bounds.Width || 0f == border.Bounds.Height)
      {
        return;
      }

      if (_outputContext.IsClipActive)
      {
        if (!ClipBorderItem(border, _outputContext.ClipRect))
        {
          return;
        }
      }

      var lastItem = _pageItems.LastPageItemAdded as OriginalBoundsLayoutItem;

      if (lastItem != null)
      {
        var backColor = lastItem.Style.BackColor;
        _pageItems.Remove(lastItem);
        float xMultiplier, yMultiplier;
        // For a Textbox with left and right style index 1 and top and bottom 0, x is 1.5 and y is
        // 1. Dividing by 72 turns these point values into inches, so the cell shrinks 3/72 in
        // across, 2/72 in down, and moves up 1/72 in.
        GetOffsetFromBorder(_outputContext.ControlType, pBorder, out xMultiplier, out yMultiplier);
        var rectF = lastItem.OriginalBounds;
        rectF.Inflate((-xMultiplier / 72), (-yMultiplier / 72));
        rectF.Offset(0, -yMultiplier / 72);
        TextPageItem emptyTextRecord = new TextPageItem(rectF, _outputContext, " ", null, true, null);
        // Color.Empty means the fill had no color, so no hard back color is forced.
        if (System.Drawing.Color.Empty != backColor)
        {
          emptyTextRecord.HardBackColor = backColor;
        }

        emptyTextRecord.Border = border.InternalBorder;
        _pageItems.Add(emptyTextRecord);
      }
      else
      {
        // Gets the clipped bounds for layout and the unclipped rectangle as its original bounds.
        BorderOverlayElement noTextRecord = new BorderOverlayElement(border.Bounds, _outputContext, OriginalrectF, pBorder);
        _pageItems.Add(noTextRecord);
      }
    }

    /// <summary>
    /// Changes the BorderItem in place and returns false only when it lies wholly outside the clip.
    /// Each side that is cut loses its line style. For bounds (0,0,2,2) and clip (1,0,5,5), the
    /// left edge moves to x=1 with LeftStyle None, and the other sides stay.
    /// </summary>
    private static bool ClipBorderItem(BorderItem oBorder, RectangleF clipRect)
    {
      if (clipRect.Contains(oBorder.Bounds))
      {
        return true;
      }
      if (CanvasUtils.OutsideRect(clipRect, oBorder.Bounds.Left, oBorder.Bounds.Top, oBorder.Bounds.Width, oBorder.Bounds.Height))
      {
        return false;
      }
      //Clip left, top, right and bottom sides
      if (oBorder.Bounds.Top < clipRect.Top)
      {
        var x = oBorder.Bounds.Left;
        var y = clipRect.Top;
        oBorder.Bounds = RectangleF.FromLTRB(x, y, oBorder.Bounds.Right, oBorder.Bounds.Bottom);
        oBorder.InternalBorder.TopStyle = BorderLineStyle.None;
      }
      if (oBorder.Bounds.Left < clipRect.Left)
      {
        var x = clipRect.Left;
        var y = oBorder.Bounds.Top;
        oBorder.Bounds = RectangleF.FromLTRB(x, y, oBorder.Bounds.Right, oBorder.Bounds.Bottom);
        oBorder.InternalBorder.LeftStyle = BorderLineStyle.None;
      }

      if (oBorder.Bounds.Right > clipRect.Right)
      {
        var x = clipRect.Right;
        var y = oBorder.Bounds.Bottom;
        oBorder.Bounds = RectangleF.FromLTRB(oBorder.Bounds.Left, oBorder.Bounds.Top, x, y);
        oBorder.InternalBorder.RightStyle = BorderLineStyle.None;
      }

      if (oBorder.Bounds.Bottom > clipRect.Bottom)
      {
        var y = clipRect.Bottom;
        var x = oBorder.Bounds.Right;
        oBorder.Bounds = RectangleF.FromLTRB(oBorder.Bounds.Left, oBorder.Bounds.Top, x, y);
        oBorder.InternalBorder.BottomStyle = BorderLineStyle.None;
      }
      return true;
    }

    private void ProcessLine(LineItem lineCanvasItem)
    {
      // A transparent pen draws nothing, so the line is ignored.
      if (_outputContext.PenStyleTransparent)
      {
        return;
      }

      // if a clip rect is present, crop line to fit within those bounds
      var item = lineCanvasItem;
      if (_outputContext.IsClipActive)
      {
        LineItem newItem;
        bool fClip = CanvasUtils.ClipLine(_outputContext.ClipRect,
                                            out newItem,
                                            item);

        // When ClipLine reports true, the line is dropped; otherwise the clipped copy replaces it.
        if (fClip)
        {
          return;
        }
        item = newItem;
      }
    }

    /// <summary>
    /// Takes text, bounds and, for links, the URL from the three draw-text types. Any other item is
    /// ignored. Text is clipped to its bounds.
    /// </summary>
    private void ProcessTextItem(CanvasItem canvasItem)
    {
      string link = string.Empty;
      string itemText = string.Empty;
      RectangleF actualBounds = RectangleF.Empty;
      if (canvasItem is DrawText)
      {
        DrawText item = (DrawText)canvasItem;
        itemText = item.Text;
        actualBounds = item.Bounds;
      }
      else if (canvasItem is DrawText2)
      {
        DrawText2 item = (DrawText2)canvasItem;
        itemText = item.Text;
        actualBounds = item.Bounds;
      }
      else if (canvasItem is DrawTextLink)
      {
        DrawTextLink item = (DrawTextLink)canvasItem;
        itemText = item.Text;
        actualBounds = item.Bounds;
        link = item.Link;
      }
      else
      {
        return;
      }

      ProcessTextItem(actualBounds, itemText, link, true, _pageItems);
    }

    /// <summary>
    /// Every run is added after a "\n". Link URLs are added only for link runs, so text "A"
    /// followed by link run "B" with URL L gives "\nA\nB" and "\nL".
    /// </summary>
    private void AggregateTextItem(CanvasItem canvasItem)
    {
      if (canvasItem is DrawText)
      {
        var dTextItem = (DrawText)canvasItem;
        _rtbItemText += "\n" + dTextItem.Text;
        _rtbBounds = AggregateBounds(_rtbBounds, dTextItem.Bounds);
        return;
      }
      if (canvasItem is DrawText2)
      {
        var dText2Item = (DrawText2)canvasItem;
        _rtbItemText += "\n" + dText2Item.Text;
        _rtbBounds = AggregateBounds(_rtbBounds, dText2Item.Bounds);
        return;
      }
      if (canvasItem is DrawTextLink)
      {
        var dTextLkItem = (DrawTextLink)canvasItem;
        _rtbItemText += "\n" + dTextLkItem.Text;
        _rtbBounds = AggregateBounds(_rtbBounds, dTextLkItem.Bounds);
        _rtbHyperLink += "\n" + dTextLkItem.Link;
        return;
      }
    }

    /// <summary>
    /// Union of two rectangles, where an empty first rectangle means no bounds yet. For (0,0,1,1)
    /// and (2,1,1,1) the result is (0,0,3,2).
    /// </summary>
    private static RectangleF AggregateBounds(RectangleF rect1, RectangleF rect2)
    {
      if (rect1.IsEmpty)
      {
        return rect2;
      }
      var topY = Math.Min(rect1.Top, rect2.Top);
      var leftX = Math.Min(rect1.Left, rect2.Left);
      var rightX = Math.Max(rect1.Left + rect1.Width, rect2.Left + rect2.Width);
      var lowerY = Math.Max(rect1.Top + rect1.Height, rect2.Top + rect2.Height);
      var combinedRect = new RectangleF(leftX, topY, rightX - leftX, lowerY - topY);
      return combinedRect;
    }

    /// <summary>
    /// Only text-bearing controls get border offsets. Other control types get zero in both axes, so
    /// their cells are neither shrunk nor shifted.
    /// </summary>
    internal static void GetOffsetFromBorder(
            ControlType controlType,
            Border border,
            out float xMultiplier,
            out float yMultiplier)
    {
      switch (controlType)
      {
        case ControlType.Label:
        case ControlType.Textbox:
        case ControlType.Checkbox:
        case ControlType.RichText:
        case ControlType.ReportInfo:
          GetOffsetFromBorder(border, out xMultiplier, out yMultiplier);
          return;
      }
      xMultiplier = 0;
      yMultiplier = 0;
    }

    /// <summary>
    /// Each axis starts at 1 and adds the table values of its two opposite sides. A null border
    /// gives (1,1); left style 7 with right style 0 gives x = 1.5.
    /// </summary>
    internal static void GetOffsetFromBorder(
            Border border,
            out float xMultiplier,
            out float yMultiplier)
    {
      // providing default multipliers
      xMultiplier = 1;
      yMultiplier = 1;
      if ((object)border == null)
      {
        return;
      }
      xMultiplier += (_offsetForBorderStyle[(int)border.LeftStyle] + _offsetForBorderStyle[(int)border.RightStyle]);
      yMultiplier += (_offsetForBorderStyle[(int)border.TopStyle] + _offsetForBorderStyle[(int)border.BottomStyle]);
    }

    /// <summary>
    /// Shared text path. Bounds are first adjusted for formatted values, then matched against the
    /// preceding fill cell, then shifted up by the border's vertical offset. Multi-line text
    /// without cell merging is split into one cell per line; everything else becomes one cell.
    /// </summary>
    private void ProcessTextItem(RectangleF actualBounds, string itemText, string hyperLink, bool clipText, PageItemCollection pageItems)
    {
      if (_outputContext == null || (object)_page == null)
      {
        throw new InvalidOperationException(_outputContext == null ? "OutputContext is not initialized." : "Page is not initialized.");
      }

      if (_pageItems == null)
      {
        throw new InvalidOperationException("pageItem collection cannot be null.");
      }

      actualBounds = RecoverBoundsWithFormat(actualBounds, itemText);

      var backColor = Color.Empty;
      var lastItem = _pageItems.LastPageItemAdded as OriginalBoundsLayoutItem;
      float xMultiplier, yMultiplier;
      GetOffsetFromBorder(_outputContext.ControlType, _upcomingBorder, out xMultiplier, out yMultiplier);
      // The text bounds are grown by the border offsets. When they nearly match the fill's
      // original bounds, the fill is removed and its color moves to the text. When the fill's top
      // lies between the grown top and the text top, the fill is moved up to the grown top.
      if (lastItem != null)
      {
        var oldBounds = actualBounds;
        oldBounds.Inflate(xMultiplier / 72, yMultiplier / 72);
        if (CanvasUtils.AreBoundsClose(oldBounds, lastItem.OriginalBounds))
        {
          backColor = lastItem.Style.BackColor;
          pageItems.Remove(lastItem);
        }
        else if (lastItem.OriginalBounds.Y <= actualBounds.Y && lastItem.OriginalBounds.Y >= oldBounds.Y)
        {
          //cell is out of first label
          lastItem.Bounds = new RectangleF(new PointF(lastItem.Bounds.X, oldBounds.Y), lastItem.Bounds.Size);
        }
      }

      actualBounds.Offset(0, -yMultiplier / 72);

      var checkCRLF = itemText.IndexOf('\n') > -1;

      // Splitting applies only to clipped text containing '\n' when merging is off; a clip with no
      // area yields nothing.
      if ((clipText && !_exportSettings.CanUseCellMerging) && checkCRLF)
      {
        RectangleF clipRect;
        if (_outputContext.IsClipActive)
        {
          clipRect = RectangleF.Intersect(actualBounds, _outputContext.ClipRect);
        }
        else
        {
          clipRect = actualBounds;
        }

        if (clipRect.Width == 0 || clipRect.Height == 0)
        {
          return;
        }

        // Width is divided by ScaleX but height is passed unscaled; lines that do not fit are
        // trimmed by the layout service.
        var layoutResult = _textService.TrimTextLines(itemText, _outputContext.Font, actualBounds.Width / _outputContext.ScaleX, actualBounds.Height, new TextLayoutParams
        {
          Padding = new PaddingEx(_outputContext.Padding.Left, _outputContext.Padding.Top, _outputContext.Padding.Right, _outputContext.Padding.Bottom),
              CharacterSpacing = _outputContext.CharacterSpacing,
              LineSpacing = _outputContext.LineSpacing,
              HorizontalAlignment = _outputContext.TextAlignment,
              VerticalAlignment = _outputContext.VerticalTextAlignment,
              IsRtl = _outputContext.RightToLeft,
              WrapMode = WrapMode.WordWrap,
              EnableKinsoku = _outputContext.EnableKinsoku,
              TextAngle = (float)_outputContext.TextAngle,
              IsVertical = _outputContext.VerticalText,
              MultiLine = true
        });

        var strLines = layoutResult.Strings;
        if (strLines == null || strLines.Length == 0)
        {
          return;
        }

        var lineNum = strLines.Length;
        if (_upcomingBorder != null)
        {
          // The split cells carry the border, so the border item that follows is skipped.
          _eatNextBorderItem = true;
        }

        // A zero or negative size falls back to the measured layout size.
        var rectf = new RectangleF(actualBounds.Location, actualBounds.Width <= 0 || actualBounds.Height <= 0 ? layoutResult.Size : actualBounds.Size);
        // Line height is total height minus spacing gaps, divided by line count. Height 1.0, three
        // lines and spacing 0.1 give (1.0-0.2)/3 ≈ 0.267, and line i starts at Y + i·0.267.
        float textHeight = (layoutResult.Size.Height - _outputContext.LineSpacing * (lineNum - 1)) / lineNum;

        for (int i = 0; i < lineNum; i++)
        {
          var textRectf = new RectangleF(rectf.X, rectf.Y + i * textHeight, rectf.Width, textHeight);

          var tr = new TextPageItem(textRectf, _outputContext, strLines[i]?.Trim(), hyperLink, false, null);
          var sdNew = tr.Style;
          // Each line cell is forced to middle vertical alignment while keeping the rest of the
          // style.
          tr.Style = new ItemStyle(sdNew.BackColor, sdNew.BackStyleTransparent, sdNew.TextAlignment, VerticalTextAlignment.Middle, sdNew.TextAngle, sdNew.ForeColor, sdNew.Font, sdNew.CharacterSpacing, sdNew.Padding);
          if (Color.Empty != backColor)
          {
            tr.HardBackColor = backColor;
          }
          // The border is split so the top edge goes only on the first line and the bottom edge
          // only on the last, making the stack read as one bordered box.
          if (_upcomingBorder != null)
          {
            Border border = new Border();
            if (i == 0)
            {
              border.TopColor = _upcomingBorder.TopColor;
              border.TopStyle = _upcomingBorder.TopStyle;
            }
            border.LeftColor = _upcomingBorder.LeftColor;
            border.LeftStyle = _upcomingBorder.LeftStyle;
            border.RightColor = _upcomingBorder.RightColor;
            border.RightStyle = _upcomingBorder.RightStyle;
            if (i == lineNum - 1)
            {
              border.BottomColor = _upcomingBorder.BottomColor;
              border.BottomStyle = _upcomingBorder.BottomStyle;
            }
            tr.Border = border;
          }
          pageItems.Add(tr);
        }
      }
      else
      {
        // Left-aligned text keeps its leading and trailing spaces; all other alignments trim them.
        TextPageItem tr = new TextPageItem(actualBounds, _outputContext,
            _outputContext.TextAlignment == TextAlignment.Left ? itemText : itemText.Trim(), hyperLink, checkCRLF, _textInfo);
        if (Color.Empty != backColor)
        {
          tr.HardBackColor = backColor;
        }

        if (_upcomingBorder != null)
        {
          _eatNextBorderItem = true;
          tr.Border = _upcomingBorder;
        }

        // Text the item reports as clipped is not added, though a border has already been claimed
        // from it.
        if (!tr.IsTextClipped)
        {
          pageItems.Add(tr);
        }

        // For blank or whitespace text, the fill item is appended after the text cell.
        if (lastItem != null && string.IsNullOrWhiteSpace(tr.Text))
        {
          pageItems.Add(lastItem);
        }
      }
    }

    /// <summary>
    /// Shifts bounds left for formatted single-line textbox values. It returns the input unchanged
    /// for empty text, non-textboxes, right-to-left, vertical, distribute-all justify, a missing
    /// TextInfo, an empty format, wrapped text or no skip codes.
    /// </summary>
    private RectangleF RecoverBoundsWithFormat(RectangleF rectF, string text)
    {
      if (text.Equals(string.Empty) || _outputContext.ControlType != ControlType.Textbox || _outputContext.RightToLeft ||
          _outputContext.VerticalText || ((_outputContext.TextAlignment == TextAlignment.Justify) && _isDistributeAllLines) || _textInfo == null)
      {
        return rectF;
      }

      var outputFormat = _textInfo.OutputFormat;
      if (outputFormat.Equals(string.Empty))
      {
        return rectF;
      }

      var strLayout = _textService.Layout(text, _outputContext.Font, rectF.Size.Width / _outputContext.ScaleX, new TextLayoutParams
      {
        Padding = new PaddingEx(_outputContext.Padding.Left, _outputContext.Padding.Top, _outputContext.Padding.Right, _outputContext.Padding.Bottom),
            CharacterSpacing = _outputContext.CharacterSpacing,
            LineSpacing = _outputContext.LineSpacing,
            HorizontalAlignment = _outputContext.TextAlignment,
            VerticalAlignment = _outputContext.VerticalTextAlignment,
            IsRtl = _outputContext.RightToLeft,
            WrapMode = WrapMode.WordWrap,
            EnableKinsoku = _outputContext.EnableKinsoku,
            MultiLine = true
      });

      // Text that wraps to several lines keeps its bounds.
      if (strLayout.Strings != null && strLayout.Strings.Length > 1)
      {
        return rectF;
      }

      CultureInfo ci = null;
      if (!_cultures.TryGetValue(_textInfo.CultureId, out ci))
      {
        ci = new CultureInfo(_textInfo.CultureId);
        _cultures[_textInfo.CultureId] = ci;
      }

      IDictionary<int, string> skipCodeDict;
      // Only the skip-code map from formatting is used here; the formatted string itself is
      // discarded.
      GrapeCity.QuaveRen.Controls.TextFormat.Format(_textInfo.Value, outputFormat, ci, out skipCodeDict);
      if (skipCodeDict == null || skipCodeDict.Count == 0)
      {
        return rectF;
      }

      // Character spacing rounded down at 96 dpi; spacing 0.05 gives floor(4.8)=4 pixels, that is
      // 4/96 ≈ 0.0417 in.
      var charSpacing = GetLogicalCharSpacingInch(96, _outputContext.CharacterSpacing);
      var xOffset = TextOffsetCalculator.GetXOffsetForSkipCode(
        skipCodeDict, text, _textService, _outputContext.TextAlignment,
        _outputContext.Font, charSpacing, strLayout.Size.Width, rectF.Width);
      // Moving X left by the offset the calculator gives for the skip codes recovers the text
      // position.
      rectF.X -= xOffset;
      return rectF;
    }

    /// <summary>
    /// Rounds down, so any fraction of a pixel is lost; 0.05 at 96 dpi gives 4, not 4.8.
    /// </summary>
    private static float GetLogicalCharSpacingPixel(float characterSpacing, float dpiX)
    {
      return (float)Math.Floor(characterSpacing * dpiX);
    }

    private static float GetLogicalCharSpacingInch(float dpiX, float characterSpacing)
    {
      var charSpacingPixel = GetLogicalCharSpacingPixel(dpiX, characterSpacing);
      return charSpacingPixel / dpiX;
    }
    /// <summary>
    /// Rasterizes the SVG at 96 dpi, rounding pixel sizes up, so 1.5 by 0.5 in becomes 144 by 48
    /// pixels. The PNG is emitted with the SVG's bounds; unlike bitmap images it is not stored in
    /// _imagesData.
    /// </summary>
    private void ProcessSvgItem(CanvasItem canvasItem)
    {
      MemoryStream mStreamOut = new MemoryStream();
      var svg = (SVG)canvasItem;
      var boundsSvg = new RectangleF(0, 0, svg.Bounds.Width * 96, svg.Bounds.Height * 96);
      using (var bmp =
        new GcBitmap((int)Math.Ceiling(boundsSvg.Width),
          (int)Math.Ceiling(boundsSvg.Height),
          false, 96, 96, false))
      {
        bmp.ApplyLicenseKey("<license-key>");
        using (var gSvg = bmp.CreateGraphics(Color.Transparent))
        using (var doc = GcSvgDocument.FromString(svg.SvgData))
        {
          // When the font provider supplies fonts, lookup is limited to that collection, so the
          // SVG renders only with the document's own fonts.
          var fonts = (_fonts as IDocumentGlobalFontsProvider)?.GetFonts();
          if(fonts != null && fonts.Count > 0)
          {
            doc.FontCollection = fonts;
            doc.FontFallbackScope = FontFallbackScope.FontCollectionOnly;
            doc.RestrictedFontLookup = true;
          }
          gSvg.DrawSvg(doc, boundsSvg);
        }

        bmp.SaveAsPng(mStreamOut);
      }
      // Rewound so the clip and image-item code read the PNG from its start.
      mStreamOut.Position = 0;
      ProcessImageItem(mStreamOut, svg.Bounds, new ImageFormatInfo());
    }
    private void ProcessImageItem(CanvasItem canvasItem)
    {
      ProcessImageItem(canvasItem, new ImageFormatInfo());
    }

    /// <summary>
    /// Handles only bitmap image types. The hyperlink comes from a LinkItem, or is empty otherwise.
    /// The PNG is encoded on the first use of an InnerKey and the cached stream is reused
    /// afterwards.
    /// </summary>
    private void ProcessImageItem(CanvasItem canvasItem, ImageFormatInfo imageFormat)
    {
      switch (canvasItem.Type)
      {
        case CanvasType.EnhMeta:
        case CanvasType.JPEG:
        case CanvasType.PING:
        case CanvasType.EnhMetaLink:
        case CanvasType.JPEGLink:
        case CanvasType.PINGLink:
          var image = (ResourcedCanvasItem)canvasItem;
          imageFormat.Hyperlink = (canvasItem as LinkItem) is LinkItem br ? br.Link : string.Empty;
          MemoryStream imageData;
          if (!_imagesData.TryGetValue(image.InnerKey, out imageData))
          {
            imageData = PngStream(image.GetImage().Image);
            _imagesData[image.InnerKey] = imageData;
          }
          ProcessImageItem(imageData, image.Bounds, imageFormat);
          break;
        default:
          return;
      }
    }

    /// <summary>
    /// Computes the image cell. OutBounds defaults to the image bounds. With an active clip, a
    /// whole picture keeps its stream, a partial one is re-encoded cropped, and any other result
    /// yields no item. The out-bounds are then grown to the minimum row height and column width.
    /// </summary>
    private void ProcessImageItem(MemoryStream imageData, RectangleF bounds, ImageFormatInfo imageFormat)
    {
      LayoutItem ip = null;
      imageFormat.ImageBounds = bounds;
      // If outbounds isn't specified then it is set to bounds of the image.
      RectangleF bo = imageFormat.OutBounds;
      if (!imageFormat.HasOutBounds)
      {
        bo = bounds;
        imageFormat.OutBounds = bo;
      }
      if (_outputContext.IsClipActive && imageData != null)
      {
        // FromStream reads the stream, so its position is reset for the whole-picture case and for
        // later cache hits.
        var image = System.Drawing.Image.FromStream(imageData);
        imageData.Position = 0;
        var clipResult = CanvasUtils.ClipImage(ref image, ref bounds, _outputContext.ClipRect);
        // The below will return the area of the outbounds that appear within the
        // Clip region.
        if (imageFormat.HasOutBounds)
        {
          CanvasUtils.ClipShapeBounds(ref bo, _outputContext.ClipRect);
          imageFormat.OutBounds = bo;
        }
        else
        {
          imageFormat.OutBounds = bounds;
        }

        switch (clipResult)
        {
          case CanvasUtils.ClipResult.WholePicture:
            ip = new ImagePageItem(imageData, _outputContext, imageFormat);
            break;
          case CanvasUtils.ClipResult.Partial:
            ip = new ImagePageItem(PngStream(image), _outputContext, imageFormat);
            break;
        }
      }
      else
      {
        if (imageData != null)
        {
          ip = new ImagePageItem(imageData, _outputContext, imageFormat);
        }
      }

      if (ip != null)
      {
        // Minimum row height applies only with cell merging; minimum column width applies always.
        if (_exportSettings.CanUseCellMerging && _exportSettings.MinRowHeight > bo.Height)
        {
          if (!imageFormat.HasOutBounds)
          {
            bounds.Height = _exportSettings.MinRowHeight;
          }
          else
          {
            // Image bounds scale about the out-bounds top. With minimum 0.3 and out-bounds top 1.0
            // and height 0.2, scale is 1.5, so an image at 1.1 with height 0.1 becomes 1.15 with
            // height 0.15.
            var scale = _exportSettings.MinRowHeight / bo.Height;
            bounds.Height = bounds.Height * scale;
            bounds.Y = bounds.Top - ((bo.Top - bounds.Top) * (scale - 1));
          }
          bo.Height = _exportSettings.MinRowHeight;
        }

        if (_exportSettings.MinColumnWidth > bo.Width)
        {
          if (!imageFormat.HasOutBounds)
          {
            bounds.Width = _exportSettings.MinColumnWidth;
          }
          else
          {
            var scale = _exportSettings.MinColumnWidth / bo.Width;
            bounds.Width = bounds.Width * scale;
            bounds.X = bounds.Left - ((bo.Left - bounds.Left) * (scale - 1));
          }
          bo.Width = _exportSettings.MinColumnWidth;
        }

        ip.Bounds = bo;
        imageFormat.OutBounds = bo;
        imageFormat.ImageBounds = bounds;
        // An image takes the lookahead border, so the border item itself is skipped later.
        if (_upcomingBorder != null)
        {
          ip.Border = _upcomingBorder;
          _eatNextBorderItem = true;
        }

        _pageItems.Add(ip);
      }
    }

    /// <summary>
    /// Cells are processed row by row. _currentTable is set only for this loop because
    /// ProcessPageCell reads its location.
    /// </summary>
    private void ProcessTable(Table table, IFontResolver fontResolver, CompatibilityModes compatibilityMode)
    {
      _currentTable = table;
      foreach (object tr in table.Rows)
      {
        foreach (PageCell tdata in ((Row)tr).Cells)
        {
          ProcessPageCell(tdata, fontResolver, compatibilityMode);
        }
      }

      _currentTable = null;
    }

    /// <summary>
    /// Each cell's page goes through a nested builder with its own render context and a copy of the
    /// settings, sharing only the image cache. Cell alignment maps Near, Far and Center to left,
    /// right and center, and anything else to left. Several text items collapse into one cell;
    /// otherwise each item gets the cell's rectangle and border.
    /// </summary>
    private void ProcessPageCell(PageCell cell, IFontResolver fontResolver, CompatibilityModes compatibilityMode)
    {
      var absoluteRect = cell.Bounds;

      // properties were defined with relative info; we need to cover relative to absolute
      absoluteRect.Offset(_currentTable.Bounds.Location);

      // Copies the settings by value into a new options object for the nested builder.
      var exportSettings = new SheetLayoutOptions(_exportSettings.CanUseCellMerging,
                                         (int)_exportSettings.Tweak,
                                         _exportSettings.FileFormat,
                                         _exportSettings.MinRowHeight,
                                         _exportSettings.MinColumnWidth);

      PageItemCollection cellPageItems =
        new ExcelPageBuilder(CanvasUtils.ConvertToFilteredPage(cell.Page), _textService, _imageConverterService, _fonts, exportSettings)
        { _imagesData = _imagesData }.ProcessPageItems(fontResolver, compatibilityMode);
      // Applying the Align attribute on only textbox
      var alignmentType = TextAlignment.Left;
      switch (cell.Attributes.Align)
      {
        case CellAlignmentTypes.Near:
          alignmentType = TextAlignment.Left;
          break;

        case CellAlignmentTypes.Far:
          alignmentType = TextAlignment.Right;
          break;

        case CellAlignmentTypes.Center:
          alignmentType = TextAlignment.Center;
          break;
        default:
          alignmentType = TextAlignment.Left;
          break;
      }

      // With more than one text item, non-text items are dropped and the texts are joined, each
      // followed by "\n". Two items "A" and "B" give "A\nB\n".
      if (cellPageItems.Count > 1)
      {
        int count = 0;
        StringBuilder itemText = new StringBuilder();
        foreach (LayoutItem api in cellPageItems)
        {
          var etr = api as TextPageItem;
          if (etr != null)
          {
            count++;
            ItemStyle td = new ItemStyle(etr.Style.BackColor, etr.Style.BackStyleTransparent, alignmentType, etr.Style.VerticalTextAlignment, etr.Style.TextAngle, etr.Style.ForeColor, etr.Style.Font, etr.Style.CharacterSpacing, etr.Style.Padding);
            etr.Style = td;
            itemText.Append(etr.Text + new string('\n', 1));
          }
        }
        //Create text in cell

        if (count > 1)
        {
          // Takes the style of the first item in the cell, whatever its type.
          TextPageItem etr = new TextPageItem(absoluteRect, cellPageItems[0].Style, itemText.ToString(), string.Empty, false, null);
          etr.Border = cell.Attributes.Border.Clone();

          // Forced merging is set for every format except Xls95.
          if (_exportSettings.FileFormat != FileFormat.Xls95)
          {
            etr.ForceMergeCell = true;
          }

          _pageItems.Add(etr);
          return;
        }
      }

      // need to offset each item's bounds by the cell's location to make them absolute
      // with respect to the page.
      foreach (LayoutItem api in cellPageItems)
      {
        if (api.IsTextRecord)
        {
          var new_TextMapperStyle = new ItemStyle(api.Style.BackColor, api.Style.BackStyleTransparent, alignmentType, api.Style.VerticalTextAlignment, api.Style.TextAngle, api.Style.ForeColor, api.Style.Font, api.Style.CharacterSpacing, api.Style.Padding);
          api.Style = new_TextMapperStyle;
        }
        // Every item gets the whole cell rectangle. Images keep their own image bounds, shifted by
        // the table location.
        RectangleF offsetRect = cell.Bounds;
        offsetRect.Offset(_currentTable.Bounds.Location);
        api.Bounds = offsetRect;
        var gib = api as ImagePageItem;
        if (gib != null)
        {
          RectangleF gibOffsetRect = gib.ImageBounds;
          gibOffsetRect.Offset(_currentTable.Bounds.Location);
          gib.ImageBounds = gibOffsetRect;
        }
        // Cloned, so each item can change its border without touching the cell attributes or other
        // items.
        api.Border = cell.Attributes.Border.Clone();
        if (_exportSettings.FileFormat != FileFormat.Xls95)
        {
          api.ForceMergeCell = true;
        }

        _pageItems.Add(api);
      }
    }

    /// <summary>
    /// Records section and control kind in the render context, where the border-offset and
    /// bounds-recovery logic read ControlType. End markers reset them to None and null names.
    /// </summary>
    private void ProcessSectionControlInfo(CanvasItem canvasItem)
    {
      switch (canvasItem.Type)
      {
        case CanvasType.SectionInfo:
          SectionInfo section = canvasItem as SectionInfo;
          if (section != null)
          {
            _outputContext.SectionType = section.SectionType;
          }
          break;
        case CanvasType.SectionInfoEnd:
          _outputContext.SectionType = SectionType.None;
          _outputContext.SectionName = null;
          break;
        case CanvasType.ControlInfo:
          ControlInfo info = canvasItem as ControlInfo;
          if (info != null)
          {
            _outputContext.ControlType = info.ControlType;
            _outputContext.ControlName = info.Name;
          }
          break;
        case CanvasType.ControlInfoEnd:
          // The TextInfo belongs to the control, so it ends with it.
          if (_textInfo != null)
          {
            _textInfo = null;
          }
          _outputContext.ControlType = ControlType.None;
          _outputContext.ControlName = null;
          break;
        default:
          return;
      }
    }
    /// <summary>
    /// The image as PNG, the stream at its start.
    /// </summary>
    private static MemoryStream PngStream(System.Drawing.Image image)
    {
      var stream = new MemoryStream();
      image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
      stream.Position = 0;
      return stream;
    }
    #endregion Private Methods
  }
}
