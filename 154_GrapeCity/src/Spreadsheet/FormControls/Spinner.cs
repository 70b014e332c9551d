/*
 * Implements the spinner form control: a value clamped to Min..Max, with an upper half that
 * increments and a lower half that decrements. HitTest maps a point to one of ScrollBar's button
 * codes, and IncrementalClick passes that code to ScrollBar.PerformClick with Max as the ceiling.
 * SetState and ClearState record the pressed half, which PaintCore draws. PaintCore draws either
 * bevelled 3D buttons or flat framed boxes, depending on Display3DShading.
 */
using System;
using System.ComponentModel;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using Rectangle = GrapeCity.Drawing.Rectangle;

namespace GrapeCity.Spreadsheet.FormControls
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class Spinner : Control, ISpinner, IControlFormat
    {
        /// <summary>
        /// Only one half at a time carries a recorded state.
        /// </summary>
        private ScrollBarButton _button;
        private int _min;
        private int _max;
        private int _smallChange;

        internal override FormControl FormControlType => FormControl.Spinner;

        protected internal override Placement AutoPlacement => Placement.MoveAndSize;


        protected internal override bool IsSupportedText() => false;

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

        string IControlFormat.LinkedCell
        {
            get { return LinkedCell; }
            set
            {
                if (SetLinkCell(value))
                    NotifyUI(true, true, true);
            }
        }

        string ISpinner.LinkedCell
        {
            get { return LinkedCell; }
            set { ((IControlFormat)this).LinkedCell = value; }
        }

        int ISpinner.SmallChange
        {
            get { return SmallChange; }
            // This setter stores the value as given, while IControlFormat.SmallChange clamps it
            // and repaints.
            set { SmallChange = value; }
        }

        int ISpinner.Min
        {
            get { return Min; }
            set { ApplyMinimum(value); }
        }

        int ISpinner.Max
        {
            get { return Max; }
            set { ApplyMaximum(value); }
        }

        #region Realize IControlFormat
        int IControlFormat.Min
        {
            get { return Min; }
            set { ApplyMinimum(value); }
        }

        int IControlFormat.Max
        {
            get { return Max; }
            set { ApplyMaximum(value); }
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
        #endregion

        internal override void SetValue(int value, bool syncValueToCell = true, bool clearCommand = true, bool fireEvent = true)
        {
            // Clamps to Max itself; the spinner has no large-change span and so no TopMax.
            value = MathHelper.Clamp(_min, _max, value);

            base.SetValue(value, syncValueToCell, clearCommand, fireEvent);
        }

        private protected override int ResolveIndex()
        {
            return WorksheetDrawing.GetControlIndex<ISpinner>(this);
        }

        /// <summary>
        /// Defaults to a range of 0..MAXIMUM_VALID_VALUE with a step of 1.
        /// </summary>
        internal Spinner()
        {
            _min = 0;
            _max = MAXIMUM_VALID_VALUE;
            _smallChange = 1;
        }

        protected internal override void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
        {
            var hovered = IsHovering;
            var display3DShading = Display3DShading;
            Pen pen = null;
            if (!display3DShading)
            {
                pen = new Pen(Brushes.WindowText, 1);
            }

            rect.Round();
            var clipState = drawingContext.IntersectClip(rect);

            drawingContext.DrawRectangle(Brushes.Control, null, rect);

            var upRect = rect;
            // The int cast applies to Height before the division, so the division is an integer
            // one: a height of 21 removes 10, leaving an upper half of 11 and a lower half of 10.
            upRect.bottom -= (int)rect.Height / 2;
            Rectangle downRect;

            // The pressed look needs the pointer to hover, the matching half to be recorded and
            // the Pressed flag to be set; Hot alone draws as normal.
            var hotUp = hovered && _button.Type == ScrollBarButtonType.Increase && (_button.State & ControlState.Pressed) != 0 ? ControlState.Pressed : ControlState.Normal;
            var hotDown = hovered && _button.Type == ScrollBarButtonType.Decrease && (_button.State & ControlState.Pressed) != 0 ? ControlState.Pressed : ControlState.Normal;

            if (display3DShading)
            {
                downRect = rect;
                // In 3D mode the two halves meet edge to edge.
                downRect.top = upRect.bottom;

                DrawingRenderer.DrawButton(drawingContext, upRect, hotUp);
                upRect.Inflate(-2, -2);
            }
            else
            {
                downRect = rect;
                // In flat mode the lower box starts one unit higher, so the two frames share a
                // line.
                downRect.top = upRect.Bottom - 1;

                // The frame is drawn with the window-text pen, which exists only when 3D shading
                // is off.
                drawingContext.DrawRectangle(hotUp == ControlState.Pressed ? Brushes.ControlDarkPressed : Brushes.Window, pen, upRect.Extend(-1, -1));
                upRect.Inflate(-2, -2);
            }

            // The arrow is sized from the shrunken area. A height of 10 gives 10 / 4 = 2.5,
            // rounded away from zero to 3, and is passed as 6 and 3.
            var arrowThickness = Math.Round(upRect.Height / 4, MidpointRounding.AwayFromZero);
            // On a pressed flat half the arrow uses the window brush so it contrasts with the
            // pressed fill; in every other case it uses window text.
            DrawingRenderer.DrawArrow(workbook._workbookSet._factory, drawingContext, upRect, Direction.Up, hotUp == ControlState.Pressed ? display3DShading ? Brushes.WindowText : Brushes.Window : Brushes.WindowText, arrowThickness * 2, arrowThickness, hotUp);

            if (display3DShading)
            {
                DrawingRenderer.DrawButton(drawingContext, downRect, hotDown);
                downRect.Inflate(-2, -2);
            }
            else
            {
                drawingContext.DrawRectangle(hotDown == ControlState.Pressed ? Brushes.ControlDarkPressed : Brushes.Window, pen, downRect.Extend(-1, -1));
                downRect.Inflate(-2, -2);
            }

            arrowThickness = Math.Round(downRect.Height / 4, MidpointRounding.AwayFromZero);
            DrawingRenderer.DrawArrow(workbook._workbookSet._factory, drawingContext, downRect, Direction.Down, hotDown == ControlState.Pressed ? display3DShading ? Brushes.WindowText : Brushes.Window : Brushes.WindowText, arrowThickness * 2, arrowThickness, hotDown);
           
            drawingContext.RestoreClip(clipState);
        }
        /// <summary>
        /// A selected spinner returns part 1. Otherwise the upper half means increase and the rest
        /// means decrease: with Y 0 and a height of 20, y of 9.9 increases and y of 10 decreases.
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
                    var length = rect.Height / 2;

                    double start = rect.Y;
                    start += length;
                    if (y < start)
                        hitpart = ScrollBar.HT_BUTTON_INCREASE;
                    else
                        hitpart = ScrollBar.HT_BUTTON_DECREASE;
                }
                return new HitTestInfo(hitpart, this);
            }
            else
                return HitTestInfo.Transparent;
        }


        public void SetState(ScrollBarButtonType type, ControlState state)
        {
            _button = new ScrollBarButton(type)
            {
                State = state,
            };
        }

        public void ClearState(ScrollBarButtonType type, ControlState state)
        {
            _button.State = ControlState.Normal;
        }

        /// <summary>
        /// Passes no page limit (-1) and uses Max as the ceiling, matching SetValue. HitTest here
        /// yields only the two button codes or 1, and PerformClick ignores 1.
        /// </summary>
        public void IncrementalClick(object hittest, Action callback = null)
        {
            ScrollBar.PerformClick(this, hittest, -1, Max, callback);
        }

        protected internal override bool IsAssignedAction() => true;

        private protected override DrawingObject CreateInstance()
        {
            return new Spinner();
        }

        internal override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            throw new NotSupportedException(); // NOT a shape
        }
    }
}
