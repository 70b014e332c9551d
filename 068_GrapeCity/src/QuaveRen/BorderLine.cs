/*
 * Holds one line segment's dash style, endpoints, thickness and color, and stores them in a fixed
 * binary layout. Read and Write are mirror images: style as Int32, start X and Y, end X and Y,
 * thickness, then color as an ARGB Int32. Neither method uses fileVersion.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

namespace GrapeCity.QuaveRen
{
	public sealed class BorderLine
	{
		/// <summary>
		/// Left at default(DashStyle), which is Solid, when built with the parameterless
		/// constructor.
		/// </summary>
		private DashStyle style;

		private PointF ptStart = PointF.Empty;

		private PointF ptEnd = PointF.Empty;

		private float thickness = 1f;

		private Color color = Color.Black;

		public PointF StartPoint
		{
			get
			{
				return ptStart;
			}
			set
			{
				ptStart = value;
			}
		}

		public PointF EndPoint
		{
			get
			{
				return ptEnd;
			}
			set
			{
				ptEnd = value;
			}
		}

		/// <summary>
		/// Matches the thickness field's initializer, so a designer treats 1 as the unchanged
		/// value.
		/// </summary>
		[DefaultValue(1)]
		public float Thickness
		{
			get
			{
				return thickness;
			}
			set
			{
				thickness = value;
			}
		}

		[DefaultValue(typeof(Color), "Black")]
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

		public DashStyle Style
		{
			get
			{
				return style;
			}
			set
			{
				style = value;
			}
		}

		public BorderLine()
		{
		}

		public BorderLine(DashStyle style, float thickness, Color color, PointF ptStart, PointF ptEnd)
		{
			this.ptStart = ptStart;
			this.ptEnd = ptEnd;
			this.thickness = thickness;
			this.color = color;
			this.style = style;
		}

		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			stringBuilder.AppendFormat("Thickness {0} Style {1} Start Point {2} End Point {3}", thickness, style.ToString(), ptStart.ToString(), ptEnd.ToString());
			return stringBuilder.ToString();
		}

		internal void Read(BinaryReader reader, short fileVersion)
		{
			// Fields are read in exactly the order Write emits them; changing either order
			// misaligns every later value in the stream.
			style = (DashStyle)reader.ReadInt32();
			ptStart.X = reader.ReadSingle();
			ptStart.Y = reader.ReadSingle();
			ptEnd.X = reader.ReadSingle();
			ptEnd.Y = reader.ReadSingle();
			thickness = reader.ReadSingle();
			// FromArgb yields an unnamed color, so a named color such as Black comes back with the
			// same ARGB value but without its name.
			color = Color.FromArgb(reader.ReadInt32());
		}

		internal void Write(BinaryWriter write, short fileVersion)
		{
			write.Write((int)style);
			write.Write(ptStart.X);
			write.Write(ptStart.Y);
			write.Write(ptEnd.X);
			write.Write(ptEnd.Y);
			write.Write(thickness);
			write.Write(color.ToArgb());
		}
	}
}
