using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using GrapeCity.Win.Core;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Documents;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The editor's caret and mouse: the caret stands at the selection's end in the document's lines (moved into the
    /// view by the padding and the scroll point), the IME window follows it; a left click places the caret (Ctrl: as a
    /// click, noted in IsCtrlClick) unless a touch tap on the selection shows the touch tool bar, and press-and-hold shows
    /// the tool bar instead of the context menu, as the char mask editor does. With ShowOverflowTip, hovering over a text
    /// the box cuts shows it whole in a tip; taking the focus notes whether the password is empty (the eye's rule).
    /// </summary>
    internal partial class EditorView
    {
        private ViewCaret _caret;
        internal ImeAssistant _imeAssistant;
        private bool _isCtrlClick;

        public EditorView()
        {
            _imeAssistant = new ImeAssistant(this);
        }

        protected ViewCaret Caret
        {
            get { return _caret ?? (_caret = new ViewCaret(this, Point.Empty, null)); }
        }

        /// <summary>The scroll point of the document in the view (its left and top are taken off document positions).</summary>
        protected Rectangle Zoom
        {
            get { return LogicViewPort; }
        }

        /// <summary>Set by a Ctrl+click.</summary>
        internal bool IsCtrlClick
        {
            get { return _isCtrlClick; }
            set { _isCtrlClick = value; }
        }

        /// <summary>The caret in the document: one pixel wide (a character wide when overwriting), a line high, at the selection's end.</summary>
        protected virtual Rectangle GetCaretRectangle()
        {
            TextEditorDocument document = Document;
            int index = Math.Min(_selectionStart + _selectionLength, Text.Length);
            Point point = document.PositionToPixel(document.PositionCharToLine(index));
            int width = 1;
            if (OverWrite && _selectionLength == 0 && index < Text.Length)
                width = Math.Max(1, document.PositionToPixel(document.PositionCharToLine(index + 1)).X - point.X);
            return new Rectangle(point, new Size(width, LineHeight));
        }

        /// <summary>Shows the caret at GetCaretRectangle while the editor has the focus; hides it when it falls outside the text area.</summary>
        protected virtual void UpdateCaret()
        {
            if (!ContainsFocus)
                return;
            Rectangle caretRect = GetCaretRectangle();
            caretRect.Offset(Padding.Left - Zoom.Left, Padding.Top - Zoom.Top);
            if (caretRect.Height == 0 || caretRect.Left < Padding.Left || caretRect.Left > Width - Padding.Right)
            {
                Caret.CaretFace = null;
                Caret.CartPosition = Point.Empty;
                return;
            }
            Caret.CartPosition = caretRect.Location;
            Caret.CaretFace = new BlockCaretFace(caretRect.Width, caretRect.Height);
            _imeAssistant.WorkArea = ClientRectangle;
            _imeAssistant.Position = caretRect.Location;
        }

        /// <summary>A point of the view in the document: less the padding, plus the scroll point.</summary>
        protected Point PointViewPortToLogicalView(Point point)
        {
            return new Point(point.X - Padding.Left + Zoom.Left, point.Y - Padding.Top + Zoom.Top);
        }

        private TipAssistant _overflowTipAssistant;

        /// <summary>The tip that shows the whole text, over the editor's text, as the list shows an item's cut text.</summary>
        private TipAssistant OverflowTipAssistant
        {
            get
            {
                if (_overflowTipAssistant == null)
                {
                    _overflowTipAssistant = new TipAssistant(this, new OverflowTip(this));
                    _overflowTipAssistant.DelayInterval = 10;
                    _overflowTipAssistant.DisplayInterval = 3000;
                }
                return _overflowTipAssistant;
            }
        }

        protected override void OnMouseHover(EventArgs e)
        {
            base.OnMouseHover(e);
            if (!CheckShowOverflowTipState())
                return;
            Size size = LogicSize;
            GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Caption caption = new GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Caption();
            caption.Text = Text.Replace("\t", string.Empty).Replace("\r\n", string.Empty);
            caption.Location = new Point(Padding.Left - 2, Padding.Top - 1);
            caption.Width = size.Width + 4;
            caption.Height = Math.Min(size.Height, ClientSize.Height) + 2;
            caption.TextAlignment = ContentAlignment;
            caption.Padding = new Padding(2, 1, 2, 1);
            caption.BackColor = Color.Transparent;
            caption.ForeColor = SystemColors.InfoText;
            caption.Font = Font;
            OverflowTipAssistant.Show(caption);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (_overflowTipAssistant != null && _overflowTipAssistant.TipState != TipState.Hide)
                _overflowTipAssistant.Hide();
            base.OnMouseLeave(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            if (_overflowTipAssistant != null && _overflowTipAssistant.TipState != TipState.Hide)
                _overflowTipAssistant.Hide();
            CheckIsEmptyPasswordWhenFocus();
            base.OnGotFocus(e);
            if (Container != null && Container.Ime != null)
                _imeAssistant.Activate();
            UpdateCaret();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            if (_caret != null)
                _caret.CaretFace = null;
            if (Container != null && Container.Ime != null)
                _imeAssistant.Inactivate();
            base.OnLostFocus(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
            {
                _isCtrlClick = false;
                ProcessMouseLeftButtonClick(e);
                UpdateCaret();
            }
        }

        /// <summary>A left click: the touch tool bar for a tap on the selection, else the caret goes to the point (Ctrl+click as a click).</summary>
        protected virtual void ProcessMouseLeftButtonClick(MouseEventArgs e)
        {
            LinePosition position = Document.PixelToPosition(PointViewPortToLogicalView(e.Location));
            if (CanShowTouchToolBarWhenTap(position)
                && (ShowTouchToolBar & TouchToolBarDisplayOptions.TapSelection) == TouchToolBarDisplayOptions.TapSelection && TouchToolBar != null)
            {
                TouchToolBarHelper.ShowTouchToolBarInSuitablePosition(e.Location, TouchToolBar, TouchToolBar.OwnerControl);
            }
            else if (((Keys)Container.Keyboard.Modifiers & Keys.Control) != 0)
            {
                _isCtrlClick = true;
                Execute(ProcessCtrlClick(position));
            }
            else
            {
                Execute(ProcessMouseDown(position));
            }
        }

        /// <summary>A Ctrl+click places the caret as a click does.</summary>
        protected virtual TextDocumentCommand ProcessCtrlClick(LinePosition position)
        {
            return ProcessMouseDown(position);
        }

        /// <summary>The touch tool bar may show: the text box is enabled, focused, touched, and shows the bar at all.</summary>
        protected virtual bool CanShowTouchToolBarWhenTap()
        {
            EditBase editBase = Container as EditBase;
            if (editBase == null)
                return false;
            return editBase.Enabled && editBase.Focused && editBase.DeviceType == GrapeCity.Win.MultiTouch.User32.MessageDeviceType.Touch
                && ShowTouchToolBar != TouchToolBarDisplayOptions.None;
        }

        /// <summary>As above, for a tap inside the selection.</summary>
        protected virtual bool CanShowTouchToolBarWhenTap(LinePosition position)
        {
            if (!CanShowTouchToolBarWhenTap())
                return false;
            int index = Document.PositionLineToChar(position);
            return _selectionStart <= index && index < _selectionStart + _selectionLength;
        }

        protected override void OnPreviewContextMenuPopup(ContextMenuPopupEventArgs e, ElementMessageContext context)
        {
            if (!ShowContextMenu)
            {
                context.Handled = true;
                e.Handled = true;
                return;
            }
            if (ReferenceEquals(context.Destination, this) && !context.Handled && !e.Handled && !CanProcessPreviewContextMenuPopupInBase(e, context))
                return;
            base.OnPreviewContextMenuPopup(e, context);
        }

        /// <summary>A press-and-hold shows the touch tool bar in place of the context menu (false: the menu is not shown).</summary>
        protected virtual bool CanProcessPreviewContextMenuPopupInBase(ContextMenuPopupEventArgs e, ElementMessageContext context)
        {
            if (CanShowTouchToolBarWhenTap()
                && (ShowTouchToolBar & TouchToolBarDisplayOptions.PressAndHold) == TouchToolBarDisplayOptions.PressAndHold && TouchToolBar != null)
            {
                TouchToolBarHelper.ShowTouchToolBarInSuitablePosition(e.Location, TouchToolBar, TouchToolBar.OwnerControl);
                context.Handled = true;
                e.Handled = true;
                return false;
            }
            return true;
        }
    }
}
