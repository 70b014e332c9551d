/*
 * Hosts several ScrollField columns side by side in one control and routes input and painting to
 * them. Derived classes fill ScrollFields in InitScrollFields and set starting values in
 * InitVlues, both called from the constructor. On each resize the width is split evenly among the
 * columns, and each row gets a fifth of the height. Wheel input and pan gestures go to the column
 * under the pointer, chosen by horizontal position, and a pan stays bound to that column until it
 * ends. Painting draws the selection marker across the middle row first, then each column's items
 * over it.
 */
using GrapeCity.Win.Spread.InputMan.CellType;
using GestureType = GrapeCity.Framework.GestureType;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.Win.Views
{
    internal class ScrollFieldPicker : Control
    {
        /// <summary>
        /// These colours are used for the selection band across the middle row, shared by all
        /// columns.
        /// </summary>
        internal static Color DEFAULT_SELECTEDBACKCOLOR = SystemColors.Window;
        internal static Color DEFAULT_SELECTEDBORDERCOLOR = SystemColors.Highlight;
        internal const SelectionRenderMode DEFAULT_SELECTIONRENDERMODE = SelectionRenderMode.Border;
        private Color _selectedBackColor = DEFAULT_SELECTEDBACKCOLOR;
        private Color _selectedBorderColor = DEFAULT_SELECTEDBORDERCOLOR;
        private List<ScrollField> _scrollFields;
        private SelectionRenderMode _selectionRenderMode;
        /// <summary>
        /// Holds the column receiving the current pan, so Pan and PanEnd reach the column PanBegain
        /// picked even if the pointer moves sideways.
        /// </summary>
        private ScrollField _panField;

        public SelectionRenderMode SelectionRenderMode
        {
            get
            {
                return _selectionRenderMode;
            }

            set
            {
                if (_selectionRenderMode != value)
                {
                    _selectionRenderMode = value;
                    Refresh();
                }
            }
        }

        public List<ScrollField> ScrollFields
        {
            get
            {
                if (_scrollFields == null)
                {
                    _scrollFields = new List<ScrollField>();
                }
                return _scrollFields;
            }
        }

        public Color SelectedForeColor
        {
            get
            {
                // Reports the first column's colour as representative, since the setter writes the
                // same colour to every column.
                if (_scrollFields == null)
                    return Color.Empty;
                return _scrollFields[0].SelectedForeColor;
            }
            set
            {
                if (_scrollFields == null)
                    return;
                int count = _scrollFields.Count;
                for (int i = 0; i < count; i++)
                {
                    _scrollFields[i].SelectedForeColor = value;
                }
            }
        }

        public override Color ForeColor
        {
            get
            {
                if (_scrollFields == null)
                    return Color.Empty;
                return _scrollFields[0].ForeColor;
            }
            set
            {
                if (_scrollFields == null)
                    return;
                int count = _scrollFields.Count;
                for (int i = 0; i < count; i++)
                {
                    _scrollFields[i].ForeColor = value;
                }
            }
        }

        public Color SelectedBackColor
        {
            get
            {
                return _selectedBackColor;
            }
            set
            {
                if (_selectedBackColor == value)
                    return;
                _selectedBackColor = value;
                Refresh();
            }
        }
        public Color SelectedBorderColor
        {
            get
            {
                return _selectedBorderColor;
            }
            set
            {
                if (_selectedBorderColor == value)
                    return;
                _selectedBorderColor = value;
                Refresh();
            }
        }

        private ScrollField PanField
        {
            get
            {
                return _panField;
            }
            set
            {
                // Switching to a different column first ends the pan in progress on the old one,
                // so that column can snap to a whole row.
                if (_panField != null && _panField != value)
                {
                    _panField.PanEnd();
                }
                _panField = value;
            }
        }

        public ScrollFieldPicker()
        {
            SizeChanged += ScrollFieldPicker_SizeChanged;
            FontChanged += ScrollFieldPicker_FontChanged;
            SetStyle(ControlStyles.Selectable, false);
            // Calling these here means subclasses have their columns and values in place when
            // construction ends; the overrides run before the subclass constructor body.
            InitScrollFields();
            InitVlues();
        }
        protected override void Dispose(bool disposing)
        {
            SizeChanged -= ScrollFieldPicker_SizeChanged;
            if (_scrollFields != null)
            {
                for (int i = 0; i < _scrollFields.Count; i++)
                {
                    _scrollFields[i].Dispose();
                }
            }
            base.Dispose(disposing);
        }

        public void Scroll(System.Windows.Forms.MouseEventArgs e)
        {
            // Picks the column from the container's current mouse position converted to this
            // control's coordinates, and takes only the wheel delta from e.
            var position = Container.Mouse.Position;
            position = PointContainerToVisual(position);
            var scrollField = GetScrollField(position);
            if (scrollField != null)
            {
                scrollField.Scroll(e.Delta);
            }
        }
        internal void StopScroll()
        {
            foreach (var scrollField in ScrollFields)
            {
                scrollField.StopScroll();
            }
        }

        internal void PanBegain(Point point)
        {
            // The column is picked once here by x position, and a point left of every column still
            // maps to column 0.
            PanField = GetScrollField(point);
            if (PanField != null)
            {
                PanField.PanBegain(point);
                Refresh();
            }
        }
        internal void Pan(Point point)
        {
            // Ignores moves once PanField is cleared or when the column reports it is not panning.
            if (PanField != null && PanField.IsPaning)
            {
                PanField.Pan(point);
                Refresh();
            }
        }

        internal void PanEnd()
        {
            if (PanField != null)
            {
                PanField.PanEnd();
                PanField = null;
            }
        }

        protected override Size GetPreferredSize(Size proposedSize)
        {
            // Returns a fixed size of 300 by 300, scaled by DpiHelper, regardless of proposedSize.
            return DpiHelper.Scale(new Size(300, 300));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_scrollFields == null)
            {
                return;
            }
            // Owner is assigned at paint time so each column refreshes this control when it
            // changes.
            InitFieldsOwner();
            // The selection marker is painted before the items so the text stays on top of the
            // band.
            RenderSelection(e);
            DrawItems(e);
        }

        protected virtual void RenderSelection(PaintEventArgs e)
        {
            // Any mode other than the three listed draws no selection marker.
            switch (_selectionRenderMode)
            {
                case SelectionRenderMode.Border:
                    DrawSelectedBorder(e);
                    break;
                case SelectionRenderMode.BorderWithFill:
                    DrawSelectedBackground(e);
                    DrawSelectedBorder(e);
                    break;
                case SelectionRenderMode.Fill:
                    DrawSelectedBackground(e);
                    break;
            }
        }
        protected virtual void DrawSelectedBorder(PaintEventArgs e)
        {
            // With five rows the middle index is 2, so a height of 300 gives rows 60 tall and a
            // border from y 120 to 179; subtracting 1 from width and height keeps the right and
            // bottom edges inside.
            var middleIndex = (ScrollField.VISABLECOUNT - 1) / 2;
            var itemHeight = (float)Height / ScrollField.VISABLECOUNT;
            using (var pen = GetSelectedBorderPen())
            {
                e.Context.GdiplusGraphics.DrawRectangle(pen, 0, middleIndex * itemHeight, Width - 1, itemHeight - 1);
            }
        }

        protected virtual void DrawSelectedBackground(PaintEventArgs e)
        {
            var middleIndex = (ScrollField.VISABLECOUNT - 1) / 2;
            var itemHeight = (float)Height / ScrollField.VISABLECOUNT;
            using (var brush = GetSelectedBrush())
            {
                // The fill uses the full width but one pixel less height, matching the border's
                // bottom edge.
                e.Context.GdiplusGraphics.FillRectangle(brush, 0, middleIndex * itemHeight, Width, itemHeight - 1);
            }
        }

        protected virtual void DrawItems(PaintEventArgs e)
        {
            foreach (var scrollField in _scrollFields)
            {
                scrollField.Draw(e.Context.GdiplusGraphics);
            }
        }

        protected virtual Brush GetSelectedBrush()
        {
            return new SolidBrush(_selectedBackColor);
        }

        protected virtual Pen GetSelectedBorderPen()
        {
            return new Pen(_selectedBorderColor);
        }

        protected virtual void InitScrollFields()
        {

        }

        protected virtual void InitVlues()
        {

        }

        private void InitFieldsOwner()
        {
            // Stops at the first column that is already owned by this control.
            foreach (var field in _scrollFields)
            {
                if (field.Owner == this)
                {
                    break;
                }
                field.Owner = this;
            }
        }

        private ScrollField GetScrollField(Point point)
        {
            if (ScrollFields.Count == 0)
            {
                return null;
            }
            var length = ScrollFields.Count;
            // Searches from the rightmost column leftward and returns the first whose left edge is
            // at or left of x; with three columns 100 wide, x = 150 gives column 1. Column 0 is
            // the fallback and is not tested.
            for (int i = length - 1; i > 0; i--)
            {
                if (ScrollFields[i].Location.X <= point.X)
                {
                    return ScrollFields[i];
                }
            }
            return ScrollFields[0];
        }

        private void ScrollFieldPicker_SizeChanged(object sender, EventArgs e)
        {
            if (_scrollFields == null)
            {
                return;
            }
            var fieldCount = _scrollFields.Count;
            // A 300 by 300 control with three columns gives each column 100 width and each row 300
            // / 5 = 60 height; the height is divided as integers before becoming a float.
            float eachFieldWdith = (float)Width / fieldCount;
            for (int i = 0; i < fieldCount; i++)
            {
                _scrollFields[i].Location = new PointF(eachFieldWdith * i, 0);
                // Setting ItemSize also re-centres the column on its selected item at the new row
                // height.
                _scrollFields[i].ItemSize = new SizeF(eachFieldWdith, Height / ScrollField.VISABLECOUNT);
            }
        }

        private void ScrollFieldPicker_FontChanged(object sender, EventArgs e)
        {
            foreach (var scrollField in ScrollFields)
            {
                // Only the font reference is passed on; each column derives its scaled fonts from
                // it at draw time.
                scrollField.Font = Font;
            }
        }

        /// <summary>
        /// Turns gesture handling on or off for the hosting container. Pan is registered as the
        /// supported gesture only when no gesture list is set yet, so an existing list is kept.
        /// </summary>
        private void UpdateGestureSupportSettings(bool enable)
        {
            if (Container == null)
            {
                return;
            }
            var gestureDevice = Container.Gesture as WindowsGestureDevice;
            if (gestureDevice != null)
            {
                if (enable)
                {
                    if (gestureDevice.SupportedGestures == null || gestureDevice.SupportedGestures.Length == 0)
                    {
                        gestureDevice.SupportedGestures = new GestureType[] { GestureType.PAN };
                        gestureDevice.FlagPanWant = 27;
                        gestureDevice.FlagPanBlock = 0;
                    }
                    gestureDevice.Enabled = true;
                }
                else
                {
                    gestureDevice.Enabled = false;
                }
            }
        }

        protected virtual bool ShouldProcessGesture(Point position)
        {
            bool shouldProcessGesture = false;
            // The point must fall inside this control's bounds, and with a FrameElementContainer
            // it must also miss the size grip.
            if (new Rectangle(Location, Size).Contains(PointContainerToVisual(position)))
            {
                var container = Container as FrameElementContainer;
                if (container != null)
                {
                    return !container.GetSizeGripBounds().Contains(PointContainerToVisual(position));
                }
                else
                {
                    shouldProcessGesture = true;
                }
            }
            return shouldProcessGesture;
        }

        protected override void OnPreviewGestureNotify(GestureEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewGestureNotify(e, context);
            // Settings change only for notifications whose original source is the container,
            // enabling gestures over the columns and disabling them elsewhere.
            if (context.OriginalSource == Container)
            {
                UpdateGestureSupportSettings(ShouldProcessGesture(e.Location));
            }
        }

        /// <summary>
        /// Empty by default; the date picker overrides it to rebuild its year and day lists around
        /// a given date.
        /// </summary>
        internal virtual void UpdateScrollFields(DateTime datetime)
        {

        }
    }
}
