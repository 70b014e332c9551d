using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;

namespace GrapeCity.QuaveRen.Core.Document.Utility
{
	/// <summary>Defines a line with a start point, an end point, color, style, and thickness. </summary>
	public sealed class BorderLine
	{
		private PointF spt;
		private PointF ept;
		/// <summary>
		/// The default of 1 and Black must match the DefaultValue attributes on Thickness and
		/// Color, or designers treat the defaults as changed values.
		/// </summary>
		private float thk = 1;
		private Color clr = Color.Black;
		private DashStyle stl;

		/// <summary>Initializes a new instance of the <see cref="BorderLine"></see> class.</summary>
		public BorderLine()
		{

		}

		/// <summary>Initializes a new instance of the <see cref="BorderLine"></see> class.</summary>
		/// <param name="style">
		///     <see cref="DashStyle"></see> of the line.</param>
		/// <param name="thickness">Thickness of the line.</param>
		/// <param name="color">
		///     <see cref="Color"></see> of the line.</param>
		/// <param name="ptStart">Starting point of the line.</param>
		/// <param name="ptEnd">Ending point of the line.</param> <filterpriority>1</filterpriority>
		public BorderLine(DashStyle style, float thickness, Color color, PointF ptStart, PointF ptEnd)
			: base()
		{
			this.spt = ptStart;
			this.ept = ptEnd;
			this.thk = thickness;
			this.clr = color;
			this.stl = style;
		}

		/// <summary>Gets or sets the starting point of the line.</summary>
		/// <returns>The starting point of the line.</returns>
		public PointF StartPoint
		{
			get
			{
				return this.spt;
			}
			set
			{
				this.spt = value;
			}
		}

		/// <summary>Gets or sets the ending point of the line.</summary>
		/// <returns>The ending point of the line.</returns>
		public PointF EndPoint
		{
			get
			{
				return this.ept;
			}
			set
			{
				this.ept = value;
			}
		}

		/// <summary>Gets or sets the line thickness.</summary>
		/// <returns>The thickness of the line.</returns>
		[DefaultValue(1)]
		public float Thickness
		{
			get
			{
				return this.thk;
			}
			set
			{
				this.thk = value;
			}
		}

		/// <summary>Gets or sets the color of the line.</summary>
		/// <returns>The color of the line.</returns>
		[DefaultValue(typeof(Color), "Black")]
		public Color Color
		{
			get
			{
				return this.clr;
			}
			set
			{
				this.clr = value;
			}
		}

		/// <summary>Gets or sets the dash style of the line.</summary>
		/// <returns>The dash style of the line.</returns>
		public DashStyle Style
		{
			get
			{
				return this.stl;
			}
			set
			{
				this.stl = value;
			}
		}

		/// <summary>Converts the numeric value of the current <see cref="BorderLine"></see> object to its equivalent string representation.</summary>
		/// <returns>The string representation of the current <see cref="BorderLine"></see> object.</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// The color is not part of this text, so two lines that differ only in color print the
			// same.
			sb.AppendFormat("{0},{1},{2},{3}", this.thk, this.stl, this.spt, this.ept);
			return sb.ToString();
		}

		/// <summary>Read object's properties from binary reader.</summary>
		/// <param name="Reader">BinaryReader</param>
		/// <param name="rdVersion">Stored object version opened from file.</param>
		internal void Deserialize(BinaryReader Reader, short rdVersion)
		{
			// Fields are read in exactly the order Serialize writes them: style, start X/Y, end
			// X/Y, thickness, color. Reordering either method breaks files saved before the
			// change.
			this.stl = (DashStyle)Reader.ReadInt32();
			// Each point coordinate and the thickness is a 4-byte single, so one record is 4 + 5 ×
			// 4 + 4 = 28 bytes.
			this.spt.X = Reader.ReadSingle();
			this.spt.Y = Reader.ReadSingle();
			this.ept.X = Reader.ReadSingle();
			this.ept.Y = Reader.ReadSingle();
			this.thk = Reader.ReadSingle();
			// Color comes back from its 32-bit ARGB value, so a named color such as Black loads as
			// an unnamed color with the same channels.
			this.clr = Color.FromArgb(Reader.ReadInt32());
		}

		/// <summary>Write object's properties to binary writer.</summary>
		/// <param name="Writer">BinaryWriter</param>
		/// <param name="rdVersion">-</param>
		internal void Serialize(BinaryWriter Writer, short rdVersion)
		{
			// The dash style is stored as its Int32 enum value. Renumbering DashStyle members
			// would change how saved lines load.
			Writer.Write((Int32)this.stl);
			Writer.Write(spt.X);
			Writer.Write(spt.Y);
			Writer.Write(ept.X);
			Writer.Write(ept.Y);
			Writer.Write(thk);
			// Only the ARGB channels are kept, and the color name is not written.
			Writer.Write(clr.ToArgb());
		}
	}
}
