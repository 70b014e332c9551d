using System.Linq;

using GrapeCity.Win.Common;
using GrapeCity.Win.Common.Drawing;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GrapeCity.Win.Containers.Drawing
{
    /// <summary>
    ///  This class provides methods needed for drawing the display element when control is in a desktop MDI application.  
    /// </summary>
    public class FlatMdiChildTabRenderer : TabRenderer
    {
        /// <summary>
        ///     Initializes a new instance of the 'FlatMdiChildTabRenderer' class.
        /// </summary>
        /// <param name="element">'TabElement' object</param>
        /// <param name="gradientElement">'GradientElement' object.</param>
        /// <param name="patternElement">'PatternElement' object.</param>
        public FlatMdiChildTabRenderer(TabElement element, GradientElement gradientElement, PatternElement patternElement)
            : base(element, gradientElement, patternElement)
        {
        }

        /// <summary>
        /// Draws the border around the tab.
        /// </summary>
        /// <param name="graphics"><c>Graphics</c> object</param>
        /// <param name="rectangle">Tab bounding rectangle.</param>
        /// <param name="alignment">Tab alignment.</param>
        /// <param name="backColor">Background <c>Color</c> of the border.</param>
        /// <param name="foreColor">Forecolor of the border.</param>
        /// <param name="isRightToLeft">If true, the tab is laid out from right to left.</param>
        public override void DrawBorder(Graphics graphics, Rectangle rectangle, TabAlignment alignment, Color backColor, Color foreColor, bool isRightToLeft)
        {
            bool isSelected = false;
            if (Element.State == PageElementState.Active || Element.State == PageElementState.Hot)
            {
                isSelected = true;
            }

            int rotatedWidth; int rotatedHeight;
            if ((alignment == TabAlignment.Top) || (alignment == TabAlignment.Bottom))
            {
                rotatedWidth = rectangle.Width;
                rotatedHeight = rectangle.Height;
            }
            else
            {
                rotatedHeight = rectangle.Width;
                rotatedWidth = rectangle.Height;
            }

            if (isSelected)
            {
                Pen border = System.Drawing.SystemPens.WindowFrame;
                if (foreColor != System.Drawing.Color.Empty && foreColor != System.Drawing.Color.Transparent)
                {
                    border = new Pen(foreColor);
                }

                Point[] points = new Point[4];
                points[0] = new Point(0, rotatedHeight - 1);
                points[1] = new Point(0, 1);
                points[2] = new Point(rotatedWidth - 1, 1);
                points[3] = new Point(rotatedWidth - 1, rotatedHeight - 1);
                RotatePoints(ref points, rectangle, alignment);

                DrawLine(graphics, border, points[0], points[1]);
                DrawLine(graphics, border, points[1], points[2]);
                DrawLine(graphics, border, points[2], points[3]);

                if (foreColor != System.Drawing.Color.Empty && foreColor != System.Drawing.Color.Transparent)
                {
                    border.Dispose();
                }                
            }
        }

        /// <summary>
        /// Draws the tab panel border around the tab panel.
        /// </summary>
        /// <param name="graphics"><c>Graphics</c> object</param>
        /// <param name="panelBorder">Tab panel bounding rectangle.</param>
        /// <param name="backColor">Background <c>Color</c> of the panel border.</param>
        /// <param name="borderColor">Border <c>Color</c> of the panel border.</param>
        /// <param name="alignment">Tab alignment.</param>
        public override void DrawPanelBorder(System.Drawing.Graphics graphics, Rectangle panelBorder, System.Drawing.Color backColor, System.Drawing.Color borderColor, TabAlignment alignment)
        {
            if ((panelBorder.Height > 0 && panelBorder.Width > 0))
            {
                SolidBrush brush = new SolidBrush(graphics.GetNearestColor(backColor));
                Pen border = System.Drawing.SystemPens.WindowFrame;
                if (borderColor != System.Drawing.Color.Empty && borderColor != System.Drawing.Color.Transparent)
                {
                    border = new Pen(borderColor);
                }
                FillRectangle(graphics, brush, panelBorder.Left, panelBorder.Top, panelBorder.Width - 1, panelBorder.Height - 1);
                DrawLine(graphics, border, panelBorder.Right - 1, panelBorder.Bottom - 1, panelBorder.Right - 1, panelBorder.Top);
                DrawLine(graphics, border, panelBorder.Right - 1, panelBorder.Bottom - 1, panelBorder.Left, panelBorder.Bottom - 1);
                DrawLine(graphics, border, panelBorder.Left, panelBorder.Top, panelBorder.Right - 1, panelBorder.Top);
                DrawLine(graphics, border, panelBorder.Left, panelBorder.Top, panelBorder.Left, panelBorder.Bottom - 1);

                brush.Dispose();
                if (borderColor != System.Drawing.Color.Empty && borderColor != System.Drawing.Color.Transparent)
                {
                    border.Dispose();
                }
            }
        }

        /// <summary>
        /// Creates the tab background region to apply to the tab.
        /// </summary>
        /// <param name="displayRectangle">Tab bounding rectangle.</param>
        /// <param name="alignment">Tab alignment.</param>
        /// <returns><c>Region</c> to apply to the tab background.</returns>
        public override Region CreateTabRegion(Rectangle displayRectangle, TabAlignment alignment)
        {
            if (displayRectangle == Rectangle.Empty || displayRectangle.Width <= 0 || displayRectangle.Height <= 0)
            {
                return null;
            }

            bool isSelected = false;
            if (Element.State == PageElementState.Active || Element.State == PageElementState.Hot)
            {
                isSelected = true;
            }

            if (!isSelected)
            {
                switch (alignment)
                {
                    case TabAlignment.Top:
                        displayRectangle = new Rectangle(displayRectangle.Left, displayRectangle.Top + 1, displayRectangle.Width, displayRectangle.Height - 1);
                        break;
                    case TabAlignment.Bottom:
                        displayRectangle = new Rectangle(displayRectangle.Left, displayRectangle.Top, displayRectangle.Width, displayRectangle.Height - 1);
                        break;
                    case TabAlignment.Left:
                        displayRectangle = new Rectangle(displayRectangle.Left + 1, displayRectangle.Top, displayRectangle.Width - 1, displayRectangle.Height);
                        break;
                    case TabAlignment.Right:
                        displayRectangle = new Rectangle(displayRectangle.Left, displayRectangle.Top, displayRectangle.Width - 1, displayRectangle.Height);
                        break;
                }
            }

            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            int rotatedWidth; int rotatedHeight;
            if ((alignment == TabAlignment.Top) || (alignment == TabAlignment.Bottom))
            {
                rotatedWidth = displayRectangle.Width;
                rotatedHeight = displayRectangle.Height;
            }
            else
            {
                rotatedHeight = displayRectangle.Width;
                rotatedWidth = displayRectangle.Height;
            }

            Point[] points = new Point[4];
            if (isSelected)
            {
                points[0] = new Point(0, rotatedHeight - 1);
                points[1] = new Point(0, 1);
                points[2] = new Point(rotatedWidth - 1, 1);
                points[3] = new Point(rotatedWidth - 1, rotatedHeight - 1);
            }
            else
            {
                points[0] = new Point(0, rotatedHeight - 1);
                points[1] = new Point(0, 0);
                points[2] = new Point(rotatedWidth - 1, 0);
                points[3] = new Point(rotatedWidth - 1, rotatedHeight - 1);
            }
            RotatePoints(ref points, displayRectangle, alignment);

            path.AddPolygon(points);
            Region region = CreateRegion(path);
            path.Dispose();

            return region;
        }

        /// <summary>
        /// Defines the margins around the tab that is drawn on the tab border.
        /// </summary>
        public static Margins TabBorderMargins = new Margins(5, 4, 5, 1);


        /// <summary>
        /// Defines the selected tab inrease 
        /// </summary>
        public static Margins SelectedTabIncreaseMargins = new Margins(1, 1, 1, 1);

        /// <summary>
        /// Defines the original tab space
        /// </summary>
        public static int OriginalTabSpace = 1;
    }
}
