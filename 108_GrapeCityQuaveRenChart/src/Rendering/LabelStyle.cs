/*
 * Holds the editable font, angle and colour of a label and copies them into a new TextStyle on
 * each CreateStyle call. The defaults are an 8-point generic sans-serif font, black, and angle 0.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;
using Font = GrapeCity.QuaveRen.Chart.Drawing.Font;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class LabelStyle
	{
		public LabelStyle()
		{
			Font = 
				new Font(FontFamilies.GenericSansSerif, 8f);
		}

		// returns an instance of the object
		public TextStyle CreateStyle()
		{
			return new TextStyle
				       {
					       Angle = this.angle,
					       Font = this.Font,
					       Color = this.color
				       };
		}

		#region fields and their accessors

		private Color color = Color.Black;

		/// <summary>
		/// A public field rather than a property, so callers can replace it with no check.
		/// </summary>
		public Font Font;

		private float angle;

		public float Angle
		{
			get
			{
				return this.angle;
			}
			set
			{
				this.angle = value;
			}
		}

		public Color Color
		{
			get
			{
				return this.color;
			}
			set
			{
				this.color = value;
			}
		}

		#endregion
	}
}
