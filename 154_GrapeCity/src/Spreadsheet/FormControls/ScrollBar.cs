/*
 * Implements the worksheet scroll bar form control. It keeps an integer value between Min and
 * TopMax and maps that range onto a track lying between two square end buttons. HitTest turns a
 * point into a part code, which callers pass to IncrementalClick or PerformClick; while dragging
 * they can use CalculateThumbDragOffset and GetValueFromPoint instead. PerformClick assigns Value,
 * and SetValue clamps into Min..TopMax. SetState and ClearState record one pressed or hot part in
 * _button, and PaintCore reads it to pick each part's look. Settings come from VML import or the
 * two interfaces, and horizontal orientation is written back on export.
 */
using System;
using System.ComponentModel;
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls.Renderers;
using GrapeCity.Spreadsheet.IO.OpenXml;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.FormControls
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class ScrollBar : Control,
        IScrollBar, IControlFormat
    {
        /// <summary>
        /// Part codes returned by HitTest and consumed by PerformClick; Spinner reuses the two
        /// button codes.
        /// </summary>
        public const int HT_BUTTON_DECREASE = 0x10001;
        public const int HT_BUTTON_INCREASE = 0x10002;
        public const int HT_BUTTON_THUMB = 0x10003;
        public const int HT_TRACKBAR_DECREASE = 0x10064;
        public const int HT_TRACKBAR_INCREASE = 0x10065;

        /// <summary>
        /// Fixed thickness across the bar: the height of a horizontal bar or the width of a
        /// vertical one.
        /// </summary>
        internal const int SCROLLBAR_SIZE = 17;
        /// <summary>
        /// Lower bound for the thumb's length in GetThumbRectangle's normal branch, even when one
        /// value step is shorter.
        /// </summary>
        private const int THUMB_MIN_LENGTH = 9; // "thumb" minimal length

        private ScrollBarRenderer _renderer;
        private ScrollBarButton _button;
        /// <summary>
        /// When set, the thumb spans LargeChange values and the highest reachable value drops from
        /// Max to TopMax.
        /// </summary>
        private bool _showLargeChange;

        private ScrollOrientation _orientation;
        private int _min;
        private int _max;
        private int _smallChange;
        private int _largeChange;
        private bool _showUnscrollableState;
        /// <summary>
        /// The last "Val" read during VML import. It is reapplied whenever a bound changes, so the
        /// order of the settings does not clip it.
        /// </summary>
        private int? _importedValue;

        /// <summary>
        /// Only the size across the bar is fixed; its length stays free. The defaults are Min 0,
        /// Max 100, SmallChange 1 and LargeChange 10.
        /// </summary>
        internal ScrollBar(ScrollOrientation scrollOrientation, bool showLargeChange = false)
        {
            if ((Orientation = scrollOrientation) == ScrollOrientation.Horizontal)
                DefinedHeight = SCROLLBAR_SIZE;
            else
                DefinedWidth = SCROLLBAR_SIZE;
            _renderer = ScrollBarRenderer.Default;
            _max = 100;
            _smallChange = 1;
            _largeChange = 10;
            _showLargeChange = showLargeChange;
            _anchor = Placement.Move;
        }

        internal override FormControl FormControlType => FormControl.ScrollBar;


        protected internal override bool IsSupportedText() => false;

        internal bool ShowLargeChange
        {
            get { return _showLargeChange; }
            set { _showLargeChange = value; }
        }

        public void IncrementalClick(object hittest, int limitValue, Action callback = null)
        {
            PerformClick(this, hittest, limitValue, TopMax, callback);
        }


        /// <summary>
        /// hittest must be a boxed int, since unboxing any other type throws. Example: with Value
        /// 85, LargeChange 10 and topMax 91, a track click on the increase side gives 95, which is
        /// capped to 91. An unrecognised code returns without changing Value or calling callback.
        /// </summary>
        public static void PerformClick(Control control, object hittest, int limitValue, int topMax, Action callback = null)
        {
            int value;
            switch ((int)hittest)
            {
                case HT_BUTTON_INCREASE:
                    value = Math.Min(topMax, control.Value + control.SmallChange);
                    break;
                case HT_BUTTON_DECREASE:
                    value = Math.Max(control.Min, control.Value - control.SmallChange);
                    break;
                case HT_TRACKBAR_INCREASE:
                    value = Math.Min(topMax, control.Value + control.LargeChange);
                    // A non-negative limitValue stops a page step from passing that value; Spinner
                    // passes -1 to switch this off.
                    if (limitValue >= 0 && value > limitValue)
                        value = limitValue;
                    break;
                case HT_TRACKBAR_DECREASE:
                    value = Math.Max(control.Min, control.Value - control.LargeChange);
                    if (limitValue >= 0 && value < limitValue)
                        value = limitValue;
                    break;
                default:
                    return;
            }

            // Reached only for a recognised code, so callback runs only when a value was computed.
            control.Value = value;
            callback?.Invoke();
        }

        internal override void OnLayoutChanged(bool applyDisplayFormulas, bool changeByRowColumn = false)
        {
            if (_parent is ControlShape shape)
            {
                // A bar hosted in a shape takes its orientation from the shape: wider than tall
                // makes it horizontal, and a square stays vertical.
                Orientation = shape.Width <= shape.Height ? ScrollOrientation.Vertical : ScrollOrientation.Horizontal;                
            }
        }

        /// <summary>
        /// Highest reachable value. With Max 100, LargeChange 10 and ShowLargeChange it is 91, so a
        /// thumb covering 10 values ends at 100; Max 5 with LargeChange 10 floors at 0.
        /// </summary>
        public int TopMax => ShowLargeChange ? Math.Max(0, _max - _largeChange + 1) : _max;

        internal override void SetValue(int value, bool syncValueToCell = true, bool clearCommand = true, bool fireEvent = true)
        {
            // Clamps to TopMax rather than Max, so with ShowLargeChange the values above TopMax
            // cannot be stored.
            value = MathHelper.Clamp(_min, TopMax, value);

            base.SetValue(value, syncValueToCell, clearCommand, fireEvent);
        }

        internal override void OnValueChanged()
        {
            base.OnValueChanged();
            // Repaints only when the bar sits in a shape that belongs to a worksheet drawing.
            if (_parent is ControlShape && WorksheetDrawing != null)
                NotifyUI(true, true, true);
        }

        internal ScrollOrientation Orientation
        {
            get { return _orientation; }
            set { _orientation = value; }
        }

        public bool Vertical => Orientation == ScrollOrientation.Vertical;
        
        private protected override int ResolveIndex()
        {
            return WorksheetDrawing.GetControlIndex<IScrollBar>(this);
        }

        /// <summary>
        /// Raw storage, with no clamping and no repaint; ImportVmlData writes through these, while
        /// the interface members below add validation and refresh.
        /// </summary>
        internal override int Min
        {
            get { return _min; }
            set { _min = value; }
        }
        internal override int Max
        {
            get { return _max; }
            set { _max = value; }
        }

        internal override int SmallChange
        {
            get { return _smallChange; }
            set { _smallChange = value; }
        }

        internal override int LargeChange
        {
            get { return _largeChange; }
            set { _largeChange = value; }
        }

        #region Realize interface
        /// <summary>
        /// Interface setters clamp the step sizes to 0..MAXIMUM_VALID_VALUE and request a repaint;
        /// bounds go through ApplyMaximum and ApplyMinimum instead.
        /// </summary>
        int IScrollBar.LargeChange
        {
            get { return LargeChange; }
            set
            {
                LargeChange = MathHelper.Clamp(0, MAXIMUM_VALID_VALUE, value);
                NotifyUI(true, true, true);
            }
        }

        int IScrollBar.SmallChange
        {
            get { return SmallChange; }
            set
            {
                SmallChange = MathHelper.Clamp(0, MAXIMUM_VALID_VALUE, value);
                NotifyUI(true, true, true);
            }
        }

        int IScrollBar.Max
        {
            get { return Max; }
            set { ApplyMaximum(value); }
        }

        int IScrollBar.Min
        {
            get { return Min; }
            set { ApplyMinimum(value); }
        }

        string IScrollBar.LinkedCell
        {
            get { return LinkedCell; }
            // Routes through IControlFormat.LinkedCell, so both interfaces share one path for
            // setting and refreshing the link.
            set { ((IControlFormat)this).LinkedCell = value; }
        }
        #endregion

        #region Realize IControlFormat
        int IControlFormat.Max
        {
            get { return Max; }
            set { ApplyMaximum(value); }
        }

        int IControlFormat.Min
        {
            get { return Min; }
            set { ApplyMinimum(value); }
        }

        int IControlFormat.LargeChange
        {
            get { return LargeChange; }
            set
            {
                LargeChange = MathHelper.Clamp(0, MAXIMUM_VALID_VALUE, value);
                NotifyUI(true, true, true);
            }
        }

        int IControlFormat.SmallChange
        {
            get { return SmallChange; }
            set
            {
                SmallChange = MathHelper.Clamp(0, MAXIMUM_VALID_VALUE, value);
                NotifyUI(true, true, true);
            }
        }

        string IControlFormat.LinkedCell
        {
            get { return LinkedCell; }
            set
            {
                // Refreshes only when SetLinkCell returns true.
                if (SetLinkCell(value))
                    NotifyUI(true, true, true);
            }
        }
        #endregion

        /// <summary>
        /// A selected bar returns part 1 wherever it is clicked. Otherwise the point is tested
        /// first against the end buttons, then against the thumb. Example: for a vertical bar at Y
        /// 0 that is 100 tall and 17 wide, y below 17 hits decrease, y of 83 or more hits increase,
        /// and anything between is compared with the thumb's edges.
        /// </summary>
        public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
        {
            if (rect.Contains(x, y))
            {
                int hitpart;
                if (Selected)
                {
                    hitpart = 1;
                }
                else
                {
                    var length = GetLengthByOrientation(rect);

                    Rectangle thumb;
                    double start, end;
                    if (Vertical)
                    {
                        start = rect.Y;
                        end = rect.Bottom;
                    }
                    else
                    {
                        start = rect.X;
                        end = rect.Right;
                        // From here on y holds the coordinate along the bar in both orientations.
                        y = x;
                    }
                    // The end buttons are squares whose side equals the bar's thickness.
                    start += length;
                    if (y < start)
                        return new HitTestInfo(HT_BUTTON_DECREASE, this);

                    end -= length;
                    if (y >= end)
                        return new HitTestInfo(HT_BUTTON_INCREASE, this);
                    thumb = GetThumbRectangle(rect);
                    // When the track is too short for a thumb, a point between the buttons yields
                    // part 8.
                    if (thumb.IsEmpty)
                        return new HitTestInfo(8, this);
                    if (Vertical)
                    {
                        start = thumb.Y;
                        end = thumb.Bottom;
                    }
                    else
                    {
                        start = thumb.X;
                        end = thumb.Right;
                    }
                    if (y < start)
                        hitpart = HT_TRACKBAR_DECREASE;
                    else if (y >= end)
                        hitpart = HT_TRACKBAR_INCREASE;
                    else
                        hitpart = HT_BUTTON_THUMB;
                }
                return new HitTestInfo(hitpart, this);
            }
            else
                return HitTestInfo.Transparent;
        }

        /// <summary>
        /// Thickness across the bar, which is also the side length of each end button.
        /// </summary>
        private double GetLengthByOrientation(Rectangle rect)
        {
            return Vertical ? rect.Width : rect.Height;
        }

        /// <summary>
        /// The rectangle between the two end buttons, built from edge coordinates. Example: a
        /// vertical bar 17 wide and 100 tall gives a track from 17 to 83, 66 long; a bar 30 tall
        /// gives 30 - 34 &lt; 0, so the result is Empty.
        /// </summary>
        private Rectangle GetTrackRectangle(Rectangle rect)
        {
            var length = GetLengthByOrientation(rect);
            if (Vertical)
            {
                var trackLength = rect.Height - length * 2;
                if (trackLength > 0)
                    return new Rectangle(rect.X, rect.Y + length, rect.Right, rect.Bottom - length);
            }
            else
            {
                var trackLength = rect.Width - length * 2;
                if (trackLength > 0)
                    return new Rectangle(rect.X + length, rect.Y, rect.Right - length, rect.Bottom);
            }
            return Rectangle.Empty;
        }

        private double GetTrackThumbRatio(Rectangle rect)
        {
            var trackRect = GetTrackRectangle(rect);
            // Track length per value, counting Min..Max inclusive: a range of 0..100 on a 66-long
            // track gives 66 / 101 ≈ 0.65.
            return (Vertical ? trackRect.Height : trackRect.Width) / (Max - Min + 1);
        }

        /// <summary>
        /// Example: a 66-long track starting at 17, with Min 0, Max 100 and no ShowLargeChange. The
        /// travel is 66 - 9 = 57, which is 0.57 per step. Value 50 gives a start of 28.5 and an end
        /// of 37.5, shifted to 45.5..54.5; Value 100 is pinned to 74..83.
        /// </summary>
        public Rectangle GetThumbRectangle(Rectangle rect)
        {
            var trackRect = GetTrackRectangle(rect);
            if (trackRect.IsEmpty) return Rectangle.Empty;

            var ratio2TrackLength = GetTrackThumbRatio(rect);
            var trackLength = Vertical ? trackRect.Height : trackRect.Width;
            // A step can only be as long as the track when the range holds at most one value; the
            // thumb then fills the track.
            if (ratio2TrackLength >= trackLength)
                return trackRect;

            double start, end;
            // Holds the distance the thumb's start can travel: the track length less one
            // minimum-length thumb. The next line spreads it over Max - Min steps.
            var thumbLength = trackLength - Math.Max(THUMB_MIN_LENGTH, ratio2TrackLength);
            ratio2TrackLength = thumbLength / ((Max - Min));
            // With ShowLargeChange the thumb covers LargeChange values, capped at the number of
            // values; otherwise it covers one.
            var size = ShowLargeChange ? Math.Min(LargeChange, Max - Min + 1) : 1;
            var value = Value;
            // At or beyond TopMax the thumb is pinned so it ends exactly at the track's end.
            if (value >= TopMax)
            {
                end = trackLength;
                start = end - Math.Max(THUMB_MIN_LENGTH, size * ratio2TrackLength);
            }
            else
            {
                start = (value - Min) * ratio2TrackLength;
                end = start + Math.Max(THUMB_MIN_LENGTH, size * ratio2TrackLength);
            }

            // Start and end are still relative to the track; shift them by its origin and span the
            // whole cross axis.
            if (Vertical)
            {
                start += trackRect.Y;
                end += trackRect.Y;
                return new Rectangle(rect.X, start, rect.Right, end);
            }
            else
            {
                start += +trackRect.X;
                end += +trackRect.X;
                return new Rectangle(start, rect.Y, end, rect.Bottom);
            }

        }

        /// <summary>
        /// Returns pos minus the leading pixel of the current Value, truncated to int. It uses
        /// (track - thumb) / (TopMax - Min) per value. Example: with a 66-long track at 17, a thumb
        /// of 9, Min 0 and TopMax 100 the scale is 0.57, so Value 50 sits at 45.5 and pos 50
        /// returns 4.
        /// </summary>
        public int CalculateThumbDragOffset(Rectangle rect, double pos)
        {
            var trackRect = GetTrackRectangle(rect);
            var vertical = Vertical;
            var trackLength = vertical ? trackRect.Height : trackRect.Width;
            var thumbRect = GetThumbRectangle(rect);
            var thumbLength = Vertical ? thumbRect.Height : thumbRect.Width;
            var available = TopMax - Min;
            var ratio = (trackLength - thumbLength) / available;
            var pixel = (Value - Min) * ratio;
            pixel += vertical ? trackRect.Y : trackRect.X;
            return (int)(pos - pixel);
        }

        /// <summary>
        /// Inverts the thumb scale by dividing the offset from the track start by the pixels per
        /// value. Example: with a track at 17 that is 66 long, a thumb of 9 and a range of 0..100,
        /// the scale is 0.57, so y of 45.5 gives 28.5 / 0.57 = 50.
        /// </summary>
        public int GetValueFromPoint(Rectangle rect, double x, double y, double startOffset = double.NaN)
        {
            var trackRect = GetTrackRectangle(rect);
            var vertical = Vertical;
            var trackLength = vertical ? trackRect.Height : trackRect.Width;

            // With startOffset, the value at that offset is found first. The point is then moved
            // by the gap between startOffset and that value's pixel, computed at trackLength /
            // (TopMax - Min + 1) per value without subtracting Min.
            if (!double.IsNaN(startOffset))
            {
                var value = GetValueFromPoint(rect, vertical ? x : startOffset, vertical ? startOffset : y);
                if (vertical)
                {
                    var pixel = value * (trackLength / (TopMax - Min + 1)) + trackRect.Y;
                    y -= startOffset - pixel;
                }
                else
                {
                    var pixel = value * (trackLength / (TopMax - Min + 1)) + trackRect.X;
                    x -= startOffset - pixel;
                }
            }

            if (!vertical) y = x;

            var thumbRect = GetThumbRectangle(rect);
            var thumbLength = Vertical ? thumbRect.Height : thumbRect.Width;

            var min = Min;
            // A thumb that fills the track, or an empty track, leaves nothing to scroll, so the
            // result is Min.
            if (thumbLength < trackLength)
            {
                var max = TopMax;
                var pixelSpan = max - min;
                // Avoids dividing by zero when TopMax equals Min.
                if (pixelSpan == 0)
                    return min;

                var itemHeight = (trackLength - thumbLength) / pixelSpan;
                var valueSpan = y - (vertical ? trackRect.Y : trackRect.X);
                // The result is capped at Max rather than TopMax, and it has no floor here.
                // Truncation toward zero maps small negative offsets to Min, but points further
                // before the track give values below Min.
                return Math.Min(min + (int)(valueSpan / itemHeight), Max);
            }
            return min;
        }

        /// <summary>
        /// Records one part and its state; recording another part replaces it, so at most one part
        /// shows a non-normal look.
        /// </summary>
        public void SetState(ScrollBarButtonType type, ControlState state)
        {
            _button = new ScrollBarButton(type)
            {
                State = state,
            };
        }

        /// <summary>
        /// Resets the recorded state to Normal whatever part is passed; the stored type stays.
        /// </summary>
        public void ClearState(ScrollBarButtonType type, ControlState state)
        {
            _button.State = ControlState.Normal;
        }

        internal bool ShowUnscrollableState
        {
            get { return _showUnscrollableState; }
            set { _showUnscrollableState = value; }
        }

        protected internal override void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
        {
            // Everything is clipped to the control's bounds; this saved clip is restored last.
            var clipState = drawingContext.IntersectClip(rect);

            var factory = workbook._workbookSet._factory;
            drawingContext.DrawRectangle(Brushes.Control, null, rect);

            // With ShowUnscrollableState set and TopMax 0 or less, only the background is painted.
            if (!ShowUnscrollableState || TopMax > 0)
            {
                var thumb = GetThumbRectangle(rect);
                var enabled = Enabled;
                if (!thumb.IsEmpty)
                {
                    // A part shows the recorded state only when the control is enabled and that
                    // part is the recorded one.
                    _renderer.PaintButton(factory, drawingContext, this, thumb, ScrollBarButtonType.Thumb,
                        enabled && _button.Type == ScrollBarButtonType.Thumb ? _button.State : ControlState.Normal);
                }

                // End buttons are drawn only while the pointer hovers, and never on a selected bar
                // hosted in a shape.
                if (IsHovering)
                {
                    if (!Selected || !(_parent is ControlShape))
                    {
                        var length = GetLengthByOrientation(rect);
                        // The increase button is the square in the bottom-right corner, which is
                        // the lower end of a vertical bar or the right end of a horizontal one.
                        var br = new Rectangle(
                            rect.Right - length,
                            rect.Bottom - length,
                            rect.Right,
                            rect.Bottom);
                        _renderer.PaintButton(factory, drawingContext, this, br, ScrollBarButtonType.Increase,
                            enabled && _button.Type == ScrollBarButtonType.Increase ? _button.State : ControlState.Normal);

                        var ul = new Rectangle(rect.X, rect.Y, rect.X + length, rect.Y + length);
                        // The decrease button is clipped to stop one unit before the increase
                        // button, so the two cannot overlap when the bar is shorter than two
                        // buttons.
                        var rectTemp = Vertical
                            ? new Rectangle(ul.X, ul.Y, ul.Right, Math.Min(ul.Bottom, br.Y - 1))
                            : new Rectangle(ul.X, ul.Y, Math.Min(ul.Right, br.X - 1), ul.Bottom);
                        var clip = drawingContext.IntersectClip(rectTemp);
                        _renderer.PaintButton(factory, drawingContext, this, ul, ScrollBarButtonType.Decrease,
                            enabled && _button.Type == ScrollBarButtonType.Decrease ? _button.State : ControlState.Normal);
                        drawingContext.RestoreClip(clip);
                    }
                }
            }
            drawingContext.RestoreClip(clipState);
        }
        /// <summary>
        /// Values are read with int.Parse, which throws on text that is not a number. Min, Max and
        /// Page reapply the stored Val, because SetValue clamps to Min..TopMax. Example: a Val of
        /// 150 read before Max 200 is first clamped to 100, then restored to 150 when Max arrives.
        /// Inc leaves TopMax unchanged, so it needs no reapply.
        /// </summary>
        internal override void ImportVmlData(string name, string text)
        {
            switch (name)
            {
                case "Val":
                    _importedValue = int.Parse(text);
                    Value = _importedValue.Value;
                    break;
                case "Min":
                    Min = int.Parse(text);
                    if (_importedValue.HasValue) Value = _importedValue.Value;
                    break;
                case "Max":
                    Max = int.Parse(text);
                    if (_importedValue.HasValue) Value = _importedValue.Value;
                    break;
                case "Inc":
                    SmallChange = int.Parse(text);
                    break;
                case "Page":
                    LargeChange = int.Parse(text);
                    if (_importedValue.HasValue) Value = _importedValue.Value;
                    break;
                case "Horiz":
                    // The element's presence alone makes the bar horizontal; without it the
                    // orientation set at construction stays.
                    Orientation = ScrollOrientation.Horizontal;
                    break;
                default:
                    base.ImportVmlData(name, text);
                    break;
            }
        }
        
        protected internal override bool IsAssignedAction() => true;

        private protected override DrawingObject CreateInstance()
        {
            // Recreates the bar with the same orientation and ShowLargeChange.
            return new ScrollBar(Orientation, ShowLargeChange);
        }

        internal override void ExportCtrlProp(XmlWriter writer, ExportContext context)
        {
            base.ExportCtrlProp(writer, context);
            // Vertical is the unmarked case; import switches to horizontal only when it finds this
            // marker.
            if (!Vertical)
                writer.WriteAttributeString("horiz", "1");
        }

        internal override void ExportVmlData(XmlWriter writer, ExportContext context)
        {
            base.ExportVmlData(writer, context);
            if (!Vertical)
                OpenXmlHelper.WriteSelfCloseElement(writer, "x", "Horiz");
        }

        internal override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            throw new NotSupportedException(); // NOT a shape
        }
    }

    /// <summary>
    /// Names the scroll part or spinner half that carries a non-normal state. A default instance
    /// has a zeroed Type and State, while the constructor sets State to Normal explicitly.
    /// </summary>
    internal struct ScrollBarButton
    {
        public ScrollBarButton(ScrollBarButtonType type)
        {
            Type = type;
            State = ControlState.Normal;
        }

        public ScrollBarButtonType Type { get; set; }

        public ControlState State { get; set; }
    }
}
