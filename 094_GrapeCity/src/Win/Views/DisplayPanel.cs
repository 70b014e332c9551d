using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using Control = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control;

namespace GrapeCity.Win.Views
{
    using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

    /// <summary>
    /// What a fields editor shows while it does not have the focus: its display fields (or an
    /// alternate text such as the null text) laid out over the editor's inner area. The editor shows
    /// the panel when it loses the focus and hides it when it gets the focus.
    /// </summary>
    internal class DisplayPanel : Control, IAlternateTextHolder
    {
        private readonly FieldsEditor _owner;
        private bool _isShow;
        private AbstractAlternateText _alternateText;

        public DisplayPanel(FieldsEditor owner)
        {
            _owner = owner ?? throw new ArgumentNullException(nameof(owner));
        }

        public FieldsEditor Owner
        {
            get { return _owner; }
        }

        /// <summary>Whether the panel is in front of the editor's fields.</summary>
        public bool IsShow
        {
            get { return _isShow; }
        }

        /// <summary>Whether the panel shows one text (the alternate text) rather than its fields.</summary>
        public virtual bool IsSimpleMode
        {
            get { return IsShowAlternateText; }
        }

        /// <summary>Whether there is nothing for the panel to show.</summary>
        public virtual bool IsEmpty
        {
            get { return !IsShowAlternateText; }
        }

        /// <summary>The text the panel shows.</summary>
        public virtual string DisplayText
        {
            get { return IsShowAlternateText ? _alternateText.DisplayText : string.Empty; }
        }

        public override string Text
        {
            get { return DisplayText; }
            set { }
        }

        public void Show()
        {
            if (_isShow)
                return;
            _isShow = true;
            if (!_owner.Children.Contains(this))
                _owner.Children.Add(this);
            Bounds = _owner.InnerRectangle;
            Visible = true;
            PerformLayout();
            Invalidate();
        }

        public void Hide()
        {
            if (!_isShow)
                return;
            _isShow = false;
            Visible = false;
            _owner.Invalidate();
        }

        public void Refresh()
        {
            if (_isShow)
            {
                Bounds = _owner.InnerRectangle;
                PerformLayout();
                Invalidate();
            }
        }

        #region IAlternateTextHolder

        public AbstractAlternateText AlternateText
        {
            get { return _alternateText; }
        }

        public bool IsShowAlternateText
        {
            get { return _alternateText != null; }
        }

        public void ShowAlternateText(AbstractAlternateText alternateText)
        {
            _alternateText = alternateText;
            Refresh();
        }

        public void HideAlternateText()
        {
            _alternateText = null;
            Refresh();
        }

        #endregion

        public override Font Font
        {
            get { return base.Font ?? _owner.Font; }
            set { base.Font = value; }
        }

        /// <summary>The display fields paint with the colours and the read-only state of the editor they show.</summary>
        public Color DisabledForeColor
        {
            get { return _owner.DisabledForeColor; }
        }

        public Color ActiveForeColor
        {
            get { return _owner.ActiveForeColor; }
        }

        public Color ReadOnlyForeColor
        {
            get { return _owner.ReadOnlyForeColor; }
        }

        public bool ReadOnly
        {
            get { return _owner.ReadOnly; }
        }

        /// <summary>The editor's font changed: the panel, which shows the editor's font, lays out again.</summary>
        internal void OnParentFontChanged(EventArgs e)
        {
            OnFontChanged(e);
        }

        protected override Color GetRenderedForeColor()
        {
            if (IsShowAlternateText && !_alternateText.ForeColor.IsEmpty)
                return _alternateText.ForeColor;
            return _owner.Enabled ? _owner.ForeColor : _owner.DisabledForeColor;
        }

        /// <summary>In simple mode the panel draws its text aligned like the editor's content.</summary>
        protected override void OnPaintControl(PaintEventArgs e)
        {
            base.OnPaintControl(e);
            if (!IsSimpleMode)
                return;
            string text = DisplayText;
            if (string.IsNullOrEmpty(text))
                return;
            TextRenderer.DrawText(e.Context.GdiplusGraphics, text, Font, ClientRectangle, GetRenderedForeColor(),
                FieldsEditor.ToTextFormatFlags(_owner.ContentAlignment) | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine);
        }
    }
}
