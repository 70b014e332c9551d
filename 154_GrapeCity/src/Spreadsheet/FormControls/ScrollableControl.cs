/*
 * Base class for form controls that can show a vertical scroll bar as a child drawing object, with
 * derived classes deciding visibility through ShouldVisibleVerticalScrollbar.
 * GetVerticalScrollBar, also called during hit testing, creates or re-shows the bar, keeps its
 * ValueChanged handler attached only while it is visible, and recalculates scroll info when the
 * rounded viewport height changes; otherwise it hides the bar. CalculateRect docks the bars to the
 * right or bottom edge. When a UI manager is attached, OnLayoutChanged recomputes scroll info at
 * the UI's current scale. Most hooks are empty virtuals, and _hScrollBar is only read in this
 * class.
 */
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Slicers;
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>
    /// Base class for form controls that can host scroll bars.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class ScrollableControl : Control
    {
        const int DEFAULTSMALLCHANGE = 1;
        const int DEFAULTLARGECHANGE = 3;

        internal const int VERTICAL_SCROLLBAR_WIDTH = 17;

        internal ScrollBar _vScrollBar = null;
        internal ScrollBar _hScrollBar = null;

        protected ScrollBar VerticalScrollBar
        {
            get { return _vScrollBar; }
        }

        protected ScrollBar HorizontalScrollBar
        {
            get { return _hScrollBar; }
        }

        /// <summary>
        /// Returns null when the derived class reports no bar is needed, hiding any existing one as
        /// a side effect. The handler is attached on creation and again whenever a hidden bar is
        /// shown, matching the detach in HideVerticalScrollbar, so it is subscribed once while
        /// visible.
        /// </summary>
        internal ScrollBar GetVerticalScrollBar(ref Rectangle rect, double zoomFactor = 1)
        {
            if (ShouldVisibleVerticalScrollbar(ref rect, zoomFactor))
            {
                if (_vScrollBar == null)
                {
                    _vScrollBar = new ScrollBar(ScrollOrientation.Vertical, true);
                    this.Add(_vScrollBar);
                    _vScrollBar.ValueChanged += vScrollBar_OnValueChanged;
                    _vScrollBar.Visible = true;
                }
                else if (!_vScrollBar.Visible)
                {
                    _vScrollBar.ValueChanged += vScrollBar_OnValueChanged;
                    _vScrollBar.Visible = true;
                }

                // Height is rounded away from zero, so 99.5 becomes 100; scroll info is
                // recalculated only when this differs from the bar's defined height, so repeated
                // calls at the same size do no extra work.
                var height = (int)Math.Round(rect.Height, MidpointRounding.AwayFromZero);
                var setscrollBarinfo = (_vScrollBar.DefinedHeight != height);
                if (setscrollBarinfo)
                {
                    _vScrollBar.DefinedHeight = height;
                    UpdatedVerticalScrollbarInfo(null, ref rect, zoomFactor);
                }

                return _vScrollBar;
            }
            HideVerticalScrollbar(SlicerCache.ChangeReasons.General);

            return null;
        }

        /// <summary>
        /// A Data change removes and discards the bar so it is rebuilt next time; any other reason
        /// just hides it for reuse. Either way the handler is detached.
        /// </summary>
        internal virtual void HideVerticalScrollbar(SlicerCache.ChangeReasons reason)
        {
            if (_vScrollBar != null)
            {
                if (reason == SlicerCache.ChangeReasons.Data)
                {
                    _vScrollBar.ValueChanged -= vScrollBar_OnValueChanged;
                    Remove(_vScrollBar);
                    _vScrollBar = null;
                }
                else if (_vScrollBar.Visible)
                {
                    _vScrollBar.ValueChanged -= vScrollBar_OnValueChanged;
                    _vScrollBar.Visible = false;
                }
            }
        }

        /// <summary>
        /// Base answer is false, so a control shows no vertical bar unless a derived class
        /// overrides this.
        /// </summary>
        internal virtual bool ShouldVisibleVerticalScrollbar(ref Rectangle rect, double zoomFactor = 1)
        {
            return false;
        }

        protected virtual void vScrollBar_OnValueChanged(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// By default the content is exactly the size of the given rectangle.
        /// </summary>
        internal virtual Size GetActualContentSize(ref Rectangle rect, double zoomFactor = 1)
        {
            return new Size(rect.Width, rect.Height);
        }

        internal virtual void UpdatedVerticalScrollbarInfo(IDrawingContext context, ref Rectangle rect, double zoomFactor = 1)
        {

        }

        /// <summary>
        /// Uses a temporary drawing context that is disposed at the end, and scale.Height as the
        /// zoom factor for the viewport and scroll info. Without an attached UI manager nothing is
        /// recalculated.
        /// </summary>
        internal override void OnLayoutChanged(bool applyDisplayFormulas, bool changeByRowColumn = false)
        {
            if (this.AssociatedWorkbook._workbookSet._isUIManagerAttached)
            {
                var scale = this.AssociatedWorkbook._workbookSet._uiManager.GetScaleDimension(this.AssociatedWorkbook.ActiveSheet);
                var context = this.AssociatedWorkbook._workbookSet._factory.CreateDrawingContext(this.AssociatedWorkbook, null, false);
                var rect = this.WorksheetDrawing.GetRectangle(context, this, scale.Width, scale.Height, true);
                Rectangle viewport = this.GetDisplayViewport(context, rect, scale.Height);
                this.UpdatedVerticalScrollbarInfo(context, ref viewport, scale.Height);
                context.Dispose();
            }
        }

        internal virtual Rectangle GetDisplayViewport(IDrawingContext context, Rectangle rect, double zoomFactor)
        {
            return rect;
        }

        /// <summary>
        /// The vertical bar spans the full height at the right edge with its defined width; for a
        /// right edge of 200 and width 17 it covers 183 to 200. The horizontal bar is docked to the
        /// bottom the same way.
        /// </summary>
        public override Rectangle CalculateRect(IDrawingContext context, DrawingObject childDrawingObj, Rectangle rect, double zoomFactor = 1)
        {
            if (ReferenceEquals(childDrawingObj, _vScrollBar))
            {
                var width = childDrawingObj.DefinedWidth;
                var x = rect.Right;
                return new Rectangle(x - width, rect.Top, x, rect.Bottom);
            }
            else if (ReferenceEquals(childDrawingObj, _hScrollBar))
            {
                var height = childDrawingObj.DefinedHeight;
                var y = rect.Bottom;
                return new Rectangle(rect.Left, y - height, rect.Right, y);
            }
            return base.CalculateRect(context, childDrawingObj, rect);
        }

        /// <summary>
        /// Inside the bounds, a hit on the vertical bar (its defined width scaled by the zoom)
        /// takes precedence; any other point in the control reacts to the left button. Points
        /// outside are transparent.
        /// </summary>
        public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
        {
            if (rect.Contains(x, y))
            {
                var vscrollbar = GetVerticalScrollBar(ref rect, zoomFactor);
                if (vscrollbar != null)
                {
                    var vscrollbarBounds = new Rectangle(rect.Right - vscrollbar.DefinedWidth * zoomFactor, rect.Top, rect.Right, rect.Bottom);
                    var info = vscrollbar.HitTest(context, x, y, vscrollbarBounds, zoomFactor);
                    if (info.HitTest != (int)HitTestInfo.Hit.Transparent)
                    {
                        return info;
                    }
                }
                return new HitTestInfo((int)HitTestInfo.Hit.ReactsOnLeftButton, this);
            }
            return HitTestInfo.Transparent;
        }

        #region IScrollableControlImplementation
        public virtual void Increment()
        {

        }

        public virtual void Decrement()
        {

        }
        #endregion

        /// <summary>
        /// Returns the stored bar, which is null when that bar has not been created or was removed.
        /// </summary>
        public ScrollBar GetScrollBar(bool isVertical)
        {
            return isVertical ? _vScrollBar : _hScrollBar;
        }
    }
}
