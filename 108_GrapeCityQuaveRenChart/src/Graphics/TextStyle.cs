using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Drawing;
using Font = GrapeCity.QuaveRen.Chart.Drawing.Font;

namespace GrapeCity.QuaveRen.Chart.Graphics
{
	/// <summary>
	/// Holds the font, size limits, anchor, alignment, colour and rotation for one piece of text,
	/// and owns its current font.
	/// </summary>
	public sealed class TextStyle : ICloneable, IDisposable
	{
		int _maxWidth;
		int _maxHeight;
		/// <summary>
		/// Each instance creates its own Verdana 10 font. Dispose releases whichever font is
		/// current when it is called.
		/// </summary>
		Font _font = new Font("Verdana", 10);
		bool _isVertical = false;
		TextAnchor _anchor;
		TextAlign _align;
		Color _color = Color.Black;
		float _angle = 0;

		/// <summary>
		/// Maximum width of text 
		/// </summary>
		public int MaxWidth
		{
			get { return _maxWidth; }
			set { _maxWidth = value; }
		}

		/// <summary>
		/// Maximum height of text
		/// </summary>
		public int MaxHeight
		{
			get { return _maxHeight; }
			set { _maxHeight = value; }
		}

		/// <summary>
		/// Text font
		/// </summary>
		public Font Font
		{
			get { return _font; }
			set { _font = value; }
		}

		/// <summary>
		/// is text vertical  
		/// </summary>
		public bool IsVertical
		{
			get { return _isVertical; }
			set { _isVertical = value; }
		}

		/// <summary>
		/// Text anchor
		/// </summary>
		public TextAnchor Anchor
		{
			get { return _anchor; }
			set { _anchor = value; }
		}

		public TextAlign Align
		{
			get { return _align; }
			set { _align = value; }
		}

		public System.Drawing.Color Color
		{
			get { return _color; }
			set { _color = value; }
		}

		/// <summary>
		/// Rotate text angle
		/// </summary>
		public float Angle
		{
			get { return _angle; }
			set { _angle = value; }
		}

		/// <summary>
		/// Free font resources
		/// </summary>
		public void Dispose()
		{
			if (_font != null)
			{
				_font.Dispose();
			}
		}

		public object Clone()
		{
			// MemberwiseClone is shallow, so the clone shares this Font instance. Disposing either
			// copy disposes the font the other still uses.
			return this.MemberwiseClone();
		}
	}
}
