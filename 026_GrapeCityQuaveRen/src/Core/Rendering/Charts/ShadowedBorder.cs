using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// Provides geometric shape for the drawing primitive.
	/// This class calculates width of the line and apportions it between both side of the geometric shape.
	/// It also draws shadows for the specified shape (if required).
	/// </summary>
	internal class ShadowedBorder : BoundRectAdjuster
	{
		private int shadowSize;
		private StrokeStyle frameLine = new StrokeStyle( System.Drawing.Color.Black, 0f );
		private System.Drawing.Color	shadowColor = System.Drawing.Color.Black;

		/// <summary>
		/// Creates an instance of the ShadowedBorder class.
		/// </summary>
		/// <param name="line">Line parameters.</param>
		/// <param name="shadowWeight">Width of the shadows.</param>
		public ShadowedBorder(StrokeStyle line, int shadowWeight) : base()
		{
			Line = line;
			ShadowWeight = shadowWeight;
		}

		/// <summary>
		/// Creates an instance of the ShadowedBorder class.
		/// </summary>
		/// <param name="color">Color of the line, brush stroke color.</param>
		/// <param name="lineWeight">Frame thickness.</param>
		public ShadowedBorder(System.Drawing.Color color, int lineWeight)
			: this( new StrokeStyle( color, lineWeight ), 0 )
		{
		}

		/// <summary>
		/// Creates an instance of the ShadowedBorder class.
		/// </summary>
		public ShadowedBorder() : this(System.Drawing.Color.Black, 0)
		{}

		/// <summary>
		/// Set of graphical parameters used for display of a frame around the primitive.
		/// </summary>
		public StrokeStyle Line
		{
			get
			{
				return frameLine;
			}

			set
			{
				 frameLine = value;
			}
		}

		/// <summary>
		/// Shadow weight behind the primitive. If set to 0, shadows are hidden.
		/// </summary>
		public int ShadowWeight
		{
			get
			{
				return shadowSize;
			}

			set
			{
				// Negative shadow weights are clamped to 0, which disables the shadow.
				shadowSize = System.Math.Max(0, value);
			}
		}

		/// <summary>
		/// Returns shadow color for primitive's frame.
		/// </summary>
		public System.Drawing.Color ShadowColor
		{
			get
			{
				return this.shadowColor;
			}
			set
			{
				shadowColor = value;
			}
		}

		/// <summary>
		/// Implementation of the RecalcBoundRect function.
		/// </summary>
		/// <param name="rect">Input bounding rectangle.</param>
		/// <param name="bDeflate">If this parameter is <b>true</b>,
		/// the bounding rectangle is deflated; if it is <b>false</b>, the bounding rectangle is inflated.</param>
		public override void RecalcBoundRect(ref RectangleF rect, bool bDeflate)
		{
			// Deflating shrinks by the frame and the shadow, and inflating reverses the same
			// amounts.
			int		nSign = (bDeflate) ? 1 : -1;
			if(!GeometryUtils.LineIsNullOrInvisible(Line))
			{
				// The line weight is taken off every side, while the shadow is taken only from the
				// right and bottom. For example, with weight 2 and shadow 3, a 100x50 rectangle
				// deflates to 93x43 at offset (2,2).
				rect.Offset( Line.Weight * nSign, Line.Weight * nSign );
				rect.Width -= 2 * Line.Weight * nSign;
				rect.Height -= 2 * Line.Weight * nSign;
			}
			if( shadowSize > 0 )
			{
				rect.Width  -= shadowSize * nSign;
				rect.Height -= shadowSize * nSign;
			}
		}

		/// <summary>
		/// Implements drawing.
		/// </summary>
		/// <param name="device">Graphic device to draw the primitive on.</param>
		/// <param name="measurementsContext">An object containing additional context information that can be used by some devices.</param>
		public override void Draw( ProjectedDeviceBase device, MeasurementContext measurementsContext )
		{
			if (!GeometryUtils.LineIsNullOrInvisible(Line))
			{
				RectangleF	rect = BoundRect;
				// The stroke is centered on the path, so it is inset by half the weight to keep it
				// inside the bounds.
				float		fLineWidthHalf = Line.Weight / 2;
				rect.Offset(fLineWidthHalf, fLineWidthHalf);
				rect.Height -= Line.Weight;
				rect.Width -= Line.Weight;
				// The coordinates are truncated to integers, and the shadow size is reserved on
				// the right and bottom.
				device.Draw(new RectangleShape2(Line, new Backdrop2(System.Drawing.Color.Transparent), (int) rect.X, (int) rect.Y, ((int) rect.Width) - shadowSize, ((int) rect.Height) - shadowSize));
			}
			if(shadowSize > 0 && shadowColor != System.Drawing.Color.Transparent)
			{
				StrokeStyle		lineShadow = new StrokeStyle( this.ShadowColor, this.ShadowWeight );
				int		nShift = this.ShadowWeight / 2;
				RectangleF	recShadow = BoundRect;
				// The shadow is drawn only along the right and bottom edges, offset by its weight
				// to sit behind the frame.
				recShadow.Offset((float) ShadowWeight, (float) ShadowWeight);
				recShadow.Height -= ((2 * ShadowWeight) - nShift);
				recShadow.Width -= ((2 * ShadowWeight) - nShift);
				// When the weight is greater than 1, the vertical stroke is extended so that it
				// meets the horizontal stroke at the corner.
				device.Draw( new PolygonShape2[] {
					new PolygonShape2( lineShadow, new PointF(recShadow.Right, recShadow.Top), new PointF(recShadow.Right, recShadow.Bottom + ((ShadowWeight > 1) ? ShadowWeight - nShift : 0))),
					new PolygonShape2( lineShadow, new PointF(recShadow.Right, recShadow.Bottom), new PointF(recShadow.Left, recShadow.Bottom))
				} );
			}
		}
	}
}
