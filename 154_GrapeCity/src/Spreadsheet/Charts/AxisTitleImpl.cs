/*
 * Wraps one axis's title for the IAxisTitle API, reading and writing the axis's Title model.
 * Alignment and orientation come from the title's rich text document when it has one and otherwise
 * from its _txPr text properties, while the alignment setters write to both where they exist.
 * AxisElementImpl caches a measured size until ResetCache clears it. It places the element either
 * from a measuring paint of the chart or from a manual layout supplied by the subclass. Mutating
 * setters finish with NotifyUI. The two event-argument classes at the end carry a chart object and
 * a hit-test result.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Data;

namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class AxisTitleImpl : AxisElementImpl, IAxisTitle
    {
        public AxisTitleImpl(Axis axis, ChartObject chartObject)
            : base(axis, chartObject)
        {
        }

        /// <summary>
        /// Tells the base class that the title does not support resizing.
        /// </summary>
        private protected override bool IsSupportResize
        {
            get { return false; }
        }

        /// <summary>
        /// Manual layout stored on the axis title; null means automatic placement, which Position
        /// and GetElementRect in the base check for.
        /// </summary>
        private protected override ManualLayout Layout
        {
            get { return _axis.Title.Layout;}
            set { _axis.Title.Layout = value; }
        }

        /// <summary>
        /// Finds the title's shape in a painted chart by axis id; GetElementRect uses it when there
        /// is no layout, or when the layout lacks X or Y.
        /// </summary>
        private protected override ChartElementShape GetShape(ChartShape chartShape)
        {
            return chartShape.FindAxisTitleShape(_axis.Id);
        }

        public IChartFormat Format
        {
            // Each read returns a new wrapper around the axis title and the chart object.
            get { return new ChartFormatImpl(_axis.Title, _chartObject); }
        }

        /// <summary>
        /// Paints the title into a 1x1 drawing visual and asks its drawing context for the text
        /// extent, bounded by the axis's size limit for this chart. It is reached through
        /// MeasureSizePrivate, which caches the result.
        /// </summary>
        private protected override Size MeasureSize()
        {
            Axis axis = _axis;
            var worksheet = _chartObject.Worksheet;
            var drawingVisual = worksheet._workbookSet._factory.CreateDrawingVisual(1, 1, CopyPictureFormat.Bitmap, false, _chartObject.Parent as IShape, false);
            var workbook = worksheet._workbook;
            var d = drawingVisual.RenderOpen(workbook, 0);
            var limit = axis.GetLimitSize(_chartObject.Size, _chartObject);
            var title = axis.PaintTitle(_chartObject, Utils.ZoomScaleIncludeDpi(d));
            var defaultTextFormat = ShapeProperties.GetDefaultFont(workbook, title.ShapeProperties);
            // Wrapping counts only when the title has a text body with body properties whose
            // WrapText is set.
            bool wrapText = title._txBody != null && title._txBody.BodyProperties != null && title._txBody.BodyProperties.WrapText;
            // The width limit is passed positive only for wrapping text and negated otherwise,
            // while the height limit is always negated; MeasureText receives these signed bounds.
            return d.MeasureText(title._txBody, defaultTextFormat, new Size(wrapText ? limit.Width : -limit.Width, -limit.Height), true);
        }


        public HorizontalAlignment HorizontalAlignment
        {
            get
            {
                // The rich text document wins over _txPr. Left, Right and Center map directly, and
                // anything else, including a title with no text at all, reads as General.
                Title title = _axis.Title;

                TextDocument td = title.Text?.TextDocument;
                var align = TextAlign.Unspecified;
                if (td != null)
                {
                    align = td.GetTextAlign();
                }
                else
                {
                    td = title._txPr;
                    if (td != null)
                        align = td.GetTextAlign();
                }

                switch (align)
                {
                    case TextAlign.Left:
                        return HorizontalAlignment.Left;
                    case TextAlign.Right:
                        return HorizontalAlignment.Right;
                    case TextAlign.Center:
                        return HorizontalAlignment.Center;
                    default:
                        return HorizontalAlignment.General;
                }
            }
            set
            {
                // Fill, Justify and CenterAcrossSelection leave the title unchanged. Other values
                // go to both _txPr and the rich text document, and either is skipped when null.
                if (value != HorizontalAlignment.Fill && value != HorizontalAlignment.Justify && value != HorizontalAlignment.CenterAcrossSelection)
                {
                    Title title = _axis.Title;
                    var txPr = title._txPr;
                    SetHorizontalAlignment(title._txPr, value);
                    SetHorizontalAlignment(title.Text?.TextDocument, value);
                }
            }
        }
        /// <summary>
        /// Gives every paragraph of td the same alignment. Null documents and bodies with any
        /// non-zero rotation are left alone, because for rotated text the paragraph alignment is
        /// what VerticalAlignment reads. Example: Right on an unrotated two-paragraph document sets
        /// both to TextAlign.Right; General becomes Unspecified.
        /// </summary>
        private void SetHorizontalAlignment(TextDocument td, HorizontalAlignment horizontalAlignment)
        {
            if (td == null)
            {
                return;
            }
            if (td.BodyProperties.Rotation != 0)
            {
                return;
            }
            TextAlign align;
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Center:
                case HorizontalAlignment.CenterAcrossSelection:
                    align = TextAlign.Center;
                    break;
                case HorizontalAlignment.Distributed:
                case HorizontalAlignment.Fill:
                    align = TextAlign.Distributed;
                    break;
                case HorizontalAlignment.Justify:
                    align = TextAlign.Justified;
                    break;
                case HorizontalAlignment.Left:
                    align = TextAlign.Left;
                    break;
                case HorizontalAlignment.Right:
                    align = TextAlign.Right;
                    break;
                default:
                    align = TextAlign.Unspecified;
                    break;
            }
            int paragraphCount = td.ParagraphCount;
            for (int i = 0; i < paragraphCount; i++)
            {
                td[i].TextAlign = align;
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get
            {
                // Paragraph alignment is read only when the body is rotated. Only rotation 90 or
                // -90, or vertical text, turns it into Top or Bottom; every other angle reads as
                // Center.
                Title title = _axis.Title;

                TextDocument td = title.Text?.TextDocument;
                TextAlign align = TextAlign.Unspecified;
                double rotation = 0;
                bool verticalText = false;
                if (td != null)
                {
                    rotation = td.BodyProperties.Rotation;
                    if (rotation != 0)
                    {
                        verticalText = td.BodyProperties.VerticalText == TextOrientation.Vertical;
                        align = td.GetTextAlign();
                    }
                }
                else
                {
                    td = title._txPr;
                    if (td != null)
                    {
                        rotation = td.BodyProperties.Rotation;
                        if (rotation != 0)
                        {
                            verticalText = td.BodyProperties.VerticalText == TextOrientation.Vertical;
                            align = td.GetTextAlign();
                        }
                    }
                }

                if (rotation != -90 && rotation != 90 && !verticalText)
                {
                    return VerticalAlignment.Center;
                }
                // Rotation 90 behaves like vertical text, where Left means Top; at -90 Left means
                // Bottom. Example: rotation -90 with TextAlign.Right gives Top.
                verticalText = verticalText || rotation == 90;
                switch (align)
                {
                    case TextAlign.Left:
                        return verticalText ? VerticalAlignment.Top : VerticalAlignment.Bottom;
                    case TextAlign.Right:
                        return verticalText ? VerticalAlignment.Bottom : VerticalAlignment.Top;
                    default:
                        return VerticalAlignment.Center;
                }
            }
            set
            {
                // Justify and Distributed are ignored; other values go to both _txPr and the rich
                // text document.
                if (value != VerticalAlignment.Justify && value != VerticalAlignment.Distributed)
                {
                    Title title = _axis.Title;
                    var txPr = title._txPr;
                    SetVerticalAlignment(title._txPr, value);
                    SetVerticalAlignment(title.Text?.TextDocument, value);
                }
            }
        }
        /// <summary>
        /// Inverse of the VerticalAlignment getter, so only bodies at rotation 90 or -90, or with
        /// vertical text, change. Example: rotation 90 with Top gives TextAlign.Left, and rotation
        /// -90 with Top gives TextAlign.Right. Every paragraph receives the same alignment.
        /// </summary>
        private void SetVerticalAlignment(TextDocument td, VerticalAlignment horizontalAlignment)
        {
            if (td == null)
            {
                return;
            }
            var rotation = td.BodyProperties.Rotation;
            bool verticalText = td.BodyProperties.VerticalText == TextOrientation.Vertical;
            if (rotation != -90 && rotation != 90 && !verticalText)
            {
                return;
            }
            verticalText = verticalText || rotation == 90;
            TextAlign align;
            switch (horizontalAlignment)
            {
                case VerticalAlignment.Center:
                    align = TextAlign.Center;
                    break;
                case VerticalAlignment.Top:
                    align = verticalText ? TextAlign.Left : TextAlign.Right;
                    break;
                case VerticalAlignment.Bottom:
                    align = verticalText ? TextAlign.Right : TextAlign.Left;
                    break;
                default:
                    align = TextAlign.Unspecified;
                    break;
            }
            int paragraphCount = td.ParagraphCount;
            for (int i = 0; i < paragraphCount; i++)
            {
                td[i].TextAlign = align;
            }
        }

        public bool IncludeInLayout
        {
            // IncludeInLayout is the inverse of the title's Overlay flag.
            get { return (_axis.Title.Overlay == false); }
            set
            {
                _axis.Title.Overlay = !value;
                NotifyUI();
            }
        }

        public double Orientation
        {
            // Rotation comes from the rich text body, else from _txPr, else from the axis's
            // default rotation. Vertical text reads as NaN rather than an angle.
            get
            {
                Title title = _axis.Title;

                var cl = title.Text;
                TextBodyProperties bodyProperties = null;
                if (cl != null && cl.TextDocument != null)
                {
                    bodyProperties = cl.TextDocument.BodyProperties;
                }
                else
                {
                    var t = title._txPr;
                    if (t != null)
                    {
                        bodyProperties = t.BodyProperties;
                    }
                }

                if (bodyProperties == null)
                {
                    return _axis.GetDefaultRotation(_chartObject);
                }
                if (bodyProperties.VerticalText == TextOrientation.Vertical)
                {
                    return double.NaN;
                }
                return bodyProperties.Rotation;
            }
            set
            {
                // Accepts -90 to 90 inclusive plus -4166, which this setter stores as vertical
                // text. Any other value is ignored without error.
                if ((-90 <= value && value <= 90) || value == -4166)
                {
                    Title title = _axis.Title;
                    var cl = title.Text;
                    TextBodyProperties bodyProperties = null;
                    if (cl != null && cl.TextDocument != null)
                    {
                        bodyProperties = cl.TextDocument.BodyProperties;
                    }
                    else
                    {
                        var td = title._txPr;
                        if (td != null)
                        {
                            bodyProperties = td.BodyProperties;
                        }
                    }

                    // With no text properties anywhere, a default text body is created on _txPr so
                    // the rotation has somewhere to be stored.
                    if (bodyProperties == null)
                    {
                        title._txPr = _axis.CreateDefaultText();
                        bodyProperties = title._txPr.BodyProperties;
                    }

                    if (value == -4166)
                    {
                        bodyProperties.VerticalText = TextOrientation.Vertical;
                    }
                    else
                    {
                        // A plain angle first clears vertical text; otherwise the getter would
                        // keep returning NaN.
                        if (bodyProperties.VerticalText == TextOrientation.Vertical)
                            bodyProperties.VerticalText = TextOrientation.Horizontal;
                        bodyProperties.Rotation = value;
                    }

                    // A rotation change alters the measured extent, so the cached size is dropped
                    // before NotifyUI.
                    ResetCache();
                    NotifyUI();
                }
            }
        }

        public TextOrientation TextOrientation
        {
            get
            {
                // Only the four exact values map to enum members; any other angle returns
                // (TextOrientation)(-1).
                switch (Orientation)
                {
                    case 0:
                        return TextOrientation.Horizontal;
                    case 90:
                        return TextOrientation.Downward;
                    case -90:
                        return TextOrientation.Upward;
                    case -4166:
                        return TextOrientation.Vertical;
                    default:
                        return (TextOrientation)(-1);
                }
            }
            set
            {
                // Each enum value becomes a numeric Orientation, so range checks and storage all
                // happen in that setter.
                switch (value)
                {
                    case TextOrientation.Horizontal:
                        Orientation = 0;
                        break;
                    case TextOrientation.Downward:
                        Orientation = 90;
                        break;
                    case TextOrientation.Upward:
                        Orientation = -90;
                        break;
                    case TextOrientation.Vertical:
                        Orientation = -4166;
                        break;
                    default:
                        // invalid value.
                        break;
                }
            }
        }

        public string Text
        {
            get
            {
                Title title = _axis.Title;
                if (title != null)
                {
                    string text = null;
                    {
                        // The text resolved by Title.GetText is returned when non-empty. An empty
                        // or missing result falls back to the localized default axis-title
                        // caption, and a missing title yields an empty string.
                        var td = title.GetText(_chartObject.Worksheet.Workbook, _chartObject, out _, ChartElement.Title);
                        if (td != null && !string.IsNullOrEmpty(text = td.Text))
                            return text;
                    }
                    return Localization.Localizer.Chart.GetLocalizedText("Chart.AxisTitle", null);
                }
                return "";
            }
            set
            {
                Title title = _axis.Title;
                // Assigning null to a missing title does nothing. Any other value, even an empty
                // string, first makes the axis show a title.
                if (title == null)
                {
                    if (value == null)
                        return;
                    _axis.ShowTitle(_chartObject, true);
                    title = _axis.Title;
                }
                title.SetText(value, _chartObject);
                NotifyUI();
            }
        }

        /// <summary>
        /// isA1 selects A1 or R1C1 notation, as the Formula and FormulaR1C1 properties show;
        /// without a title the result is an empty string.
        /// </summary>
        private string GetFormula(bool isA1)
        {
            Title title = _axis.Title;
            if (title != null)
            {
                return title.GetFormula(isA1);
            }
            return "";
        }
        /// <summary>
        /// Unlike Text, both null and empty strings are ignored when no title exists yet.
        /// </summary>
        private void SetFormula(string value, bool isA1)
        {
            Title title = _axis.Title;
            if (title == null)
            {
                if (string.IsNullOrEmpty(value))
                    return;
                _axis.ShowTitle(_chartObject, true);
                title = _axis.Title;
            }
            title.SetFormula(isA1, value, _chartObject);
        }

        string IAxisTitle.Formula
        {
            get
            {
                return GetFormula(true);
            }
            set
            {
                SetFormula(value, true);
                NotifyUI();
            }
        }

        string IAxisTitle.FormulaR1C1
        {
            get
            {
                return GetFormula(false);
            }
            set
            {
                SetFormula(value, false);
                NotifyUI();
            }
        }

        public void Delete()
        {
            // The wrapper keeps its axis reference, so later reads see whatever Title the axis has
            // then; Text and the formula getters handle a null title.
            _axis.DeleteTitle();
            NotifyUI();
        }
    }

    /// <summary>
    /// Shared base for axis parts. It holds the axis, caches a measured size, and positions the
    /// element automatically or through the subclass's manual layout.
    /// </summary>
    internal abstract class AxisElementImpl : ChartElementImpl
    {
        private protected Axis _axis;
        /// <summary>
        /// Cached result of MeasureSize; null before the first request and after ResetCache.
        /// </summary>
        private Size? _size;

        public AxisElementImpl(Axis axis, ChartObject chartObject)
            : base(chartObject)
        {
            _axis = axis;
        }

        private protected override Size GetCustomSize()
        {
            return MeasureSizePrivate();
        }

        /// <summary>
        /// Measures at most once between ResetCache calls, so any change that affects size must
        /// call ResetCache.
        /// </summary>
        private Size MeasureSizePrivate()
        {
            if (_size == null)
            {
                _size = MeasureSize();
            }
            return _size.Value;
        }

        /// <summary>
        /// Elements without their own measurement report an empty size.
        /// </summary>
        private protected virtual Size MeasureSize()
        {
            return Size.Empty;
        }

        /// <summary>
        /// With no layout, the rectangle is the element's shape in a measuring paint of the chart.
        /// With a layout, it is calculated against the chart's size from the origin. A NaN X or Y
        /// is then taken from the painted shape, so only the missing coordinate falls back to
        /// automatic placement.
        /// </summary>
        private protected override Rectangle GetElementRect()
        {
            var threeD = _chartObject.Is3D;
            var layout = Layout;
            if (layout == null)
            {
                var axisShape = _chartObject.PaintMeasuringChart(threeD);
                var axis = GetShape(axisShape);
                return axis.GetAbsoluteRect();
            }

            var gfSize = _chartObject.Size;
            Rectangle rect = layout.Calculate(new Rectangle(new Point(), gfSize));
            if (double.IsNaN(layout._x) || double.IsNaN(layout._y))
            {
                // _x or _y are not specified
                var axisShape = _chartObject.PaintMeasuringChart(threeD);
                var axis = GetShape(axisShape);
                var shapeRect = axis.GetAbsoluteRect();
                if (double.IsNaN(layout._x))
                {
                    rect.X = shapeRect.X;
                }
                if (double.IsNaN(layout._y))
                {
                    rect.Y = shapeRect.Y;
                }
            }
            return rect;
        }

        public ChartElementPosition Position
        {
            get
            {
                // Custom exactly when a manual layout exists.
                var layout = Layout;
                if (layout == null)
                {
                    return ChartElementPosition.Automatic;
                }
                return ChartElementPosition.Custom;
            }
            set
            {
                switch (value)
                {
                    case ChartElementPosition.Automatic:
                    // Automatic and any unknown value remove the layout; NotifyUI runs only when a
                    // layout was actually removed.
                    default:
                        if (Layout != null)
                        {
                            Layout = null;
                            NotifyUI();
                        }
                        break;
                    case ChartElementPosition.Custom:
                        if (Layout == null)
                        {
                            // Switching to Custom pins a new layout at the element's current
                            // location, with SetLayout taking Y before X. An existing layout is
                            // left as it is.
                            var r = GetElementRect().Location;
                            SetLayout(r.Y, r.X, null, null);
                        }
                        break;
                }
            }
        }

        private protected void ResetCache()
        {
            // The next GetCustomSize call measures again.
            _size = null;
        }

        /// <summary>
        /// Each subclass locates its own shape within a painted chart.
        /// </summary>
        private protected abstract ChartElementShape GetShape(ChartShape chartShape);
    }

    /// <summary>
    /// Provides event data for the ChartElementSelecting event.
    /// </summary>
    public class ChartElementSelectingEventArgs : System.ComponentModel.CancelEventArgs
    {
        ChartObject _chartObject;
        ChartHitTestResult _hitTestResult;

        /// <summary>
        /// Only internal code builds these; handlers get the chart object and hit-test result
        /// read-only.
        /// </summary>
        internal ChartElementSelectingEventArgs(ChartObject chartObject, ChartHitTestResult htResult)
        {
            _chartObject = chartObject;
            _hitTestResult = htResult;
        }

        /// <summary>
        /// Gets the chart object.
        /// </summary>
        /// <value>The chart object.</value>
        public IChartObject ChartObject => _chartObject;

        /// <summary>
        /// Gets the result of the hit test.
        /// </summary>
        /// <value>The hit test result.</value>
        public ChartHitTestResult HitTestResult => _hitTestResult;
    }

    /// <summary>
    /// Provides event data for the ChartElementSelected event.
    /// </summary>
    public class ChartElementSelectedEventArgs : System.EventArgs
    {
        ChartObject _chartObject;
        ChartHitTestResult _hitTestResult;

        internal ChartElementSelectedEventArgs(ChartObject chartObject, ChartHitTestResult htResult)
        {
            _chartObject = chartObject;
            _hitTestResult = htResult;
        }

        /// <summary>
        /// Gets the chart object.
        /// </summary>
        /// <value>The chart object.</value>
        public IChartObject ChartObject => _chartObject;

        /// <summary>
        /// Gets the result of the hit test.
        /// </summary>
        /// <value>The hit test result.</value>
        public ChartHitTestResult HitTestResult => _hitTestResult;
    }
}
