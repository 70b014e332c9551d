#region Using directives
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Devices;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics.Style;
using MessageRes = GrapeCity.QuaveRen.SectionDesigner.Properties.Resources;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>
	/// Represents a chart border with external border draw delegate        
	/// </summary>
	/// <remarks>
	/// User may set any border shape (by specifying the border shape
	/// properties and the custom border draw handler)
	/// </remarks>
	internal class CustomBorder : BorderBase
	{
		private IDrawBorderHandler drawBorderHandler;

		/// <summary>
		/// Default constructor	         
		/// </summary>
		private CustomBorder() : base()
		{
		}

		/// <summary>
		/// Constructor            
		/// </summary>
		/// <param name="drawBorderHandler">Border drawing delegate</param>
		public CustomBorder(IDrawBorderHandler drawBorderHandler)
		{
			// The handler is required: RecalcBoundRect and draw call it without a null check.
			this.drawBorderHandler = drawBorderHandler;
	}						

		/// <summary>
		/// Recalculates a rectangle to make that the shape of the border items
		/// previously added would have formed the bounding rectangle          
		/// </summary>
		/// <param name="rect">Rectangle to recalculate</param>
		/// <param name="bDeflate">Deflate or inflate</param>
		public override void RecalcBoundRect(ref RectangleF rect, bool bDeflate)
		{
			BorderSizes sizes = drawBorderHandler.MeasureBorder();
			// Deflate shrinks the rectangle inward by the measured border. Inflate grows it by the
			// same amounts. For example, borders of 2/3/4/5 (left/top/right/bottom) on 100x100
			// give 94x92 with the origin moved by (2,3).
			int coef = bDeflate ? 1 : -1;
			rect.Offset( sizes.Left * coef, sizes.Top * coef);
			rect.Width -= (sizes.Left + sizes.Right) * coef;
			rect.Height -= (sizes.Top + sizes.Bottom) * coef;
		}

		/// <summary>
		/// Draws the border       
		/// </summary>
		/// <param name="device">graphics context</param>
		protected override void draw( Device device )
		{
			drawBorderHandler.DrawBorder( boundRect,device );
		}
	}	
}
