using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    using ButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;
    using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

    /// <summary>
    /// A month panel of the calendar. Its MonthData lays out and draws the title (with the back
    /// and ahead arrows and the zoom buttons), the weekday titles and the days; the view keeps the
    /// grid in place, scrolls while an arrow is held, zooms out from the zoom button, opens the
    /// month list from the title, and tells which day is under a point. Day clicks go to the
    /// calendar through Click and DoubleClick.
    /// </summary>
    internal class MonthView : CalendarUnitView
    {
        /// <summary>0 no arrow, 1 the back arrow, 2 the ahead arrow is held.</summary>
        private int _titleArrowStatus;
        private bool _mouseInTitleArrow;
        private Timer _repeatTimer;
        private UnitHeader.UnitHeaderButton _pressedZoomButton;

        /// <summary>Raised after the panel scrolled to another month.</summary>
        public event EventHandler Scrolled;

        public MonthView(CalendarType calendarType)
            : base(calendarType)
        {
            this.Header.ZoomInButton.Visible = true;
            this.Header.ZoomOutButton.Visible = true;
        }

        public new MonthData Data
        {
            get { return base.Data as MonthData; }
            set { base.Data = value; }
        }

        public UnitHeader.UnitHeaderButton ZoomInButton
        {
            get { return this.Header.ZoomInButton; }
        }

        public UnitHeader.UnitHeaderButton ZoomOutButton
        {
            get { return this.Header.ZoomOutButton; }
        }

        public Rectangle LeftArrowButtonBounds
        {
            get { return this.Data == null ? Rectangle.Empty : this.Data.RectanglesInView(this.ClientRectangle, RectangleFlags.LeftArrow)[0]; }
        }

        public Rectangle RightArrowButtonBounds
        {
            get { return this.Data == null ? Rectangle.Empty : this.Data.RectanglesInView(this.ClientRectangle, RectangleFlags.Rightarrow)[0]; }
        }

        public bool IsLeftArrowButtonPushed
        {
            get { return this._titleArrowStatus == 1 && this._mouseInTitleArrow; }
        }

        public bool IsRightArrowButtonPushed
        {
            get { return this._titleArrowStatus == 2 && this._mouseInTitleArrow; }
        }

        protected internal override bool CanShowNavigateTip
        {
            get { return base.CanShowNavigateTip && (this.Parent == null || this.Parent.Data.ShowNavigator == CalendarNavigators.Outlook); }
        }

        /// <summary>A month panel scrolls by its calendar's scroll rate, or by one month.</summary>
        public override int GetActualScrollRate()
        {
            return this.Data == null || this.Data.ScrollRate == 0 ? 1 : this.Data.ScrollRate;
        }

        internal void OnScrolled(EventArgs e)
        {
            this.Scrolled?.Invoke(this, e);
        }

        /// <summary>Puts the day grid where the month data places it in the panel.</summary>
        public void CalculateMonthLayOut()
        {
            if (this.Data == null || this.Width <= 0 || this.Height <= 0)
            {
                return;
            }
            this.Data.InternalLines.Bounds = this.Data.RectanglesInView(this.ClientRectangle, RectangleFlags.Lines)[0];
            this.Invalidate();
        }

        protected override void OnLayout(EventArgs e)
        {
            this.CalculateMonthLayOut();
        }

        /// <summary>
        /// The day under the point and what kind of cell it is (a day of the month, a trailing day
        /// of the month before or after, a blank). The result is the week row, or -1 outside the
        /// days.
        /// </summary>
        public int PointInView(Point point, out DateTime? date, out MonthDayType type)
        {
            date = null;
            type = MonthDayType.OutSide;
            if (this.Data == null || !this.Data.InternalLines.Bounds.Contains(point))
            {
                return -1;
            }
            int index = this.GetDateItemIndex(point);
            if (index < 0)
            {
                return -1;
            }
            date = this.Data.GetDate(index, out type);
            return index / 7;
        }

        protected override void OnPaintControl(PaintEventArgs e)
        {
            if (this.Data != null)
            {
                this.Data.Draw(e.Context.GdiGraphics, this.ClientRectangle, this._titleArrowStatus, this._mouseInTitleArrow);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.MouseButton = e.Button;
            if (this.Data == null || e.Button != MouseButtons.Left)
            {
                return;
            }
            if (this.LeftArrowButtonBounds.Contains(e.Location))
            {
                this.PressArrow(1);
                return;
            }
            if (this.RightArrowButtonBounds.Contains(e.Location))
            {
                this.PressArrow(2);
                return;
            }
            foreach (UnitHeader.UnitHeaderButton button in new[] { this.ZoomInButton, this.ZoomOutButton })
            {
                if (button.Visible && button.Enable && button.ClientRectangle.Contains(e.Location))
                {
                    this._pressedZoomButton = button;
                    button.Capture = true;
                    button.ButtonState = ButtonState.Pushed;
                    this.Invalidate();
                    return;
                }
            }
            Rectangle header = this.Data.RectanglesInView(this.ClientRectangle, RectangleFlags.Title)[0];
            if (header.Contains(e.Location) && this.CanShowNavigateTip)
            {
                this.GenerateTipInfoAndShowNavigateTip();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (this._titleArrowStatus != 0)
            {
                Rectangle arrow = this._titleArrowStatus == 1 ? this.LeftArrowButtonBounds : this.RightArrowButtonBounds;
                bool inside = arrow.Contains(e.Location);
                if (inside != this._mouseInTitleArrow)
                {
                    this._mouseInTitleArrow = inside;
                    this.Invalidate();
                }
                return;
            }
            if (this._pressedZoomButton != null)
            {
                ButtonState state = this._pressedZoomButton.ClientRectangle.Contains(e.Location) ? ButtonState.Pushed : ButtonState.Normal;
                if (state != this._pressedZoomButton.ButtonState)
                {
                    this._pressedZoomButton.ButtonState = state;
                    this.Invalidate();
                }
                return;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this._titleArrowStatus != 0)
            {
                this.ReleaseArrow();
                return;
            }
            if (this._pressedZoomButton != null)
            {
                UnitHeader.UnitHeaderButton button = this._pressedZoomButton;
                this._pressedZoomButton = null;
                button.Capture = false;
                bool inside = button.ClientRectangle.Contains(e.Location);
                button.ButtonState = ButtonState.Normal;
                this.Invalidate();
                if (inside)
                {
                    this.DoHeaderNavigate(button.Action);
                }
                return;
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseCaptureChanged(EventArgs e)
        {
            base.OnMouseCaptureChanged(e);
            if (this._titleArrowStatus != 0 && Control.MouseButtons == MouseButtons.None)
            {
                this.ReleaseArrow();
            }
        }

        /// <summary>Scrolls once, then again and again while the arrow stays pressed.</summary>
        private void PressArrow(int status)
        {
            this._titleArrowStatus = status;
            this._mouseInTitleArrow = true;
            this.Invalidate();
            this.StepArrow();
            if (this._repeatTimer == null)
            {
                this._repeatTimer = new Timer();
                this._repeatTimer.Tick += (sender, e) =>
                {
                    this._repeatTimer.Interval = SystemInformation.KeyboardSpeed > 0 ? Math.Max(50, 400 / SystemInformation.KeyboardSpeed) : 100;
                    if (this._mouseInTitleArrow)
                    {
                        this.StepArrow();
                    }
                };
            }
            this._repeatTimer.Interval = (SystemInformation.KeyboardDelay + 1) * 250;
            this._repeatTimer.Start();
        }

        private void StepArrow()
        {
            this.DoHeaderNavigate(this._titleArrowStatus == 1 ? UnitHeader.NavigateAction.Forward : UnitHeader.NavigateAction.Backward);
        }

        private void ReleaseArrow()
        {
            this._repeatTimer?.Stop();
            this._titleArrowStatus = 0;
            this._mouseInTitleArrow = false;
            this.Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this._repeatTimer != null)
            {
                this._repeatTimer.Dispose();
                this._repeatTimer = null;
            }
            base.Dispose(disposing);
        }
    }
}
