/*
 * Holds the settings for drawing text: font, color, anchor, alignment, angle, vertical flag and
 * maximum width and height. It owns a Font that Dispose releases.
 */
namespace GrapeCity.QuaveRen.Chart.Graphics
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Clone copies by member and gives the clone its own copy of the Font; disposing either leaves
	/// the other's font intact.
	/// </summary>
	internal sealed class TextStyle : ICloneable, IDisposable
	{
		private int maxWidth;
		private int maxHeight;
		/// <summary>
		/// Each new style creates its own Arial 10 font. Dispose releases whatever font the Font
		/// property holds at that time, including one assigned from outside.
		/// </summary>
		private Font font = new Font("Arial", 10.0f);
		private Color color = Color.Black;
		private bool isVertical;
		private TextAnchor anchor;
		private TextAlign align;
		private float angle;

		public int MaxWidth
		{
			get => maxWidth;
            set => maxWidth = value;
        }

		public int MaxHeight
		{
			get => maxHeight;
            set => maxHeight = value;
        }

		public Font Font
		{
			get => font;
            set => font = value;
        }

		public bool IsVertical
		{
			get => isVertical;
            set => isVertical = value;
        }

		public TextAnchor Anchor
		{
			get => anchor;
            set => anchor = value;
        }

		public TextAlign Align
		{
			get => align;
            set => align = value;
        }

		public Color Color
		{
			get => color; set => color = value;
        }

		public float Angle
		{
			get => angle;
            set => angle = value;
        }

		public void Dispose()
		{
			if (font != null)
			{
				font.Dispose();
			}
		}

		public object Clone()
		{
			// MemberwiseClone copies every other member as is; only the font is replaced in the
			// clone.
			var clone = (TextStyle)MemberwiseClone();
			if (font != null)
			{
				clone.font = (Font)font.Clone();
			}
			return clone;
		}
	}
}
