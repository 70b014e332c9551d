using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// One selection gripper: a small round handle in its own window under a selection end. Dragging
    /// it reports each new position (screen coordinates) through LocationChanged, between
    /// PointerDown and PointerUp.
    /// </summary>
    internal class TouchSelectionGripperHolder : Form
    {
        /// <summary>
        /// Where a dragged gripper now points, in screen coordinates.
        /// </summary>
        internal class LocationChangedEventArgs : EventArgs
        {
            public LocationChangedEventArgs(Point newLocation)
            {
                NewLocation = newLocation;
            }

            public Point NewLocation { get; private set; }
        }

        private Point _dragOffset;
        private bool _dragging;

        public TouchSelectionGripperHolder(Size size)
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Size = size;
            BackColor = SystemColors.Window;
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddEllipse(new Rectangle(Point.Empty, size));
                Region = new Region(path);
            }
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        public event EventHandler<PointerEventArgsEx> PointerDown;

        public event EventHandler<PointerEventArgsEx> PointerUp;

        public event EventHandler<LocationChangedEventArgs> LocationChangedByPointer;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (SolidBrush brush = new SolidBrush(SystemColors.Highlight))
                e.Graphics.FillEllipse(brush, new Rectangle(1, 1, Width - 3, Height - 3));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _dragging = true;
            _dragOffset = e.Location;
            if (PointerDown != null)
                PointerDown(this, new PointerEventArgsEx(PointToScreen(e.Location), this));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!_dragging)
                return;
            // The point the gripper stands for is its top centre, just under the selection end.
            Point screen = PointToScreen(e.Location);
            Point topCenter = new Point(screen.X - _dragOffset.X + Width / 2, screen.Y - _dragOffset.Y - 1);
            if (LocationChangedByPointer != null)
                LocationChangedByPointer(this, new LocationChangedEventArgs(topCenter));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragging = false;
            if (PointerUp != null)
                PointerUp(this, new PointerEventArgsEx(PointToScreen(e.Location), this));
        }
    }

    /// <summary>
    /// The two selection grippers of an editor: one at the caret (selection end), one at the other
    /// end of a selection. They are shown only while ShowGrippers is on and the editor has the
    /// focus, at the places the editor's callbacks give (client coordinates); dragging one moves
    /// that selection end through the editor's move callback.
    /// </summary>
    internal class TouchSelectionGripperPackage
    {
        /// <summary>
        /// Where a gripper goes, in the editor's client coordinates, and whether that selection end is in view.
        /// </summary>
        internal delegate Point GetGripperLocation(out bool isSelectionPositionInClientView);

        private readonly Framework.Spread.InputMan.CellType.Views.Controls.Control _owner;
        private readonly Action<bool, TouchSelectionGripperHolder.LocationChangedEventArgs> _moveGripper;
        private readonly GetGripperLocation _getCaretLocation;
        private readonly GetGripperLocation _getOtherEndLocation;
        private TouchSelectionGripperHolder _caretGripper;
        private TouchSelectionGripperHolder _otherEndGripper;
        private bool _showGrippers;

        public TouchSelectionGripperPackage(Framework.Spread.InputMan.CellType.Views.Controls.Control owner,
            Action swapSelectionStartAndEnd,
            Action<bool, TouchSelectionGripperHolder.LocationChangedEventArgs> moveGripper,
            GetGripperLocation getCaretLocation,
            GetGripperLocation getOtherEndLocation)
        {
            _owner = owner;
            // swapSelectionStartAndEnd is not kept: each gripper moves its own end through
            // moveGripper (the caret gripper the end, the other the start), so the ends never need swapping.
            _moveGripper = moveGripper;
            _getCaretLocation = getCaretLocation;
            _getOtherEndLocation = getOtherEndLocation;
        }

        public event EventHandler<PointerEventArgsEx> PointerDown;

        public event EventHandler<PointerEventArgsEx> PointerUp;

        public event EventHandler<TouchSelectionGripperHolder.LocationChangedEventArgs> UpdateSelection;

        public Size GripperSize
        {
            get { return DpiHelper.Scale(new Size(16, 16)); }
        }

        public bool ShowGrippers
        {
            get { return _showGrippers; }
            set
            {
                _showGrippers = value;
                if (!value)
                    HideSelectionGripper();
            }
        }

        public bool CanShowSelectionGripper
        {
            get { return _showGrippers && _owner.ContainsFocus && HostControl != null; }
        }

        private Control HostControl
        {
            get { return _owner.Container as Control; }
        }

        public void ShowSelectionGripper()
        {
            if (!CanShowSelectionGripper)
            {
                HideSelectionGripper();
                return;
            }
            bool inView;
            Point caret = _getCaretLocation(out inView);
            Place(ref _caretGripper, true, caret, inView);
            Point otherEnd = _getOtherEndLocation(out inView);
            // A caret without a selection has one gripper only.
            Place(ref _otherEndGripper, false, otherEnd, inView && otherEnd != caret);
        }

        public void HideSelectionGripper()
        {
            if (_caretGripper != null)
                _caretGripper.Hide();
            if (_otherEndGripper != null)
                _otherEndGripper.Hide();
        }

        private void Place(ref TouchSelectionGripperHolder gripper, bool isCaretGripper, Point clientLocation, bool visible)
        {
            if (!visible)
            {
                if (gripper != null)
                    gripper.Hide();
                return;
            }
            if (gripper == null)
                gripper = CreateGripper(isCaretGripper);
            gripper.Location = HostControl.PointToScreen(_owner.PointVisualToContainer(clientLocation));
            if (!gripper.Visible)
                gripper.Show(HostControl.FindForm());
        }

        private TouchSelectionGripperHolder CreateGripper(bool isCaretGripper)
        {
            TouchSelectionGripperHolder gripper = new TouchSelectionGripperHolder(GripperSize);
            gripper.PointerDown += (sender, e) => { if (PointerDown != null) PointerDown(this, e); };
            gripper.PointerUp += (sender, e) => { if (PointerUp != null) PointerUp(this, e); };
            gripper.LocationChangedByPointer += (sender, e) =>
            {
                _moveGripper(isCaretGripper, e);
                if (UpdateSelection != null)
                    UpdateSelection(this, e);
                ShowSelectionGripper();
            };
            return gripper;
        }
    }
}
