/*
 * Draws the data panel shown under a chart in the designer and turns clicks on it into designer
 * selections. BaseDataAdornerGlyph holds the shared layout sizes, converted once from points and
 * inches to display units, plus helpers that draw a header strip and fit measured item labels into
 * a width. CategoryGlyph paints the chart's category labels as a row of flat buttons below the
 * chart and caches the widths it laid out. It then reuses those widths to find which label a click
 * hit. DataAdorner puts the values, category and encodings glyphs on one adorner, records through
 * callbacks which encoding kind was last picked, and adds or removes glyphs to suit the plot type.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel.DV;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.UI
{
    internal abstract class BaseDataAdornerGlyph : Glyph
    {
        /// <summary>
        /// These layout sizes are computed once, when the type is first used, from fixed lengths
        /// converted with the unscaled display conversions.
        /// </summary>
        protected static readonly int FieldItemsHorzSpace = ConversionService.ToDisplayWidthUnscaled(new Length("1pt"));
        protected static readonly int FieldItemsVertSpace = ConversionService.ToDisplayHeightUnscaled(new Length("1pt"));
        protected static readonly int FieldItemsHorzPadding = ConversionService.ToDisplayWidthUnscaled(new Length("2pt"));
        protected static readonly int FieldItemsVertPadding = ConversionService.ToDisplayHeightUnscaled(new Length("2pt"));
        protected static readonly int AdornerBorderWidth = ConversionService.ToDisplayWidthUnscaled(new Length("2pt"));
        protected static readonly Size ItemTextPadding = new Size(ConversionService.ToDisplayWidthUnscaled(new Length("1pt")), ConversionService.ToDisplayHeightUnscaled(new Length("1pt")));
        protected static readonly Font AdornerFont = new Font("Tahoma", 10);
        protected static readonly Pen SelectedAdornerPen = new Pen(Brushes.DarkBlue, 2);
        protected static readonly Brush AdornerItemTextBrush = new SolidBrush(Color.FromKnownColor(KnownColor.WindowText));
        /// <summary>
        /// The header strip is one and a half font heights tall, truncated to an integer; e.g. a
        /// font height of 15 gives 22.
        /// </summary>
        protected static readonly int HeaderHeight = (int)(AdornerFont.Height * 1.5);
        protected static readonly Brush AdornerBackgroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Window));
        protected static readonly int HeaderIconLeftTopPadding = ConversionService.ToDisplayHeightUnscaled(new Length("2pt"));
        protected static readonly Brush AdornerBorderBrush = new SolidBrush(Color.DarkGray);
        /// <summary>
        /// Half the border width plus 4pt; Paint leaves this gap above the panel's gray frame.
        /// </summary>
        protected static readonly int AdornerPaddingWidth = AdornerBorderWidth / 2 + ConversionService.ToDisplayWidthUnscaled(new Length("4pt"));
        protected static readonly int DataAdornerWidth = ConversionService.ToDisplayWidthUnscaled(new Length("1.5in")) + AdornerPaddingWidth;
        /// <summary>
        /// Total panel height: an item row of 1.5 font heights with vertical padding on both sides,
        /// plus the border width, the top gap and the header strip.
        /// </summary>
        protected static readonly int DataAdornerHeight = (int)(AdornerFont.Height * 1.5) + FieldItemsVertPadding * 2 + AdornerBorderWidth + AdornerPaddingWidth + HeaderHeight;

        /// <summary>
        /// Each subclass sets _image and _text for DrawHeader, which reads _image's size and so
        /// needs it set before painting.
        /// </summary>
        protected DvChartDesigner _designer;
        protected Image _image;
        protected string _text;

        protected BaseDataAdornerGlyph(DvChartDesigner designer) : base(designer.Behavior)
        {
            _designer = designer;
        }

        public override Cursor GetHitTest(Point p)
        {
            if (Bounds.Contains(p))
            {
                return Behavior.Cursor;
            }

            return null;
        }

        public override Control ComponentDesigner => _designer;

        public override IComponent Component => _designer.Component;

        /// <summary>
        /// Fills a header strip across the top of bounds, draws the icon inset by the padding and
        /// the text to its right, trimmed with an ellipsis and vertically centered. It returns the
        /// rest of bounds below the strip so callers lay out items there.
        /// </summary>
        protected Rectangle DrawHeader(Graphics graphics, Rectangle bounds)
        {
            var headerBackgroundRect = new Rectangle(bounds.X, bounds.Y, bounds.Width, HeaderHeight);
            graphics.FillRectangle(new SolidBrush(Color.WhiteSmoke), headerBackgroundRect);

            var headerIconLocation = new Rectangle(headerBackgroundRect.X + HeaderIconLeftTopPadding, headerBackgroundRect.Y + HeaderIconLeftTopPadding, _image.Width, _image.Height);
            graphics.DrawImage(_image, headerIconLocation);

            var headerTextLocation = headerBackgroundRect;
            // The text starts after the icon, with the padding counted on both sides of the icon.
            headerTextLocation.X += _image.Width + HeaderIconLeftTopPadding * 2;
            graphics.DrawString(_text, AdornerFont, new SolidBrush(Color.Black), headerTextLocation, TextFormat);

            return new Rectangle(bounds.X, bounds.Y + HeaderHeight, bounds.Width, bounds.Height - HeaderHeight);
        }

        /// <summary>
        /// Measured label widths are used as they are when they fit. Otherwise every item gets the
        /// same width: the space left after gaps and padding, divided by one more than the item
        /// count. E.g. maxWidth 300, four items, gap 1 and padding 3 give (300 - 3 - 3) / 5 = 58
        /// each.
        /// </summary>
        protected int[] GetItemWidths(List<string> itemTexts, int maxWidth)
        {
            int[] widths;
            var totalWidths = MeasureStringsHorizontally(itemTexts, out widths);
            var itemsSpace = FieldItemsHorzSpace * (itemTexts.Count - 1);
            totalWidths += itemsSpace + FieldItemsHorzPadding;
            if (totalWidths >= maxWidth)
            {
                widths[0] = (maxWidth - itemsSpace - FieldItemsHorzPadding) / (itemTexts.Count + 1);
                // Integer division can round a very small width to zero; only an exact zero is
                // replaced, by twice the item gap.
                if (widths[0] == 0)
                    widths[0] = FieldItemsHorzSpace * 2;
                for (var i = 1; i < widths.Length; i++)
                {
                    widths[i] = widths[0];
                }
            }

            return widths;
        }

        /// <summary>
        /// Multiplying before dividing keeps more precision: a font height of 15 gives 45 / 2 = 22
        /// rather than 7 * 3 = 21.
        /// </summary>
        protected int GetItemHeight()
        {
            return AdornerFont.Height * 3 / 2;
        }

        /// <summary>
        /// Measures every label on the adorner window's graphics and returns the sum; widths gets
        /// one entry per label, including text padding on both sides. A null or empty list, or a
        /// missing behavior service, gives 0 and an empty array.
        /// </summary>
        private int MeasureStringsHorizontally(List<string> strings, out int[] widths)
        {
            widths = new int[0];
            if (strings == null || strings.Count == 0)
            {
                return 0;
            }

            if (_designer.BehaviorService == null)
            {
                return 0;
            }

            widths = new int[strings.Count];
            var totalWidth = 0;
            var graphics = _designer.BehaviorService.AdornerWindowGraphics;
            var state = graphics.Save();
            try
            {
                // Pixel units make the widths match the pixel layout. The previous state is
                // restored afterwards because this graphics object belongs to the adorner window.
                graphics.PageUnit = GraphicsUnit.Pixel;
                for (var i = 0; i < strings.Count; i++)
                {
                    widths[i] = MeasureStringHorizontally(graphics, strings[i]) + ItemTextPadding.Width * 2;
                    totalWidth += widths[i];
                }
            }
            finally
            {
                graphics.Restore(state);
            }
            return totalWidth;
        }

        protected int MeasureStringHorizontally(Graphics graphics, string itemText)
        {
            if (itemText == null || graphics == null)
            {
                return 0;
            }
            // Measures with the same centered, no-wrap format used to draw items, and rounds up so
            // truncation never makes the width smaller than the text.
            var size = graphics.MeasureString(itemText, AdornerFont, new PointF(0f,0f), HorizontalTextFormat);

            return (int)Math.Ceiling(size.Width);
        }

        /// <summary>
        /// Each read clones the generic default format, so every caller gets a new instance it may
        /// change.
        /// </summary>
        protected StringFormat TextFormat
        {
            get
            {
                var format = StringFormat.GenericDefault.Clone() as StringFormat;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Near;
                return format;
            }
        }

        protected StringFormat HorizontalTextFormat
        {
            get
            {
                var format = StringFormat.GenericDefault.Clone() as StringFormat;

                format.Trimming = StringTrimming.EllipsisCharacter;
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                // With no wrapping, each label stays on one line, and overflow is cut with an
                // ellipsis.
                format.FormatFlags = StringFormatFlags.NoWrap;

                return format;
            }
        }
    }

    internal sealed class CategoryGlyph : BaseDataAdornerGlyph
    {
        public CategoryGlyph(DvChartDesigner designer, Action<PlotEncodingsType> changeSelectedEncodingType) : base(designer)
        {
            _text = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.GetString("DvChartCategoriesHeaderText");
            _image = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.MakeTransparent(CommonResources.DvChartCategory);
            _itemWidths = new int[0];
            _changeSelectedEncodingType = changeSelectedEncodingType;
        }

        public override Rectangle Bounds
        {
            get
            {
                // The panel is a strip DataAdornerHeight tall with the designer client rectangle's
                // width, placed directly below that rectangle; e.g. a client rectangle of (0, 0,
                // 400, 300) gives (0, 300, 400, DataAdornerHeight).
                if (_designer == null)
                {
                    return new Rectangle();
                }

                var rect = Utils.GetClientRectangle(_designer);

                Rectangle bounds = new Rectangle(rect.Left, rect.Top, rect.Width, DataAdornerHeight);
                bounds.Y += rect.Height;

                return bounds;
            }
        }

        public override Guid UIContext => CommandConstants.DvChartCategoryUIContext;

        internal override object GetObjectAtPoint(Point point)
        {
            // Walks the item widths cached by the last Paint, advancing by each width plus the
            // gap, and takes the first item that contains the point. Before any Paint, or after a
            // Paint with no labels, the array is empty and every click selects the chart
            // component.
            int selected = -1;
            Rectangle rect = Bounds;
            rect.Inflate(-AdornerBorderWidth / 2, -AdornerBorderWidth / 2);

            int itemLeft = rect.Left + FieldItemsHorzPadding;
            int itemTop = rect.Top + FieldItemsVertPadding;
            int itemHeight = rect.Height - 2 * FieldItemsVertPadding;

            for (int i = 0; i < _itemWidths.Length; i++)
            {
                var itemRect = new Rectangle(itemLeft, itemTop, _itemWidths[i], itemHeight);
                if (itemRect.Contains(point))
                {
                    selected = i;
                    break;
                }
                itemLeft += _itemWidths[i] + FieldItemsHorzSpace;
            }

            if (selected >= 0)
            {
                // A hit selects that category value and reports Category as the encoding kind
                // through the callback supplied by DataAdorner.
                _designer.SelectedItem = _designer.GetPlotCategoryValue(selected);
                _changeSelectedEncodingType(PlotEncodingsType.Category);
            }
            else
            {
                // A miss reselects the chart component itself and leaves the reported encoding
                // kind unchanged.
                _designer.SelectedItem = _designer.Component;
            }
            return selected < 0
                    ? (object)_designer.Component
                    : _designer.SelectedItem;
        }

        public override void Paint(PaintEventArgs pe)
        {
            // Draw the background
            Rectangle bounds = new Rectangle(Bounds.Left, Bounds.Top + AdornerPaddingWidth, Bounds.Width, DataAdornerHeight - AdornerPaddingWidth);

            // The gray fill starts AdornerPaddingWidth below the glyph's top, leaving a gap under
            // the chart; shrinking by half the border width next leaves a gray frame around the
            // content.
            pe.Graphics.FillRectangle(AdornerBorderBrush, bounds);

            bounds.Inflate(-AdornerBorderWidth / 2, -AdornerBorderWidth / 2);

            // Draw the adorner item texts.

            int selectedCategoryRuntimeIndex;
            // The designer returns the labels along with the index of the category to highlight
            // below.
            List<string> itemTexts = _designer.GetPlotCategoryValueLabel(out selectedCategoryRuntimeIndex);

            bounds = DrawHeader(pe.Graphics, bounds);
            pe.Graphics.FillRectangle(AdornerBackgroundBrush, bounds);

            if (itemTexts != null && itemTexts.Count > 0)
            {
                // Widths are recomputed on every paint and cached for GetObjectAtPoint, so any
                // change to this layout must be matched in that hit-test walk.
                _itemWidths = GetItemWidths(itemTexts, bounds.Width);
                int itemLeft = bounds.Left + FieldItemsHorzPadding;
                int itemTop = bounds.Top + FieldItemsVertPadding;
                int itemHeight = bounds.Height - 2 * FieldItemsVertPadding;

                for (int i = 0; i < _itemWidths.Length; i++)
                {
                    var rect = new Rectangle(itemLeft, itemTop, _itemWidths[i], itemHeight);

                    // Item color category doesn't make sense.  Just draw the border rectangle.
                    ControlPaint.DrawButton(pe.Graphics, rect, ButtonState.Flat);

                    if (selectedCategoryRuntimeIndex == i)
                    {
                        // The highlighted item gets a dark blue outline of width 2 drawn over its
                        // flat button.
                        pe.Graphics.DrawRectangle(SelectedAdornerPen, rect);
                    }
                    // The text is inset by ItemTextPadding, the same padding that was added twice
                    // into each measured width.
                    rect.Inflate(-ItemTextPadding.Width, -ItemTextPadding.Height);
                    pe.Graphics.DrawString(itemTexts[i], AdornerFont, AdornerItemTextBrush, rect, HorizontalTextFormat);
                    itemLeft += _itemWidths[i] + FieldItemsHorzSpace;
                }
            }
            else
            {
                // With no labels the cache is cleared, so stale widths cannot produce hits.
                _itemWidths = new int[0];
            }
        }

        // Item width cached in last draw.
        private int[] _itemWidths;
        /// <summary>
        /// A callback from DataAdorner that records which encoding kind was last selected.
        /// </summary>
        private readonly Action<PlotEncodingsType> _changeSelectedEncodingType;
    }

    internal class DataAdorner
    {
        /// <summary>
        /// The last encoding kind reported by any of the three glyphs; only their callbacks set it.
        /// </summary>
        public PlotEncodingsType SelectedEncodingPlotType { get; private set; }
        public Adorner Adorner { get; }

        public ValuesGlyph ValuesGlyph { get; }

        public CategoryGlyph CategoryGlyph { get; }

        public EncodingsGlyph EncodingsGlyph { get; }

        public DataAdorner(DvChartDesigner designer)
        {
            // All three glyphs share one adorner, and each receives a callback that writes
            // SelectedEncodingPlotType.
            Adorner = new Adorner(designer.BehaviorService);
            ValuesGlyph = new ValuesGlyph(designer, (type) => { this.SelectedEncodingPlotType = type; });
            Adorner.Glyphs.Add(ValuesGlyph);

            CategoryGlyph = new CategoryGlyph(designer, (type) => { this.SelectedEncodingPlotType = type; });
            Adorner.Glyphs.Add(CategoryGlyph);

            EncodingsGlyph = new EncodingsGlyph(designer, (type) => { this.SelectedEncodingPlotType = type; });
            Adorner.Glyphs.Add(EncodingsGlyph);
        }

        /// <summary>
        ///   Sets the visibility of encodings and values based on rule.
        /// </summary>
        /// <param name="plotType">Chart type of plot</param>
        internal void SetVisibility(PlotChartType plotType)
        {
            // Restoring everything first undoes removals and hidden parts left by an earlier call,
            // so the result depends only on the new plot type; plot types not listed keep
            // everything shown.
            ShowAll();
            switch (plotType)
            {
                // for column, bar, area, Gantt, polar column, and bar chart, shape and size should not display.
                case PlotChartType.Column:
                case PlotChartType.Bar:
                case PlotChartType.Area:
                case PlotChartType.Gantt:
                case PlotChartType.PolarColumn:
                case PlotChartType.PolarBar:
                    EncodingsGlyph.ShowShape = false;
                    EncodingsGlyph.ShowSize = false;
                    break;
                // for pie, pyramid, and funnel, shape and size is not supported, and category is not displayed.
                case PlotChartType.Pie:
                case PlotChartType.Pyramid:
                case PlotChartType.Funnel:
                    // The Contains check makes removal harmless when the glyph is already gone.
                    if (Adorner.Glyphs.Contains(CategoryGlyph))
                    {
                        Adorner.Glyphs.Remove(CategoryGlyph);
                    }
                    EncodingsGlyph.ShowShape = false;
                    EncodingsGlyph.ShowSize = false;
                    break;
                //Size not supported for scatter.
                case PlotChartType.Scatter:
                    EncodingsGlyph.ShowSize = false;
                    break;
                //Shape not supported for bubble.
                case PlotChartType.Bubble:
                    EncodingsGlyph.ShowShape = false;
                    break;
                //special plots don't have degenerate values
                case PlotChartType.Candlestick:
                case PlotChartType.HighLowClose:
                case PlotChartType.HighLowOpenClose:
                    if (Adorner.Glyphs.Contains(EncodingsGlyph))
                    {
                        Adorner.Glyphs.Remove(EncodingsGlyph);
                    }
                    break;
            }
        }

        /// <summary>
        /// A glyph is re-added only when absent, so repeated calls never add it twice; ValuesGlyph
        /// is never removed and needs no check here.
        /// </summary>
        private void ShowAll()
        {
            EncodingsGlyph.ShowDetails = true;
            EncodingsGlyph.ShowColor = true;
            EncodingsGlyph.ShowShape = true;
            EncodingsGlyph.ShowSize = true;
            if (!Adorner.Glyphs.Contains(EncodingsGlyph))
            {
                Adorner.Glyphs.Add(EncodingsGlyph);
            }
            if (!Adorner.Glyphs.Contains(CategoryGlyph))
            {
                Adorner.Glyphs.Add(CategoryGlyph);
            }
        }
    }
}
