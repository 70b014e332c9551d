#region Using directives
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using GrapeCity.QuaveRen.Chart.Core;

using DrawingFont = System.Drawing.Font;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>ChartFont objects encapsulate font specification and color</summary>
	internal class ChartFont
	{
		private float angle;
		private Color color = Color.Black;

		///<summary>Default constructor</summary>
		public ChartFont()
		{
			// Each instance gets its own 8-point generic sans-serif font and starts with black
			// text and an angle of 0.
			SysFont = new DrawingFont(FontFamily.GenericSansSerif,8);
		}

		/// <summary>Returns a TextStyle object for the font</summary>
		/// <returns>Class TextStyle object with angle color and font settings</returns>
		public GrapeCity.QuaveRen.Chart.Graphics.TextStyle ToGraphicsTextStyle()
		{
			// Builds a new TextStyle on each call, but it shares this instance's SysFont object.
			return new GrapeCity.QuaveRen.Chart.Graphics.TextStyle() 
				{
					Angle = angle, 
					Font = SysFont, 
					Color = color
				};
		}
		
		/// <summary>The text angle in pixels</summary>
		public float Angle
		{
			get
			{
				return angle;
			}
			set
			{
				angle = value;
			}
		}

		/// <summary>The text color</summary>
		public Color Color
		{
			get
			{
				return color;
			}
			set
			{
				color = value;
			}
		}

		/// <summary>Font specification</summary>
		public System.Drawing.Font SysFont;

	}
}
