/*
 * Adapts the report renderer's drawing calls to a PDF page by wrapping a GraphicsCanvas over the
 * page graphics and adding PDF-specific behaviour. Before each layout area is drawn, PreRender
 * lets the PageTagger open structure tags when accessibility is on, and it diverts input-field
 * areas to a handler instead of drawing them. PostRender lets the tagger close those tags. Fields
 * with a tab index are held back and handed to the handler when the canvas is disposed, ordered by
 * tab index. Text whose content is known only later is first registered with the tagger and then
 * drawn in a second pass inside its tag, while the IAccessibleCanvas methods map accessible
 * elements to PDF structure tags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa.Tags;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Export;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.Documents.Pdf;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.ReportsCore.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using IReportDrawingCanvas = GrapeCity.QuaveRen.Drawing.IDrawingCanvasEx;
namespace GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions
{
    /// <summary>
    /// Represents a drawing canvas for rendering the pdf report to the PDF page.
    /// </summary>
    internal sealed class PdfDrawingCanvas : DrawingCanvasBase, IReportDrawingCanvas, IAccessibleCanvas, IDelayedContentRenderer
    {
        /// <summary>
        /// Creates a new instance of the <see cref="PdfDrawingCanvas"/> class.
        /// </summary>
        /// <param name="page">PDF page to create rendering for.</param>
        /// <param name="imageManager"><see cref="ImageManager"/> instance to be used with the canvas.</param>
        /// <param name="fontsFactory"><see cref="IFontsFactory"/> instance to be used with the canvas.</param>
        /// <param name="lineBreaking"><see cref="LineBreakingAlgorithm"/> to be used with the canvas.</param>
        /// <returns>An <see cref="IDrawingCanvas"/> with rendering to the PDF page.</returns>
        internal static IDrawingCanvas Create(
            GrapeCity.Documents.Pdf.Page page,
            ImageManager imageManager,
            IFontsFactory fontsFactory,
            LineBreakingAlgorithm lineBreaking,
            PageTagger tagBuilder,
            bool enableAccessibility,
            bool convertTransparentColors,
            bool convertImageTransparency,
            EmulateFontStyle fontStyleEmulation,
            Action<RectangleF, IInputField> inputFieldHandler = null)
        {
            // Font style emulation is switched on in the graphics canvas only for
            // EmulateFontStyle.Always. Every other value passes false.
            var graphicsCanvas = new GraphicsCanvas(page.Graphics, imageManager, fontsFactory, fontStyleEmulation == EmulateFontStyle.Always);

            return new PdfDrawingCanvas(page, graphicsCanvas, enableAccessibility, convertTransparentColors, convertImageTransparency, tagBuilder, inputFieldHandler);
        }

        private readonly GrapeCity.Documents.Pdf.Page _page;
        private readonly bool _convertTransparentColor;
        private readonly bool _convertImageTransparency;
        private readonly bool _enableAccessibility;
        private readonly Action<RectangleF, IInputField> _fieldHandler;
        private readonly PageTagger _tagBuilder;

        /// <summary>
        /// Created on the first tab-indexed field and keyed by TabIndex, so the handler later
        /// receives fields in ascending tab order. Fields that share an index keep their arrival
        /// order. The list is reset to null on dispose.
        /// </summary>
        private SortedList<int, List<Tuple<IInputFieldWithTabIndex, RectangleF>>> _tabIndexedItems;

        private PdfDrawingCanvas(
            GrapeCity.Documents.Pdf.Page page,
            IDrawingCanvas canvas,
            bool enableAccessibility,
            bool convertTransparentColors,
            bool convertImageTransparency,
            PageTagger tagBuilder,
            Action<RectangleF, IInputField> fieldHandler) : base(canvas)
        {
            _page = page;
            _enableAccessibility = enableAccessibility;
            _convertTransparentColor = convertTransparentColors;
            _convertImageTransparency = convertImageTransparency;
            _fieldHandler = fieldHandler;
            _tagBuilder = tagBuilder;
        }

        bool IReportDrawingCanvas.PreRender(GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area)
        {
            // Structure tags are opened here only when accessibility is enabled.
            if (_enableAccessibility)
            {
                _tagBuilder?.PreRender(area, _page);
            }

            // OnDispose calls the handler without a null check, so tab-indexed fields are
            // collected only when a handler was supplied.
            if (_fieldHandler != null)
            {
                if (area.ReportItem is IInputFieldWithTabIndex inputFieldWithTabIndex)
                {
                    if (_tabIndexedItems == null)
                    {
                        _tabIndexedItems = new SortedList<int, List<Tuple<IInputFieldWithTabIndex, RectangleF>>>();
                    }

                    List<Tuple<IInputFieldWithTabIndex, RectangleF>> items;
                    if (!_tabIndexedItems.ContainsKey(inputFieldWithTabIndex.TabIndex))
                    {
                        _tabIndexedItems[inputFieldWithTabIndex.TabIndex] = items = new List<Tuple<IInputFieldWithTabIndex, RectangleF>>();
                    }
                    else
                    {
                        items = _tabIndexedItems[inputFieldWithTabIndex.TabIndex];
                    }

                    items.Add(new Tuple<IInputFieldWithTabIndex, RectangleF>(
                        inputFieldWithTabIndex,
                        new RectangleF(area.Left, area.Top, area.Width, area.Height)));
                    // Like a plain input field below, this area returns false, but its handler
                    // call is postponed to OnDispose.
                    return false;
                }
            }

            // Without a handler, an input field still returns false, but nothing is invoked for
            // it.
            if (area.ReportItem is IInputField field)
            {
                _fieldHandler?.Invoke(
                    new RectangleF(area.Left, area.Top, area.Width, area.Height),
                    field);
                return false;
            }

            return true;
        }

        void IReportDrawingCanvas.PostRender(GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area)
        {
            _tagBuilder?.PostRender(area, _page);
        }

        public void RenderDelayedContent(DelayedTextInfo delayedTextInfo)
        {
            // The tag is disposed when the method returns, after DrawString, so the text is drawn
            // while the tag is open. With no tagger, the using receives null and the text is drawn
            // untagged.
            using var tag = _tagBuilder?.DrawDelayContent(
                _page,
                delayedTextInfo.Text,
                delayedTextInfo.LayoutRectangle,
                delayedTextInfo.TextBox);
            Canvas.DrawString(
                PrepareText(delayedTextInfo.Text),
                delayedTextInfo.Font,
                delayedTextInfo.Brush,
                delayedTextInfo.LayoutRectangle,
                delayedTextInfo.Format);
        }

        public void AddDelayedContent(DelayedTextInfo delayedTextInfo)
        {
            _tagBuilder?.AddDelayContent(_page, delayedTextInfo.LayoutRectangle, delayedTextInfo.TextBox);
        }

        public bool IsDelayedContentSupported => true;

        void IReportDrawingCanvas.DrawStringWithDelayedContent(FontInfo fi, BrushEx brush, RectangleF rect, StringFormatEx format, GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITextItem item)
        {
            // Nothing is drawn yet: the place is only registered; the content comes in the 2nd render pass.
            AddDelayedContent(new DelayedTextInfo(null, fi, brush, rect, format, item));
        }

        void IReportDrawingCanvas.DrawDelayedString(string text, FontInfo fi, BrushEx brush, RectangleF rect, StringFormatEx format, GrapeCity.QuaveRen.Extensibility.Rendering.Components.ITextItem item)
        {
            // The 2nd render pass: the content is drawn through RenderDelayedContent, inside its tag.
            RenderDelayedContent(new DelayedTextInfo(text, fi, brush, rect, format, item));
        }

        bool IReportDrawingCanvas.IsDrawStringWithDelayedContentSupported => true;

        void IReportDrawingCanvas.RenderAction(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IAction action, RectangleF rect, int depth)
        {
        }

        protected override Color TranslateColor(Color color)
        {
            // FromArgb(255, color) keeps the RGB parts and forces full opacity. For example, ARGB
            // (128,255,0,0) becomes (255,255,0,0).
            return _convertTransparentColor ? Color.FromArgb(255, color) : color;
        }

        protected override string PrepareText(string text)
        {
            // When the image-transparency flag is off, variation selectors are stripped through
            // RemoveVariationSelectors. When it is on, the text passes through unchanged.
            return _convertImageTransparency ? text : RemoveVariationSelectors(text);
        }

        public override void DrawImage(ImageEx image, float x, float y, float width, float height, float opacity)
        {
            // With transparent-colour conversion on, every image is drawn at opacity 100, whatever
            // value was requested.
            Canvas.DrawImage(image, x, y, width, height, _convertTransparentColor ? 100f : opacity);
        }

        /// <summary>
        /// Removes each surrogate pair for which IsIvs is true and copies every other character.
        /// The builder is created only at the first removal, seeded with the text before it, so
        /// text without such pairs is returned as the same instance. Example: for "a", an IVS pair,
        /// then "b", index 0 copies nothing yet. Index 1 creates a builder holding "a" and skips
        /// indices 1 and 2, and index 3 appends "b", giving "ab".
        /// </summary>
        internal static string RemoveVariationSelectors(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            StringBuilder result = null;
            for (int i = 0; i < text.Length; i++)
            {
                if (!char.IsSurrogatePair(text, i))
                {
                    result?.Append(text[i]);
                    continue;
                }

                // A pair that is not IVS is copied as both of its code units, and the index moves
                // past the low surrogate.
                if (!text.IsIvs(i))
                {
                    result?.Append(text[i]);
                    i++;
                    result?.Append(text[i]);
                    continue;
                }

                if (result == null)
                {
                    result = i > 0 ? new StringBuilder(text, 0, i, text.Length) : new StringBuilder(text.Length);
                }

                // Skipping the low surrogate here, together with the loop increment, drops both
                // units of the pair.
                i++;
            }

            return result?.ToString() ?? text;
        }

        // IAccessibleCanvas implementation
        public void StartElement(AccessibleElement element)
        {
            switch (element)
            {
                case AccessibleList _:
                    _tagBuilder?.StartTag(TagType.L, _page);
                    break;
                // LI and LBody are opened together, so the item's content is nested in LBody.
                case AccessibleListItem _:
                    _tagBuilder?.StartTag(TagType.LI, _page);
                    _tagBuilder?.StartTag(TagType.LBody, _page);
                    break;
                // A label first closes the innermost open tag, such as the LBody opened with the
                // item, and then opens Lbl in its place.
                case AccessibleListItemLabel _:
                    _tagBuilder?.EndTag(_page);
                    _tagBuilder?.StartTag(TagType.Lbl, _page);
                    break;
                case AccessibleImage image:
                    _tagBuilder?.StartTag(TagType.Figure, _page, image.Size, image.AccessibleDescription);
                    break;
                case AccessibleContainer _:
                    _tagBuilder?.StartTag(TagType.Div, _page);
                    break;
                case AccessibleHeading heading:
                    // Heading level n maps to the TagType member Hn. If no such member exists,
                    // TryParse leaves headingType at TagType's default value, and that tag is
                    // started.
                    _ = Enum.TryParse($"H{heading.Level}", out TagType headingType);
                    _tagBuilder?.StartTag(headingType, _page);
                    break;
                case AccessibleParagraph _:
                    _tagBuilder?.StartTag(TagType.P, _page);
                    break;
            }
        }

        public void EndElement()
        {
            if (_enableAccessibility)
            {
                var state = _tagBuilder?.GetPageState(_page);
                // Peek reads the innermost open structure element. If that element is LBody, it is
                // closed first, so the second EndTag also closes the LI opened alongside it.
                var elementType = state?.Contents.Peek().StructElement.Type;
                if (elementType == TagType.LBody.ToString())
                {
                    _tagBuilder?.EndTag(_page);
                }

                _tagBuilder?.EndTag(_page);
            }
        }

        protected override void OnDispose()
        {
            base.OnDispose();

            // After base disposal, the held-back fields go to the handler in ascending tab index,
            // each with its rectangle and cast to IInputField.
            if (_tabIndexedItems != null)
            {
                foreach (var tabIndexedItem in _tabIndexedItems)
                {
                    foreach (var item in tabIndexedItem.Value)
                    {
                        _fieldHandler(item.Item2, (IInputField)item.Item1);
                    }
                }
            }

            _tabIndexedItems = null;
        }
    }
}
