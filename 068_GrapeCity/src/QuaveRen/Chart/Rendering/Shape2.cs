/*
 * Holds text drawing settings: an integer X/Y offset, font, enabled flag, anchor, alignment,
 * colour and angle. Each is also reachable through a second set of alias properties that read and
 * write the same fields. A new instance starts with a 10-point font named by a string-table entry,
 * black text, zero offsets and angle, and the flag off. The instance frees its font in Dispose.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal sealed class Shape2 : ICloneable, IDisposable
	{
		// The names the renderers use for these members.
		internal int MaxWidth { get => OffsetX; set => OffsetX = value; }
		internal int azep { get => OffsetX; set => OffsetX = value; }
		internal int MaxHeight { get => OffsetY; set => OffsetY = value; }
		internal int azeq { get => OffsetY; set => OffsetY = value; }
		internal Font azer { get => Font; set => Font = value; }
		internal bool azes { get => Enabled; set => Enabled = value; }
		internal bool Effect { get => Enabled; set => Enabled = value; }
		internal TextAnchor azet { get => Anchor; set => Anchor = value; }
		internal TextAnchor Attachment { get => Anchor; set => Anchor = value; }
		internal TextAlign azeu { get => Alignment; set => Alignment = value; }
		internal TextAlign Align { get => Alignment; set => Alignment = value; }
		internal Color azev { get => ForeColor; set => ForeColor = value; }
		internal Color Color { get => ForeColor; set => ForeColor = value; }
		internal float azew { get => Angle; set => Angle = value; }

		private int offsetX;
		private int offsetY;
		/// <summary>
		/// Created per instance, so each new Shape2 allocates its own Font until Font is
		/// reassigned.
		/// </summary>
		private Font font = new Font(StringTable.GetString(39124), 10f);
		private bool enabled;
		private TextAnchor anchor;
		private TextAlign alignment;
		private Color foreColor = Color.Black;
		private float angle;

		public Shape2() {}

		public int OffsetX
		{
			get
			{
				return offsetX;
			}
			set
			{
				offsetX = value;
			}
		}

		public int OffsetY
		{
			get
			{
				return offsetY;
			}
			set
			{
				offsetY = value;
			}
		}

		public Font Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}

		public bool Enabled
		{
			get
			{
				return enabled;
			}
			set
			{
				enabled = value;
			}
		}

		public TextAnchor Anchor
		{
			get
			{
				return anchor;
			}
			set
			{
				anchor = value;
			}
		}

		public TextAlign Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				alignment = value;
			}
		}

		public Color ForeColor
		{
			get
			{
				return foreColor;
			}
			set
			{
				foreColor = value;
			}
		}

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

		public void Dispose()
		{
			// A null Font is allowed; Dispose then does nothing.
			if (font != null)
			{
				font.Dispose();
			}
		}

		public object Clone()
		{
			// A shallow copy: the clone shares the same Font object, so Dispose on either instance
			// disposes the font both hold.
			return MemberwiseClone();
		}
	}
}
