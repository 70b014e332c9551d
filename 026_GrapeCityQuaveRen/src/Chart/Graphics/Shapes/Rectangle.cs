/*
 * A closed four-point Polyline built from a RectangleF. It skips drawing whenever two corners
 * coincide.
 */
using System;
using System.Drawing;
using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
	internal sealed class Rectangle : Polyline
	{
        #region Properties

        public PointF BottomLeft
        {
            get { return Points[0];}
            set { Points[0] = value;}
        }

        public RectangleF Bounds
        {
            set { 
                // Corner order: [0] (x, y+h), [1] (x, y), [2] (x+w, y), [3] (x+w, y+h). Example:
                // (10,20,30,40) gives (10,60), (10,20), (40,20), (40,60).
                Points[1] = new PointF(value.X, value.Y);
                Points[2] = new PointF(value.X+value.Width, value.Y);
                Points[3] = new PointF(value.X+value.Width, value.Y+value.Height);
                Points[0] = new PointF(value.X, value.Y+value.Height);
            }
		}

        /// <summary>
        /// The four-element array must exist before Bounds writes into it.
        /// </summary>
        private Rectangle() : base(new PointF[4])
        {
        }

        public override bool IsClosed
        {
            get { return true; }
            // Setting true is accepted and ignored; false throws.
            set { if (!value) throw new ArgumentException("Rectangle should be closed", "IsClosed"); }
        }

        #endregion

        public override float GetVerticalPosition()
        {
            return Points[0].Y;
        }

        public Rectangle(Line lineStyle, Backdrop fillStyle, 
			float x, float y, float width, float height) :
			this(lineStyle, fillStyle, new RectangleF(x,y,width,height))
		{
		}

		public Rectangle(Line lineStyle, Backdrop fillStyle, RectangleF bounds):
            this()
		{
			this.LineStyle = lineStyle;
			this.FillStyle = fillStyle;
			this.Bounds = bounds;
		}

		/// <summary>
		/// Draw rectangle.
		/// </summary>
        protected override void DrawInternal(Device d)
        {
            ArrayList pointSet = new ArrayList(4);
            foreach (PointF point in Points)
            {
                // Boxed PointF values compare by value, so a zero width or height makes two
                // corners equal and nothing is drawn.
                if (pointSet.Contains(point))
                    return;

                pointSet.Add(point);
            }
            base.DrawInternal(d);
        }
	}
}
