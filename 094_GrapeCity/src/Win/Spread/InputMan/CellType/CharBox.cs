using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using View = GrapeCity.Framework.Spread.InputMan.CellType.Views.View;
using FrameworkPaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// One box of the char mask editor (<c>CharMaskEditor.CharBoxes</c>): an input box holds one
    /// typed character, a literal box shows fixed text, a separator box draws a mark. The box keeps
    /// its settings (the runtime side of <c>CharBoxInfo</c>); its <c>InnerView</c> is the element the
    /// editor lays out and paints. A change of a setting is reported to the owning collection, which
    /// tells the editor ("index.Property").
    /// </summary>
    public abstract class CharBox : INotifyPropertyChanged
    {
        #region Fields

        private bool _autoSize = true;
        private Size _size;
        private Color _backColor = Color.Transparent;
        private Color _foreColor = Color.Empty;
        private CharBoxStyle _style = CharBoxStyle.Normal;
        private Padding _margin = Padding.Empty;
        private Padding _padding = DpiHelper.Scale(new Padding(1));
        private CharBoxBorder _border;
        private Font _font;
        private ContentAlignment _contentAlignment = ContentAlignment.MiddleCenter;
        private CharBoxState _state = CharBoxState.Normal;
        private CharBoxView _innerView;

        #endregion

        #region Constructors

        protected CharBox(bool autoSize, Size size)
        {
            _autoSize = autoSize;
            _size = ClampSize(size);
            SetBorder(new CharBoxBorder(new Line(LineStyle.Single, SystemColors.ActiveBorder)));
        }

        protected CharBox(bool autoSize,
            Size size,
            Color backColor,
            Color foreColor,
            CharBoxStyle style,
            Padding margin,
            Padding padding,
            CharBoxBorder border,
            Font font,
            ContentAlignment contentAlignment)
            : this(autoSize, size)
        {
            _backColor = backColor == Color.Empty ? Color.Transparent : backColor;
            _foreColor = foreColor;
            _style = style;
            _margin = Win.Views.CharMaskEditor.ClampNegativePaddingToZero(margin);
            _padding = Win.Views.CharMaskEditor.ClampNegativePaddingToZero(padding);
            if (border != null)
                SetBorder(border);
            _font = font;
            _contentAlignment = contentAlignment;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The collection the box is in; its owner is the editor.
        /// </summary>
        internal CharBoxCollection Owner { get; set; }

        public bool AutoSize
        {
            get { return _autoSize; }
            set
            {
                if (_autoSize != value)
                {
                    _autoSize = value;
                    OnPropertyChanged("AutoSize");
                }
            }
        }

        /// <summary>
        /// With AutoSize the size the box's content takes (its view's preferred size), else the size set.
        /// </summary>
        public Size Size
        {
            get { return _autoSize ? InnerView.GetPreferredSize(Size.Empty) : _size; }
            set
            {
                value = ClampSize(value);
                if (_size != value)
                {
                    _size = value;
                    OnPropertyChanged("Size");
                }
            }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                // As CharBoxInfo: an empty background is kept as Transparent.
                if (value == Color.Empty)
                    value = Color.Transparent;
                if (_backColor != value)
                {
                    _backColor = value;
                    OnPropertyChanged("BackColor");
                }
            }
        }

        /// <summary>
        /// Empty means the editor's fore color.
        /// </summary>
        public Color ForeColor
        {
            get { return _foreColor; }
            set
            {
                if (_foreColor != value)
                {
                    _foreColor = value;
                    OnPropertyChanged("ForeColor");
                }
            }
        }

        public CharBoxStyle Style
        {
            get { return _style; }
            set
            {
                if (_style != value)
                {
                    _style = value;
                    OnPropertyChanged("Style");
                }
            }
        }

        public Padding Margin
        {
            get { return _margin; }
            set
            {
                value = Win.Views.CharMaskEditor.ClampNegativePaddingToZero(value);
                if (_margin != value)
                {
                    _margin = value;
                    OnPropertyChanged("Margin");
                }
            }
        }

        public Padding Padding
        {
            get { return _padding; }
            set
            {
                value = Win.Views.CharMaskEditor.ClampNegativePaddingToZero(value);
                if (_padding != value)
                {
                    _padding = value;
                    OnPropertyChanged("Padding");
                }
            }
        }

        public CharBoxBorder Border
        {
            get { return _border; }
        }

        /// <summary>
        /// The box's own font, else the editor's (boxes without their own font follow the editor's).
        /// </summary>
        public Font Font
        {
            get
            {
                if (_font != null)
                    return _font;
                if (Owner != null && Owner.Owner != null)
                    return Owner.Owner.Font;
                return System.Windows.Forms.Control.DefaultFont;
            }
            set
            {
                if (_font != value)
                {
                    _font = value;
                    OnPropertyChanged("Font");
                }
            }
        }

        /// <summary>
        /// The box's own font; null when it follows the editor's.
        /// </summary>
        internal Font InternalFont
        {
            get { return _font; }
        }

        public ContentAlignment ContentAlignment
        {
            get { return _contentAlignment; }
            set
            {
                if (_contentAlignment != value)
                {
                    _contentAlignment = value;
                    OnPropertyChanged("ContentAlignment");
                }
            }
        }

        /// <summary>
        /// Normal or Selected, as the editor's selection sets it (SyncStateOfCharBoxes).
        /// </summary>
        public CharBoxState State
        {
            get { return _state; }
        }

        /// <summary>
        /// The text the box holds: none for a plain box.
        /// </summary>
        internal virtual string InnerText
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// The text the box shows: none for a plain box.
        /// </summary>
        internal virtual string DisplayText
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Whether a typed character goes into the box.
        /// </summary>
        internal virtual bool Inputable
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the caret and the selection can stand on the box.
        /// </summary>
        internal virtual bool Selectable
        {
            get { return false; }
        }

        /// <summary>
        /// The element the editor lays out and paints for this box, created on first use.
        /// </summary>
        internal CharBoxView InnerView
        {
            get
            {
                if (_innerView == null)
                    _innerView = CreateInnerView();
                return _innerView;
            }
        }

        #endregion

        #region Methods

        internal virtual CharBoxView CreateInnerView()
        {
            return new CharBoxView(this);
        }

        internal void SetState(CharBoxState state)
        {
            if (_state != state)
            {
                _state = state;
                if (_innerView != null)
                    _innerView.Refresh();
            }
        }

        internal bool ShouldSerializeFont()
        {
            return _font != null;
        }

        internal void ResetFont()
        {
            Font = null;
        }

        internal void ResetForeColor()
        {
            ForeColor = Color.Empty;
        }

        internal void ResetPadding()
        {
            Padding = DpiHelper.Scale(new Padding(1));
        }

        internal void ResetBorder()
        {
            _border.SetAllLines(SystemColors.ActiveBorder, LineStyle.Single);
        }

        private void SetBorder(CharBoxBorder border)
        {
            if (_border != null)
                _border.PropertyChanged -= Border_PropertyChanged;
            _border = border;
            _border.PropertyChanged += Border_PropertyChanged;
        }

        private void Border_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Border");
        }

        private static Size ClampSize(Size value)
        {
            // As CharBoxInfo: each side kept within 0..32767.
            value.Width = Math.Max(0, Math.Min(32767, value.Width));
            value.Height = Math.Max(0, Math.Min(32767, value.Height));
            return value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            if (Owner != null)
                Owner.OnItemPropertyChanged(this, propertyName);
        }

        #endregion

        #region View

        /// <summary>
        /// The element of a box in the editor: sized by the box (its preferred size with AutoSize),
        /// painting the box's border, background and text in the editor's colors for its state.
        /// </summary>
        internal class CharBoxView : View, IArrangedElement
        {
            internal CharBox _owner;

            public CharBoxView(CharBox owner)
            {
                _owner = owner;
            }

            protected Win.Views.CharMaskEditor Editor
            {
                get { return _owner.Owner != null ? _owner.Owner.Owner : null; }
            }

            public Font Font
            {
                get { return _owner.Font; }
            }

            public Padding Padding
            {
                get { return _owner.Padding; }
            }

            public CharBoxBorder Border
            {
                get { return _owner.Border; }
            }

            /// <summary>
            /// The box's state; every box of a disabled editor is Inactive.
            /// </summary>
            public CharBoxState State
            {
                get
                {
                    if (Editor != null && !Editor.Enabled)
                        return CharBoxState.Inactive;
                    return _owner.State;
                }
            }

            /// <summary>
            /// The box's fore color, else the editor's.
            /// </summary>
            public Color ForeColor
            {
                get
                {
                    if (_owner.ForeColor != Color.Empty)
                        return _owner.ForeColor;
                    return Editor != null ? Editor.ForeColor : SystemColors.WindowText;
                }
            }

            public Color BackColor
            {
                get { return _owner.BackColor; }
            }

            protected TextFormatFlags GetTextFormatFlags()
            {
                return GrapeCity.Win.Views.FieldsEditor.ToTextFormatFlags(_owner.ContentAlignment)
                    | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix | TextFormatFlags.NoPadding;
            }

            /// <summary>
            /// The text color as the editor paints it: disabled, else active (focused), else
            /// read-only colors where set, else the box's; the selection is drawn in the highlight colors.
            /// </summary>
            private Color GetRenderedForeColor()
            {
                Win.Views.CharMaskEditor editor = Editor;
                if (State == CharBoxState.Inactive)
                    return editor != null ? editor.DisabledForeColor : SystemColors.GrayText;
                if (State == CharBoxState.Selected && editor != null && (editor.ContainsFocus || !editor.HideSelection))
                    return SystemColors.HighlightText;
                if (editor != null && editor.ContainsFocus && editor.ActiveForeColor != Color.Empty)
                    return editor.ActiveForeColor;
                if (editor != null && editor.ReadOnly && editor.ReadOnlyForeColor != Color.Empty)
                    return editor.ReadOnlyForeColor;
                return ForeColor;
            }

            private Color GetRenderedBackColor()
            {
                Win.Views.CharMaskEditor editor = Editor;
                if (State == CharBoxState.Selected && editor != null && (editor.ContainsFocus || !editor.HideSelection))
                    return SystemColors.Highlight;
                return BackColor;
            }

            /// <summary>
            /// The size the box's content takes: its text in its font, plus padding and border lines.
            /// </summary>
            public virtual Size GetPreferredSize(Size proposedSize)
            {
                string text = _owner.DisplayText;
                Size textSize = string.IsNullOrEmpty(text)
                    ? new Size(0, Font.Height)
                    : TextRenderer.MeasureText(text, Font, new Size(int.MaxValue, int.MaxValue), GetTextFormatFlags());
                return new Size(textSize.Width + Padding.Horizontal + Border.Left.LineWidth + Border.Right.LineWidth,
                    textSize.Height + Padding.Vertical + Border.Top.LineWidth + Border.Bottom.LineWidth);
            }

            Size IArrangedElement.GetPreferredSize(Size proposedSize)
            {
                return _owner.Size;
            }

            Rectangle IArrangedElement.Bounds
            {
                get { return Bounds; }
                set { Bounds = value; }
            }

            protected override void OnPaint(FrameworkPaintEventArgs e)
            {
                Graphics graphics = e.Context.GdiplusGraphics;
                Rectangle bounds = new Rectangle(Point.Empty, Size);
                Rectangle innerBounds = new Rectangle(
                    bounds.Left + Border.Left.LineWidth,
                    bounds.Top + Border.Top.LineWidth,
                    bounds.Width - Border.Left.LineWidth - Border.Right.LineWidth,
                    bounds.Height - Border.Top.LineWidth - Border.Bottom.LineWidth);
                // Not disposed: the graphics is the paint context's.
                PaintContent(new System.Windows.Forms.PaintEventArgs(graphics, e.ClipRectangle), innerBounds);
                PaintBorder(graphics, bounds);
                base.OnPaint(e);
            }

            /// <summary>
            /// Fills the inner area and draws the box's text inside its padding.
            /// </summary>
            internal virtual void PaintContent(System.Windows.Forms.PaintEventArgs e, Rectangle innerBounds)
            {
                if (!ComponentRender.IsValidBounds(innerBounds))
                    return;
                Color backColor = GetRenderedBackColor();
                if (backColor.A > 0)
                    ComponentRender.FillRectangle(e.Graphics, backColor, innerBounds);
                string text = _owner.DisplayText;
                if (!string.IsNullOrEmpty(text))
                    TextRenderer.DrawText(e.Graphics, text, Font, GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Alignmentor.DeflateRectangle(innerBounds, Padding), GetRenderedForeColor(), GetTextFormatFlags());
            }

            /// <summary>
            /// Draws the four border lines along the box's edge, as the border editor's preview does.
            /// </summary>
            private void PaintBorder(Graphics graphics, Rectangle bounds)
            {
                if (bounds.Width <= 0 || bounds.Height <= 0)
                    return;
                Point leftTop = new Point(bounds.Left, bounds.Top);
                Point rightTop = new Point(bounds.Right - 1, bounds.Top);
                Point leftBottom = new Point(bounds.Left, bounds.Bottom - 1);
                Point rightBottom = new Point(bounds.Right - 1, bounds.Bottom - 1);
                ArrayList lines = new ArrayList();
                lines.Add(ToSegment(Border.Left, leftTop, leftBottom));
                lines.Add(ToSegment(Border.Right, rightTop, rightBottom));
                lines.Add(ToSegment(Border.Top, leftTop, rightTop));
                lines.Add(ToSegment(Border.Bottom, leftBottom, rightBottom));
                GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics gdiGraphics = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.FromGdiplusGraphics(graphics);
                Grid.GridPainter.Draw(gdiGraphics, lines);
                gdiGraphics.Dispose();
            }

            private static Grid.S_Line ToSegment(Line line, Point start, Point end)
            {
                Grid.S_Line segment = new Grid.S_Line();
                segment.LineStyle = line.Style;
                segment.LineColor = line.Color;
                segment.StartPoint = start;
                segment.EndPoint = end;
                return segment;
            }
        }

        #endregion
    }
}
