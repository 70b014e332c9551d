/*
 * Circle annotation: Render fills the ellipse inscribed in the annotation's bounds with Color,
 * then calls the base Render. The base is constructed with a BorderCircle.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
    [ToolboxItem(false)]
    [ToolboxBitmap(typeof(Resources), "Resources.AnnotationCircle.bmp")]
    [DescriptionRes("Desc_AnnotationCircle")]
    public sealed class AnnotationCircle : Annotation
    {
        /// <summary>
        /// Creates new instance of AnnotationCircle.
        /// </summary>
        public AnnotationCircle()
            : base(new BorderCircle())
        {

        }

        #region Render layers

        /// <summary>
        /// Bounds are offset by the page location before conversion from inches, and the rectangle
        /// is rounded to whole device units for FillEllipse.
        /// </summary>
        internal override void Render(System.Drawing.Graphics graphics, System.Drawing.PointF location, bool printing, bool evaluation)
        {

            Color c = this.Color;
            // Color.Empty means no fill, but the base Render still runs.
            if (c != Color.Empty)
            {
                RectangleF rect = this.Bounds;
                rect.Offset(location);
                rect = Utilities.InchesToDevice(graphics, rect, printing);
                using (Brush brush = new SolidBrush(c))
                {
                    graphics.FillEllipse(brush, Rectangle.Round(rect));
                }
            }
            base.Render(graphics, location, printing, evaluation);
        }

        #endregion
    }
}
