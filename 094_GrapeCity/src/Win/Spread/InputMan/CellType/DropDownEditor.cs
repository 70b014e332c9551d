using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using ComboEditorView = GrapeCity.Win.Views.ComboEditorView;
    using DropDownEditorContainerView = GrapeCity.Win.Views.DropDownEditorContainerView;
    using EditorView = GrapeCity.Win.Views.EditorView;

    /// <summary>
    /// The text box's drop-down editor: the settings of the larger editor that drops down under the box (the cell type
    /// keeps the same ones in DropDownEditorInfo, with these defaults), applied to the drop-down view once the combo view
    /// creates it; its text is the view's text, and its key and click events are the drop-down frame's.
    /// </summary>
    public class DropDownEditor : IPropertyObject
    {
        internal static readonly Color DEFAULT_BACK_COLOR = SystemColors.Window;
        internal static readonly Color DEFAULT_FORE_COLOR = SystemColors.WindowText;
        internal static readonly Color DEFAULT_SINGLE_BORDER_COLOR = SystemColors.WindowFrame;
        internal static readonly Padding DEFAULT_PADDING = new Padding(1, 1, 1, 1);

        private readonly ComboEditorView _owner;
        private DropDownEditorContainerView _view;
        private Color _backColor = DEFAULT_BACK_COLOR;
        private Image _backgroundImage;
        private ImageLayout _backgroundImageLayout = ImageLayout.Tile;
        private BorderStyle _borderStyle = BorderStyle.FixedSingle;
        private ContentAlignment _contentAlignment = ContentAlignment.TopLeft;
        private Font _font;
        private Color _foreColor = DEFAULT_FORE_COLOR;
        private Padding _padding = DEFAULT_PADDING;
        private bool _readOnly;
        private ScrollBarMode _scrollBarMode = ScrollBarMode.Fixed;
        private ScrollBars _scrollBars = ScrollBars.Vertical;
        private Color _singleBorderColor = DEFAULT_SINGLE_BORDER_COLOR;
        private Cursor _cursor;
        private bool _showGrippers;
        private TouchToolBarDisplayOptions _showTouchToolBar;
        private TouchToolBar _touchToolBar;
        private string _text = string.Empty;

        public event KeyEventHandler KeyDown;
        public event KeyPressEventHandler KeyPress;
        public event KeyEventHandler KeyUp;
        public event EventHandler Click;
        public event EventHandler DoubleClick;

        internal DropDownEditor(ComboEditorView owner)
        {
            _owner = owner;
        }

        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                if (!value.IsEmpty && value.A < 255)
                    throw new ArgumentException(global::GrapeCity.Win.SR.GetString("ArgumentException.ColorException", new object[] { "BackColor" }));
                _backColor = value.IsEmpty ? DEFAULT_BACK_COLOR : value;
                Apply();
            }
        }

        public Image BackgroundImage { get { return _backgroundImage; } set { _backgroundImage = value; Apply(); } }

        public ImageLayout BackgroundImageLayout { get { return _backgroundImageLayout; } set { _backgroundImageLayout = value; Apply(); } }

        public BorderStyle BorderStyle { get { return _borderStyle; } set { _borderStyle = value; Apply(); } }

        public ContentAlignment ContentAlignment { get { return _contentAlignment; } set { _contentAlignment = value; Apply(); } }

        /// <summary>The drop-down's own font; none (the default) follows the text box's font.</summary>
        public Font Font
        {
            get { return _font ?? (_owner != null && _owner.Editor != null ? _owner.Editor.Font : Control.DefaultFont); }
            set { _font = value; Apply(); }
        }

        public Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value.IsEmpty ? DEFAULT_FORE_COLOR : value; Apply(); }
        }

        public Padding Padding { get { return _padding; } set { _padding = value; Apply(); } }

        public bool ReadOnly { get { return _readOnly; } set { _readOnly = value; Apply(); } }

        public ScrollBarMode ScrollBarMode { get { return _scrollBarMode; } set { _scrollBarMode = value; Apply(); } }

        public ScrollBars ScrollBars { get { return _scrollBars; } set { _scrollBars = value; Apply(); } }

        public Color SingleBorderColor
        {
            get { return _singleBorderColor; }
            set
            {
                if (value == Color.Transparent)
                    throw new ArgumentException(global::GrapeCity.Win.SR.GetString("ArgumentException.ColorException", new object[] { "SingleBorderColor" }));
                _singleBorderColor = value.IsEmpty ? DEFAULT_SINGLE_BORDER_COLOR : value;
                Apply();
            }
        }

        /// <summary>The drop-down editor's cursor: its own once set, else the view's (inherited) one.</summary>
        public Cursor Cursor
        {
            get { return _cursor ?? (_view != null ? _view.EditorView.Cursor : Cursors.Default); }
            set { _cursor = value; Apply(); }
        }

        public TouchToolBar TouchToolBar
        {
            get { return _touchToolBar ?? (_touchToolBar = global::GrapeCity.Win.Core.TouchToolBarHelper.CreateDefaultTouchToolBarForDropDownEditor(this)); }
            set { _touchToolBar = value; Apply(); }
        }

        internal bool ShowGrippers { get { return _showGrippers; } set { _showGrippers = value; Apply(); } }

        internal TouchToolBarDisplayOptions ShowTouchToolBar { get { return _showTouchToolBar; } set { _showTouchToolBar = value; Apply(); } }

        /// <summary>The drop-down's text: its editor's once the view exists.</summary>
        public string Text
        {
            get { return _view != null ? _view.EditorView.Text : _text; }
            set
            {
                _text = value ?? string.Empty;
                if (_view != null)
                    _view.EditorView.Text = _text;
            }
        }

        /// <summary>The drop-down view, once the combo view has created it (null before).</summary>
        internal DropDownEditorContainerView GetDropDownEditorView()
        {
            return _view;
        }

        /// <summary>Creates the drop-down view (the combo view's drop-down element) with these settings.</summary>
        internal IElement CreateDropDownEditorInnerView()
        {
            _view = new DropDownEditorContainerView();
            _view.EditorView.Text = _text;
            Apply();
            return _view;
        }

        private void Apply()
        {
            if (_view == null)
                return;
            EditorView editor = _view.EditorView;
            editor.BackColor = _backColor;
            editor.ForeColor = _foreColor;
            editor.BackgroundImage = _backgroundImage;
            editor.BackgroundImageLayout = _backgroundImageLayout;
            editor.ContentAlignment = _contentAlignment;
            editor.Padding = _padding;
            editor.ReadOnly = _readOnly;
            if (_cursor != null)
                editor.Cursor = _cursor;
            editor.ShowGrippers = _showGrippers;
            editor.ShowTouchToolBar = _showTouchToolBar;
            if (_touchToolBar != null)
                editor.TouchToolBar = _touchToolBar;
            if (_font != null)
                editor.Font = _font;
            _view.BorderStyle = _borderStyle;
            _view.SingleBorderColor = _singleBorderColor;
            _view.ScrollableContainer.ScrollBars = _scrollBars;
            _view.ScrollableContainer.ScrollBarMode = _scrollBarMode;
        }

        internal bool ShouldSerializeFont()
        {
            return _font != null;
        }

        internal void ResetFont()
        {
            _font = null;
        }

        bool IPropertyObject.ShouldSerializeSelf()
        {
            return ShouldSerializeFont() || _backColor != DEFAULT_BACK_COLOR || _backgroundImageLayout != ImageLayout.Tile || _borderStyle != BorderStyle.FixedSingle
                || _backgroundImage != null || _foreColor != DEFAULT_FORE_COLOR || _scrollBarMode != ScrollBarMode.Fixed || _scrollBars != ScrollBars.Vertical
                || _singleBorderColor != DEFAULT_SINGLE_BORDER_COLOR || _padding != DEFAULT_PADDING || _readOnly || _touchToolBar != null || _contentAlignment != ContentAlignment.TopLeft;
        }

        void IPropertyObject.ResetSelf()
        {
            ResetFont();
            _backColor = DEFAULT_BACK_COLOR;
            _backgroundImageLayout = ImageLayout.Tile;
            _borderStyle = BorderStyle.FixedSingle;
            _backgroundImage = null;
            _foreColor = DEFAULT_FORE_COLOR;
            _scrollBarMode = ScrollBarMode.Fixed;
            _scrollBars = ScrollBars.Vertical;
            _singleBorderColor = DEFAULT_SINGLE_BORDER_COLOR;
            _padding = DEFAULT_PADDING;
            _readOnly = false;
            _contentAlignment = ContentAlignment.TopLeft;
            _touchToolBar = null;
            Apply();
        }

        internal void NotifyKeyDown(KeyEventArgs e) { KeyDown?.Invoke(this, e); }

        internal void NotifyKeyPress(KeyPressEventArgs e) { KeyPress?.Invoke(this, e); }

        internal void NotifyKeyUp(KeyEventArgs e) { KeyUp?.Invoke(this, e); }

        internal void NotifyClick(EventArgs e) { Click?.Invoke(this, e); }

        internal void NotifyDoubleClick(EventArgs e) { DoubleClick?.Invoke(this, e); }
    }
}
