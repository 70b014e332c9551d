/*
 * A Caption preset for tooltip text: it sizes itself, has a transparent background, uses the
 * system tip font, aligns left-middle, and shows no mnemonics. On Windows with major version 6 or
 * higher and visual styles on, it paints with ClearType grid fitting and takes its text colour
 * from the visual-style tooltip element. Otherwise it uses the default hint and InfoText. Its
 * format also turns on text padding, which affects both drawing and the measured preferred size.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal class ToolTipCaption : Caption
    {
        #region 생성자/소멸자

        public ToolTipCaption()
        {
            this.AutoSize = true;
            this.BackColor = Color.Transparent;
            this.Font = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.ExtendedSystemInformation.SystemTipFont;
            this.TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.UseMnemonic = false;
            this.UseCompatibleTextRendering = false;
            // A one-pixel bottom padding is added to the preferred height through
            // Caption.GetPreferredSize.
            this.Padding = new Padding(0, 0, 0, 1);
        }

        #endregion

        #region 그리기

        protected override void OnPaintControl(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs e)
        {
            // Win Vista OS 이상이고, 비주얼 스타일이 적용된 애플리케이션
            if (Environment.OSVersion.Version.Major >= 6 && Application.RenderWithVisualStyles)
            {
                e.Context.GdiplusGraphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                base.OnPaintControl(e);
                // The hint is reset after drawing because the Graphics belongs to the shared paint
                // context. It is reset to SystemDefault, not to whatever value it held before.
                e.Context.GdiplusGraphics.TextRenderingHint = TextRenderingHint.SystemDefault;
            }
            else
            {
                base.OnPaintControl(e);
            }
        }

        #region 색상

        /// <summary>
        /// Color.Empty marks the colour as not yet resolved. The cache is static, so every instance
        /// shares it, and it is worked out once on first access and never recomputed.
        /// </summary>
        private static Color _tipForeColor = Color.Empty;

        public static Color TipForeColor
        {
            get
            {
                if (_tipForeColor.IsEmpty)
                {
                    // Win Vista OS 이상이고, 비주얼 스타일이 적용된 애플리케이션
                    if (Environment.OSVersion.Version.Major >= 6 && Application.RenderWithVisualStyles)
                    {
                        VisualStyleRenderer render = new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal);
                        _tipForeColor = render.GetColor(ColorProperty.TextColor);
                    }
                    else
                    {
                        _tipForeColor = SystemColors.InfoText;
                    }
                }

                return _tipForeColor;
            }
        }

        #endregion

        protected override GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat CreateTextFormat()
        {
            TextFormat format = base.CreateTextFormat();

            // The padding also applies in GetPreferredSize, because measurement calls this same
            // method.
            format.TextPadding = true;

            return format;
        }

        protected override Color GetRenderedForeColor()
        {
            // This replaces Caption's choice of colour, so ForeColor and the disabled gray are
            // both ignored.
            return TipForeColor;
        }

        #endregion
    }
}
