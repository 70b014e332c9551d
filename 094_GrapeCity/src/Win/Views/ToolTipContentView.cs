/*
 * Draws one line of tooltip text with GDI and reports a preferred size from measuring that text.
 * Font starts as the system tooltip font, and the font builder is rebuilt lazily whenever Font
 * changes. Painting selects a temporary font handle, the text color and a transparent background
 * mode into the device context, draws, then restores each earlier value. The measured size is
 * cached in _preferredSizeCache, where a width of -1 means not yet computed. Text and font changes
 * clear that cache through OnPreferredSizeChanged.
 */
namespace GrapeCity.Win.Views
{
    using System;
    using System.Drawing;
    using FC = GrapeCity.Framework.Spread.InputMan.CellType;

    /// <summary>
    /// ツールチップ描画用のビュー。
    /// </summary>
    internal class ToolTipContentView : FC.Views.Controls.Control
    {
        private Font _font;
        private FC.Drawing.Gdi.FontBuilder _fontBuilder;
        private FC.Drawing.Renders.TextEffect _textEffect;
        /// <summary>
        /// A width of -1 marks the cache as stale; GetPreferredSize measures again only then.
        /// </summary>
        private Size _preferredSizeCache = new Size(-1, -1);

        /// <summary>
        /// <see cref="ToolTipContentView"/>クラスの新しいインスタンスを初期化します。
        /// </summary>
        public ToolTipContentView()
        {
            Font = FC.Drawing.ExtendedSystemInformation.SystemTipFont;
        }

        /// <summary>
        /// フォントビルダーを取得します。
        /// </summary>
        protected FC.Drawing.Gdi.FontBuilder FontBuilder
        {
            get
            {
                // The builder is rebuilt only when Font differs from the one it was made from, so
                // repeated reads reuse it.
                if (_font != Font)
                {
                    _font = Font;
                    _fontBuilder = new FC.Drawing.Gdi.FontBuilder(Font);
                }

                return _fontBuilder;
            }
        }

        /// <summary>
        /// 描画テキストエフェクトを取得または設定します。
        /// </summary>
        public FC.Drawing.Renders.TextEffect TextEffect
        {
            get { return _textEffect; }
            set
            {
                // Assigning the same effect again skips the repaint.
                if (_textEffect == value)
                    return;

                _textEffect = value;
                Refresh();
            }
        }

        #region OnPaint

        /// <inheritdoc/>
        protected override void OnPaintControl(FC.Drawing.PaintEventArgs e)
        {
            // The text area is the client rectangle minus Padding; painting stops if nothing is
            // left or there is no text.
            Rectangle prevRect = ClientRectangle;
            prevRect = FC.Drawing.Alignmentor.DeflateRectangle(prevRect, Padding);
            if (prevRect.Width <= 0 || prevRect.Height <= 0)
                return;

            string text = this.Text;
            if (string.IsNullOrEmpty(text))
                return;

            FC.Drawing.Gdi.DeviceContexts.DeviceContext context = e.Context.GdiGraphics.DeviceContext;
            Drawing.SafeFontHandle objFont = new Drawing.SafeFontHandle(Font);
            // The previous font, color and background mode are kept so the shared context can be
            // restored after drawing.
            IntPtr prevObj = context.SelectObject(objFont.Handle);
            Color prevColor = context.SetForegroundColor(GetRenderedForeColor());
            FC.Drawing.Gdi.DeviceContexts.BackgroundMode prevBackgroundMode = context.SetBackgroundMode(FC.Drawing.Gdi.DeviceContexts.BackgroundMode.Transparent);

            // Text is drawn from the top-left of the padded area, limited to its height, with the
            // tab width taken from the current font.
            Drawing.TextRenderHelper.DrawStringSingleLine(
                text,
                context,
                prevRect.Location,
                0,
                0,
                false,
                false,
                new Drawing.TabSizeInPixelCache(Font).TabSizeInPixel,
                prevRect.Height);

            context.SetBackgroundMode(prevBackgroundMode);
            context.SetForegroundColor(prevColor);

            // The temporary font is deselected before it is disposed, so the context never holds a
            // released handle.
            context.SelectObject(prevObj);
            objFont.Dispose();
        }

        #endregion

        #region PreferredSize

        /// <inheritdoc/>
        protected override Size GetPreferredSize(Size proposedSize)
        {
            if (_preferredSizeCache.Width == -1)
            {
                using (FC.Drawing.Gdi.Font font = FontBuilder.Create())
                {
                    // Empty text still reports one font line of height with zero width, so the
                    // tooltip keeps a visible row.
                    _preferredSizeCache = Text == string.Empty ? new Size(0, font.Metric.Height) : new Drawing.MeasuredTextSizeCache(Text, Font).Size;
                    // If measuring gives no height, the text is checked with tabs removed; text of
                    // only tabs, such as "\t\t", becomes empty and gets one line of height.
                    if (_preferredSizeCache.Height <= 0)
                    {
                        string textToProcess = Text == null ? string.Empty : Text.Replace("\t", string.Empty);
                        if (textToProcess == string.Empty)
                            _preferredSizeCache.Height = font.Metric.Height;
                    }
                }
            }

            // Padding is added back around the cached content size on each call, so padding
            // changes need no remeasuring.
            return FC.Drawing.Alignmentor.InflateRectangle(new Rectangle(Point.Empty, _preferredSizeCache), Padding).Size;
        }

        /// <inheritdoc/>
        protected override void OnPreferredSizeChanged(System.EventArgs e)
        {
            // The cache is cleared before the base raises the event, so handlers that query the
            // size get a new measurement.
            _preferredSizeCache = new Size(-1, -1);

            base.OnPreferredSizeChanged(e);
        }

        #endregion

        #region Property changed event

        /// <inheritdoc/>
        protected override void OnTextChanged(System.EventArgs e)
        {
            // Text determines the measured size, so a change must clear the cached size.
            OnPreferredSizeChanged(e);
            base.OnTextChanged(e);
        }

        /// <inheritdoc/>
        protected override void OnFontChanged(System.EventArgs e)
        {
            // Font determines both the measured size and the empty-text line height, so a change
            // clears the cache.
            OnPreferredSizeChanged(e);
            base.OnFontChanged(e);
        }

        #endregion
    }
}
