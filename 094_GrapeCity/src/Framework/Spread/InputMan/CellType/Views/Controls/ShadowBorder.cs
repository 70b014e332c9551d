/*
 * Draws a drop shadow next to its children, offset by ShadowWidth. Positive widths put the shadow
 * to the right and bottom, negative ones to the left and top, and BorderSize reserves that strip
 * so the Border base keeps children out of it. Classic mode fills the shifted rectangle with a
 * hatch pattern picked from ShadowDarkness. The other mode uses a translucent solid color laid
 * down in overlapping passes. Both modes clip out ClientRectangle so only the part beyond the
 * children's area is painted, then put the earlier clip back.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using PaintEventArgs = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventArgs;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    internal class ShadowBorder : Border
    {
        #region Fields

        /// <summary>
        /// Hatch density for each step of 5 in ShadowDarkness. The 21 entries cover 0 to 100:
        /// darkness 50 gives index 10, which is Percent50, and 100 gives index 20.
        /// </summary>
        static private HatchStyle[] Percents = new HatchStyle[]
        {
            HatchStyle.Percent05,
            HatchStyle.Percent05,
            HatchStyle.Percent10,
            HatchStyle.Percent10,
            HatchStyle.Percent20,
            HatchStyle.Percent25,
            HatchStyle.Percent30,
            HatchStyle.Percent30,
            HatchStyle.Percent40,
            HatchStyle.Percent40,
            HatchStyle.Percent50,
            HatchStyle.Percent50,
            HatchStyle.Percent60,
            HatchStyle.Percent60,
            HatchStyle.Percent70,
            HatchStyle.Percent75,
            HatchStyle.Percent80,
            HatchStyle.Percent80,
            HatchStyle.Percent90,
            HatchStyle.Percent90,
            HatchStyle.Percent90
        };

        private Color _shadowColor = SystemColors.ControlDark;
        /// <summary>
        /// Defaults are a 5-pixel shadow at darkness 50, drawn with classic hatching.
        /// </summary>
        private int _shadowWidth = 5;
        private int _shadowDarkness = 50;
        private bool _classic = true;

        #endregion

        #region Properties

        public Color ShadowColor
        {
            get
            {
                return _shadowColor;
            }
            set
            {
                if (value != _shadowColor)
                {
                    _shadowColor = value;
                    Refresh();
                }
            }
        }

        public int ShadowWidth
        {
            get
            {
                return _shadowWidth;
            }
            set
            {
                if (value != _shadowWidth)
                {
                    _shadowWidth = value;
                    // ShadowWidth feeds BorderSize, so layout runs before the repaint.
                    PerformLayout();
                    Refresh();
                }
            }
        }

        public int ShadowDarkness
        {
            get
            {
                return _shadowDarkness;
            }
            set
            {
                if (value != _shadowDarkness)
                {
                    // The 0 to 100 range is checked only when the value differs from the current
                    // one; that range also keeps the hatch index within Percents.
                    if (value < 0 || value > 100)
                    {
                        throw new ArgumentException();
                    }

                    _shadowDarkness = value;
                    Refresh();
                }
            }
        }

        public bool Classic
        {
            get
            {
                return _classic;
            }
            set
            {
                if (_classic != value)
                {
                    _classic = value;
                    Refresh();
                }
            }
        }

        public override Padding BorderSize
        {
            get
            {
                // A width of -5 gives Padding(5, 5, 0, 0), and a width of 5 gives Padding(0, 0, 5,
                // 5).
                if (ShadowWidth < 0)
                {
                    return new Padding(-ShadowWidth, -ShadowWidth, 0, 0);
                }

                return new Padding(0, 0, ShadowWidth, ShadowWidth);
            }
        }

        #endregion

        #region Event Handlers

        protected override void OnPaintControl(PaintEventArgs e)
        {
            base.OnPaintControl(e);

            Rectangle rect;
            Region clip;
            HatchStyle hatchStyle;
            Brush brush;

            if (Classic)
            {
                rect = ClientRectangle;
                // With width 5, ClientRectangle leaves out a 5-pixel strip at the right and
                // bottom. Shifting it by 5 moves its uncovered part into that L-shaped strip.
                rect.Offset(ShadowWidth, ShadowWidth);

            // The current clip is saved so the exclusion below can be undone after filling.
            clip = e.Context.GdiplusGraphics.Clip;
            e.Context.GdiplusGraphics.ExcludeClip(ClientRectangle);
            // Resetting RenderingOrigin anchors the hatch pattern at the graphics origin.
            e.Context.GdiplusGraphics.RenderingOrigin = Point.Empty;

            hatchStyle = Percents[ShadowDarkness / 5];
            // An empty ShadowColor falls back to ControlDark. The hatch background is transparent,
            // so whatever lies under the gaps shows through.
            brush = new HatchBrush(hatchStyle, ShadowColor.IsEmpty ? SystemColors.ControlDark : ShadowColor, Color.Transparent);

            try
            {
                e.Context.GdiplusGraphics.FillRectangle(brush, rect);
            }
            finally
            {
                if (brush != null)
                {
                    brush.Dispose();
                }
            }

            e.Context.GdiplusGraphics.Clip = clip;

            }
            else
            {
                rect = ClientRectangle;
                rect.Offset(ShadowWidth, ShadowWidth);

                clip = e.Context.GdiplusGraphics.Clip;
                e.Context.GdiplusGraphics.ExcludeClip(ClientRectangle);
                // Antialiasing is switched off so the overlapping fills stay on whole pixels.
                e.Context.GdiplusGraphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

                // Alpha is ShadowDarkness scaled to 0-255: 50 gives 50*255/100 = 127 by integer
                // division, and GetNearestColor maps the result to a color the device can show.
                // The shifted rectangle is filled once. Then, for each i up to |ShadowWidth|,
                // copies narrowed by i horizontally and vertically are added. Pixels nearer the
                // middle collect more translucent layers, so the shadow darkens inward from its
                // edges.
                using (Brush solidBrush = new SolidBrush(e.Context.GdiplusGraphics.GetNearestColor(Color.FromArgb(ShadowDarkness * 255 / 100, ShadowColor))))
                {
                    // draw buttom-right corner
                    e.Context.GdiplusGraphics.FillRectangle(solidBrush, rect);

                    // draw around background
                    for (int i = 1; i <= Math.Abs(ShadowWidth); i++)
                    {
                        // draw top and bottom
                        e.Context.GdiplusGraphics.FillRectangle(solidBrush, Rectangle.Inflate(rect, -i, 0));

                        // draw left and right
                        e.Context.GdiplusGraphics.FillRectangle(solidBrush, Rectangle.Inflate(rect, 0, -i));
                    }
                }

                // Restores the clip saved before ExcludeClip.
                e.Context.GdiplusGraphics.Clip = clip;
            }
        }

        #endregion
    }
}
