/*
 * Draws one string inside a region, sizing and placing it within the region's bounds.
 * calcInternalSize measures the text with the current Font, so the MinSize that Region.Prepare
 * builds is large enough to hold it. At draw time the base region's backdrop, children and border
 * are painted first. If the needed size exceeds the actual bounds, the text is drawn with a
 * scaled-down copy of the font, so the stored Font is left unchanged. The string is centered and
 * then pushed toward an edge according to Alignment. IsVertical makes the title stretch along one
 * axis only.
 */
using System;
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;

using System.Drawing.Imaging;

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
    internal class Title : Region
    {
        private Graphics.Shapes.Text text;

        public Title() 
        {
            // The Text shape is created once and reused; its Style and AnchorPoint are reassigned
            // each time the title is measured or drawn.
            text = new Graphics.Shapes.Text(new TextStyle(), boundRect.Location, string.Empty);
        }

        private bool isVertical = false;
        public bool IsVertical
        {
            get { return isVertical; }
            set { isVertical = value; }
        }

        public string Text
        {
            get { return text.TextValue; }
            set { text.TextValue = value; }
        }

        private Alignment textAlignment;
        public Alignment Alignment
        {
            get { return textAlignment; }
            set { textAlignment = value; }
        }

        private static bool isOneOf(Alignment align, Alignment value1, Alignment value2, Alignment value3)
        {
            return align == value1 || align == value2 || align == value3;
        }

        protected override void draw(Device device)
        {
            // With a mouse handler set, everything drawn below, including the base region, is
            // bracketed by RegisteredDrawStart and RegisteredDrawEnd.
            if(ControlMouseHandler != null)
                device.RegisteredDrawStart();

            base.draw(device);

            if (Text != null && Text.Length > 0)
            {
                ChartFont fontToUse = this.Font;

                bool fontInvalid = false;
                // check if it's fit internal bounds
                RectangleF rcBound = new RectangleF(PointF.Empty, this.MinSize);
                // Border, not CompositeBorder, is stripped from MinSize here to recover the space
                // the text needed.
                if (this.Border != null)
                    this.Border.RecalcBoundRect(ref rcBound, true);

                // A 3-unit tolerance avoids rescaling for small overruns, e.g. a needed width of
                // 103 in bounds 100 wide is drawn as is, while 104 triggers scaling.
                if (rcBound.Width > boundRect.Width + 3 || rcBound.Height > boundRect.Height + 3)
                {
                    // scale font to fit internal bounds
                    fontToUse = new GrapeCity.QuaveRen.Chart.Core.Objects.ChartFont();

                    fontToUse.Angle = this.Font.Angle;
                    fontToUse.Color = this.Font.Color;
                    fontToUse.SysFont = this.Font.SysFont;

                    // The smaller of the two ratios is used, so the text fits both ways; e.g.
                    // bounds 100 x 20 with a needed 149 x 20 give min(100/150, 20/21) ≈ 0.667,
                    // turning a 12-unit font into about 8, and never below size 1.
                    float fitCoeff = Math.Min(boundRect.Width / (rcBound.Width + 1), boundRect.Height / (rcBound.Height + 1));
                    System.Drawing.Font sysFont = fontToUse.SysFont;
                    try
                    {
                        fontToUse.SysFont = new Font(sysFont.FontFamily, Math.Max(sysFont.Size * fitCoeff, 1), sysFont.Style, sysFont.Unit, sysFont.GdiCharSet, sysFont.GdiVerticalFont);
                    }
                    catch
                    {
                        // If building the smaller font throws, the original font is put back and
                        // the text is not drawn in this pass.
                        fontToUse.SysFont = sysFont;
                        fontInvalid = true;
                    }
                }

                text.Style = fontToUse.ToGraphicsTextStyle();
                text.Style.Anchor = TextAnchor.Center;

                RectangleF rcString = device.MeasureText(text).Bounds;

                RectangleF rcBounds = BoundRect;

                // The anchor starts at the floored center of the bounds, matching
                // TextAnchor.Center.
                PointF ptString = new PointF((float)Math.Floor(rcBounds.Left + rcBounds.Width / 2),
                    (float)Math.Floor(rcBounds.Top + rcBounds.Height / 2));

                // The shift moves the centered text flush to an edge; e.g. bounds 100 wide and
                // text 40 wide give a shift of 30, so Left alignment puts the text's left edge at
                // the bounds' left.
                float shiftX = (float)Math.Ceiling(rcBounds.Width / 2 - rcString.Width / 2); // Rounding is done in order to fit into allocated rectangle
                float shiftY = (float)Math.Ceiling(rcBounds.Height / 2 - rcString.Height / 2);

                // Any alignment not named in either check leaves that axis centered.
                if (isOneOf(this.Alignment, Alignment.Left, Alignment.BottomLeft, Alignment.TopLeft))
                {
                    ptString.X -= shiftX;
                }
                else if (isOneOf(this.Alignment, Alignment.Right, Alignment.TopRight, Alignment.BottomRight))
                {
                    ptString.X += shiftX;
                }
                if (isOneOf(this.Alignment, Alignment.Top, Alignment.TopLeft, Alignment.TopRight))
                {
                    ptString.Y -= shiftY;
                }
                else if (isOneOf(this.Alignment, Alignment.Bottom, Alignment.BottomLeft, Alignment.BottomRight))
                {
                    ptString.Y += shiftY;
                }

                text.AnchorPoint = ptString;
                if (!fontInvalid)
                {
                    device.Draw(text);
                }
            }

            if(ControlMouseHandler!=null)
                device.RegisteredDrawEnd(ControlMouseHandler);
        }

        protected override SizeF calcInternalSize(Device device)
        {
            RectangleF sizeF = RectangleF.Empty;

            if (Text != null && Text.Length > 0)
            {
                text.Style = Font.ToGraphicsTextStyle();
                sizeF = device.MeasureText(text).Bounds;
            }

            // Sizes are rounded up so the measured text is not clipped; empty text yields 0 x 0,
            // which Prepare then widens to the layout minimum and the border.
            return new SizeF((float)Math.Ceiling(sizeF.Size.Width), (float)Math.Ceiling(sizeF.Size.Height));
        }

        public override float VerticalElasticity
        {
            get 
            {
                // A horizontal title stretches only horizontally and a vertical one only
                // vertically, whatever the layout says.
                if (IsVertical == false)
                    return 0;
                return 1;
            }
        }
        public override float HorizontalElasticity
        {
            get
            {
                if (IsVertical == false)
                    return 1;
                return 0;
            }
        }
        

    }


}
