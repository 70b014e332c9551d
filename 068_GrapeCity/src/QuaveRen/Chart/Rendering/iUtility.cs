/*
 * Works out where a text string lands when drawn and supplies localized designer attributes.
 * LayoutText calls MeasureTextBounds, which builds a StringFormat from the style with
 * CreateStringFormat, measures the text, and shifts the box so the chosen anchor point sits on the
 * given location. LayoutText then turns that box into four corners, rotated about the same
 * location when the style asks for it. The two attribute classes look up category and description
 * text in the chart's string resources.
 */
using System;
using System.Text;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    #region OpenChartRenderer
    /// <summary>
    /// Pairs the possibly rotated corner points with the unrotated axis-aligned rectangle they came
    /// from, so callers can hit-test the exact outline or use the simpler box.
    /// </summary>
    internal struct TextBounds
	{
		private System.Drawing.PointF[]								corners;
        private System.Drawing.RectangleF							bounds;

        public PointF[] Corners
		{
			get
			{
				return this.corners;
			}
		}

        public RectangleF Bounds
		{
			get
			{
				return this.bounds;
			}
		}

        /// <summary>
        /// The array is stored by reference, so later changes to it by the caller show through
        /// Corners.
        /// </summary>
        public TextBounds(PointF[] points, RectangleF rectangle)
		{
			this.corners = points;
			this.bounds = rectangle;
		}
	}

    internal sealed class TextLayoutHelper
    {
        /// <summary>
        /// Private so the class, which has only static members, is never instantiated.
        /// </summary>
        private TextLayoutHelper()
        {
        }

        /// <summary>
        /// Values of azeu other than the three listed keep the StringFormat default, Near. The
        /// caller receives a new StringFormat and owns it.
        /// </summary>
        public static StringFormat CreateStringFormat(Shape2 style)
        {
            StringFormat string_format = new StringFormat();
            switch (style.azeu)
            {
                case TextAlign.Center:
                    string_format.Alignment = StringAlignment.Center;
                    break;

                case TextAlign.Left:
                    string_format.Alignment = StringAlignment.Near;
                    break;

                case TextAlign.Right:
                    string_format.Alignment = StringAlignment.Far;
                    break;
            }
            // FormatFlags is assigned outright below, so only the flags set here apply.
            StringFormatFlags str_format_flags = 0;
            if (style.azes)
            {
                str_format_flags |= StringFormatFlags.DirectionVertical;
            }
            // NoClip is added only when both azep and azeq are zero, which MeasureTextBounds
            // treats as no width limit and no height cap.
            if ((style.azep == 0) && (style.azeq == 0))
            {
                str_format_flags |= StringFormatFlags.NoClip;
            }
            string_format.FormatFlags = str_format_flags;
            return string_format;
        }


        public static TextBounds LayoutText(string text, PointF location, Shape2 style, System.Drawing.Graphics graphics)
        {
            RectangleF bounds = MeasureTextBounds(text, location, style, graphics);
            // Corners go clockwise on screen (y grows downward): top-left, top-right,
            // bottom-right, bottom-left.
            PointF[] corners = new PointF[4];
            corners[0].X = bounds.Left;
            corners[0].Y = bounds.Top;
            corners[1].X = bounds.Right;
            corners[1].Y = bounds.Top;
            corners[2].X = bounds.Right;
            corners[2].Y = bounds.Bottom;
            corners[3].X = bounds.Left;
            corners[3].Y = bounds.Bottom;
            if (style.azew != 0f)
            {
                using (Matrix matrix = new Matrix())
                {
                    // RotateAt takes degrees and turns about the anchor location, so the anchored
                    // point stays fixed. Bounds is returned unrotated.
                    matrix.RotateAt(style.azew, location);
                    matrix.TransformPoints(corners);
                }
            }
            return new TextBounds(corners, bounds);
        }


        public static RectangleF MeasureTextBounds(string text, PointF location, Shape2 style, System.Drawing.Graphics graphics)
        {
            StringFormat string_format = CreateStringFormat(style);
            // azer is passed as the font and azep as the layout width.
            SizeF sizeF = graphics.MeasureString(text, style.azer, style.azep, string_format);
            int max_line_count = style.azeq;
            // A positive azeq caps the measured height; zero or a negative value leaves it
            // uncapped.
            if (max_line_count > 0)
            {
                sizeF.Height = Math.Min(sizeF.Height, (float)style.azeq);
            }
            float offsetX = 0f;
            float offsetY = 0f;
            // The offset is how far the anchor lies from the box's top-left corner. For example,
            // Center with a 100x20 size at location (50,50) gives offsets (50,10) and a box at
            // (0,40). Anchors not listed keep zero offsets, the same as TopLeft.
            switch (style.azet)
            {
                case TextAnchor.TopLeft:
                    offsetX = 0f;
                    offsetY = 0f;
                    break;

                case TextAnchor.TopMiddle:
                    offsetX = sizeF.Width / 2f;
                    offsetY = 0f;
                    break;

                case TextAnchor.TopRight:
                    offsetX = sizeF.Width;
                    offsetY = 0f;
                    break;

                case TextAnchor.MiddleLeft:
                    offsetX = 0f;
                    offsetY = sizeF.Height / 2f;
                    break;

                case TextAnchor.Center:
                    offsetX = sizeF.Width / 2f;
                    offsetY = sizeF.Height / 2f;
                    break;

                case TextAnchor.MiddleRight:
                    offsetX = sizeF.Width;
                    offsetY = sizeF.Height / 2f;
                    break;

                case TextAnchor.BottomLeft:
                    offsetX = 0f;
                    offsetY = sizeF.Height;
                    break;

                case TextAnchor.BottomMiddle:
                    offsetX = sizeF.Width / 2f;
                    offsetY = sizeF.Height;
                    break;

                case TextAnchor.BottomRight:
                    offsetX = sizeF.Width;
                    offsetY = sizeF.Height;
                    break;
            }
            return new RectangleF(new PointF(location.X - offsetX, location.Y - offsetY), sizeF);
        }
    }
    #endregion

    #region CategoryAttribute
    internal sealed class LocalizedCategoryAttribute : CategoryAttribute
    {
        public LocalizedCategoryAttribute(string name) : base(name) { }

        protected override string GetLocalizedString(string value)
        {
            // The base returns null for names that are not standard categories, and only then is
            // the chart's resource table searched, with the category name as the key.
            return base.GetLocalizedString(value) ?? GrapeCity.QuaveRen.Chart.Globalization.strings.ResourceManager.GetString(value);
        }
    }
    #endregion

    #region DescriptionAttribute
    [AttributeUsage(AttributeTargets.All)]
    internal class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        private bool _replaced;

        static LocalizedDescriptionAttribute()
        {
            // Runs once, before the first instance, so the resource manager is set up before any
            // Description lookup.
            LocalizedResourceManager.InitializeResourceManager(typeof(GrapeCity.QuaveRen.Chart.Globalization.strings));
        }

        public LocalizedDescriptionAttribute(string description) : base(description)
        {
            this._replaced = false;
        }

        public override String Description
        {
            get
            {
                // The text given to the constructor is used as a resource key. It is swapped for
                // the looked-up text on the first read, and later reads return that stored result
                // without another lookup.
                if (!this._replaced)
                {
                    this._replaced = true;
                    DescriptionValue = GrapeCity.QuaveRen.Chart.Globalization.strings.ResourceManager.GetString(base.Description);
                }

                return base.Description;
            }
        }
    }
    #endregion
}
