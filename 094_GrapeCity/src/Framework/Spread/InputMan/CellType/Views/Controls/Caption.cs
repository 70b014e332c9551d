/*
 * A non-selectable control that draws its Text inside the client area minus Padding. Each display
 * option is kept in a field, and its setter repaints only when the value really changes.
 * CreateTextFormat gathers all the options into one TextFormat, and both painting and
 * GetPreferredSize use it, so the drawn text and the measured size agree. Font and text changes
 * announce that the preferred size may have changed. A disabled control draws its text in the
 * system gray.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Art;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal class Caption : Control
    {
        #region 텍스트 배치

        /// <summary>
        /// The default centres the text both ways. The setter below skips the repaint when the same
        /// value is assigned again.
        /// </summary>
        private ContentAlignment _textAlignment = ContentAlignment.MiddleCenter;

        /// <summary>
        /// 컨트롤 텍스트의 배치를 표현합니다.
        /// </summary>
        public virtual ContentAlignment TextAlignment
        {
            get { return _textAlignment; }
            set
            {
                if (_textAlignment != value)
                {
                    _textAlignment = value;
                    Refresh();
                }
            }
        }

        #endregion

        #region 설정 옵션

        #region AutoEllipsis

        private bool _autoEllipsis = false;

        /// <summary>
        /// 컨트롤 텍스트가 표시하기에 너무 길 때, 말줄임표(...)로 표시할 단어를 결정합니다.
        /// </summary>
        public bool AutoEllipsis
        {
            get { return _autoEllipsis; }
            set
            {
                if (_autoEllipsis != value)
                {
                    _autoEllipsis = value;
                    Refresh();
                }
            }
        }

        #endregion

        #region UseMnemonic

        private bool _useMnemonic = true;

        /// <summary>
        /// 컨트롤 텍스트의 단축키 여부 결정합니다. (&문자 이스케이프 값으로서 처리)
        /// </summary>
        public bool UseMnemonic
        {
            get { return _useMnemonic; }
            set
            {
                if (_useMnemonic != value)
                {
                    _useMnemonic = value;
                    // Layout runs before the repaint because mnemonic handling feeds
                    // CreateTextFormat, which GetPreferredSize also measures with, so the size can
                    // change.
                    PerformLayout();
                    Refresh();
                }
            }
        }

        #endregion

        #region TextEffect

        private TextEffect _textEffect;

        /// <summary>
        /// 텍스트에 적용하는 효과를 제공합니다
        /// </summary>
        public TextEffect TextEffect
        {
            get { return _textEffect; }
            set
            {
                if (_textEffect != value)
                {
                    _textEffect = value;
                    Refresh();
                }
            }
        }

        #endregion

        #region TextArt

        private TextArt _textArt = null;

        /// <summary>
        /// 텍스트에 적용하는 아트 효과를 제공합니다
        /// </summary>
        public TextArt TextArt
        {
            get { return _textArt; }
            set
            {
                if (_textArt != value)
                {
                    // Unhooks the old TextArt so its changes no longer repaint this control, and
                    // so its event list stops holding a reference to the control.
                    if (_textArt != null)
                    {
                        _textArt.PropertyChanged -= OnTextArtPropertyChanged;
                    }

                    _textArt = value;

                    if (_textArt != null)
                    {
                        _textArt.PropertyChanged += OnTextArtPropertyChanged;
                    }

                    Refresh();
                }
            }
        }

        /// <summary>
        /// A change to any property of the attached TextArt triggers a full repaint, whichever
        /// property it was.
        /// </summary>
        private void OnTextArtPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Refresh();
        }

        #endregion

        #region UseCompatibleTextRendering

        private bool _useCompatibleTextRendering = true;

        /// <summary>
        /// 컨트롤 텍스트의 그래픽 컨텍스트를 이용하여 화면에 표시할 지 결정합니다.
        /// </summary>
        public bool UseCompatibleTextRendering
        {
            get { return _useCompatibleTextRendering; }
            set
            {
                if (_useCompatibleTextRendering != value)
                {
                    _useCompatibleTextRendering = value;

                    // Layout is redone for the same reason as in UseMnemonic: the rendering mode
                    // is copied into the format that measurement uses.
                    PerformLayout();
                    Refresh();
                }
            }
        }

        #endregion

        #endregion

        #region 그리기


        /// <summary>
        /// OnPaint 이벤트가 발생할 때 호출됩니다. 컨트롤을 그립니다.
        /// </summary>
        /// <param name="e">그림 이벤트 매개 변수</param>
        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            base.OnPaintControl(e);

            // 텍스트를 표시할 클라이언트 영역의 크기를 구합니다.
            Rectangle bounds = Alignmentor.DeflateRectangle(ClientRectangle, Padding);

            // Nothing is drawn when ComponentRender.IsValidBounds rejects the deflated area, for
            // example when Padding leaves no room.
            if (ComponentRender.IsValidBounds(bounds))
            {
                // TextFormat 포맷 객체를 만듭니다. 
                TextFormat format = CreateTextFormat();

                // 컨트롤 텍스트를 화면에 표시합니다.
                TextRender.Draw(e.Context.GdiplusGraphics, this.Text,
                    this.Font, bounds, this.TextAlignment,
                    format, GetRenderedForeColor());
            }
        }

        /// <summary>
        /// Subclasses override this to change options, and painting and measuring both pick up the
        /// change. Multiline and WordWrap are always switched on.
        /// </summary>
        protected virtual TextFormat CreateTextFormat()
        {
            // 텍스트를 화면에 표시합니다.
            TextFormat format = TextFormat.Default;

            format.AutoEllipsis = this.AutoEllipsis;
            format.HotkeyPrefix = this.UseMnemonic ? HotkeyPrefix.Show : HotkeyPrefix.None;

            format.Multiline = true;
            format.WordWrap = true;

            format.Effect = this.TextEffect;
            format.TextArt = this.TextArt;

            format.CompatibleRendering = this.UseCompatibleTextRendering;

            return format;
        }




        #endregion

        #region 이벤트 처리

        protected override void OnFontChanged(System.EventArgs e)
        {
            // Font feeds the measurement in GetPreferredSize, so listeners are told the preferred
            // size may differ before the base handler runs.
            OnPreferredSizeChanged(EventArgs.Empty);
            base.OnFontChanged(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            OnPreferredSizeChanged(EventArgs.Empty);
            base.OnTextChanged(e);
        }

        protected override Size GetPreferredSize(Size proposedSize)
        {
            // proposedSize is not passed on, so the text is measured with the same format used for
            // painting and no outside width limit.
            Size size = TextRender.Measure(this.Text, this.Font, CreateTextFormat());

            // Padding is added back around the measured text; for example, a 50x14 text with
            // Padding(0,0,0,1) gives 50x15.
            return new Size(size.Width + Padding.Horizontal,
                size.Height + Padding.Vertical);
        }

        #region 색상

        /// <summary>
        /// A disabled control always uses GrayText, whatever its ForeColor is.
        /// </summary>
        protected override Color GetRenderedForeColor()
        {
            // 컨트롤이 사용 불가능한 상태라면 회색 문자열로 표시합니다.
            if (!this.Enabled)
            {
                return SystemColors.GrayText;
            }

            return base.GetRenderedForeColor();
        }

        #endregion

        #endregion

        #region 생성자/소멸자

        public Caption()
        {
            // The control is marked as not selectable.
            SetStyle(ControlStyles.Selectable, false);
        }

        #endregion
    }
}
