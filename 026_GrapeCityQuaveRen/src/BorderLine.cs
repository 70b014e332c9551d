using System.IO;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

namespace GrapeCity.QuaveRen
{
	/// <summary>
	/// Contains the style, color, and thickness properties for one border.
	/// </summary>
	public sealed class BorderLine
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.BorderLine"/> class.
		/// </summary>
		public BorderLine()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GrapeCity.QuaveRen.BorderLine"/> class.
		/// </summary>
		/// <param name="style">
		/// The line style.
		/// </param>
		/// <param name="thickness">
		/// The line thickness.
		/// </param>
		/// <param name="color">
		/// The line color.
		/// </param>
		/// <param name="ptStart">
		/// The line start point.
		/// </param>
		/// <param name="ptEnd">
		/// The line end point.
		/// </param>
		public BorderLine(DashStyle style, float thickness, Color color, PointF ptStart, PointF ptEnd)
		{
			this.ptStart = ptStart;
			this.ptEnd = ptEnd;
			this.thickness = thickness;
			this.color = color;
			this.style = style;
		}

		#region Properties
		private PointF ptStart = PointF.Empty;
		/// <summary>
		/// Gets or sets border start coordinates.
		/// </summary>
		/// <value>The start.</value>
		public PointF StartPoint
		{
			get { return this.ptStart; }
			set { this.ptStart = value; }
		}

		private PointF ptEnd = PointF.Empty;
		/// <summary>
		/// Gets or sets border end coordinates.
		/// </summary>
		/// <value>The end.</value>
		public PointF EndPoint
		{
			get { return this.ptEnd; }
			set { this.ptEnd = value; }
		}

		private float thickness = 1;
		/// <summary>
		/// Gets or sets a value indicating the border line thickness.
		/// </summary>
		/// <value>The thickness.</value>
		[ DefaultValue( 1 ) ]
		public float Thickness
		{
			get { return thickness; }
			set { thickness = value; }

		}

		private Color color = Color.Black;
		/// <summary>
		/// Gets or sets the border line color.
		/// </summary>
		/// <value>The color.</value>
		[ DefaultValue( typeof( Color ), "Black" ) ]
		public Color Color
		{
			get { return color; }
			set { color = value; }
		}

		private DashStyle style;
		/// <summary>
		/// Gets or sets the border line style.
		/// </summary>
		/// <value>The style.</value>
		public DashStyle Style
		{
			get { return style; }
			set { style = value; }
		}
	#endregion

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="GrapeCity.QuaveRen.BorderLine"/>.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents the current <see cref="GrapeCity.QuaveRen.BorderLine"/>.
		/// </returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Thickness {0} Style {1} Start Point {2} End Point {3}",
							thickness,
							style,
							ptStart,
							ptEnd);

			return sb.ToString();
		}

		/// <summary>
		/// Deserializes the object.
		/// Reads the BorderLine parameters from the specified BinaryReader in the
		/// specified order: style, start point, end point, thickness, color
		/// </summary>
		/// <param name="reader">A Binary Reader object to read from.</param>
		/// <remarks>
		/// 0   int     Style
		/// 4   float   Start Point X
		/// 8   float   Start Point Y
		/// 12  float   End Point X
		/// 16  float   End Point Y
		/// 20  float   Thickness
		/// 24  Color   Color
		/// </remarks>
		internal void Read(BinaryReader reader, short fileVersion)
		{
			// Fields are read in exactly the order Write emits them: one int, five floats, one
			// int, 28 bytes in all. Changing either method alone breaks every stored record.
			style = (DashStyle)reader.ReadInt32();
			ptStart.X = reader.ReadSingle();
			ptStart.Y = reader.ReadSingle();
			ptEnd.X = reader.ReadSingle();
			ptEnd.Y = reader.ReadSingle();
			thickness = reader.ReadSingle();

			// The color is kept as a packed 32-bit ARGB value, so a named color reads back as the
			// same ARGB value but without its name.
			int aRGB = reader.ReadInt32();
			color = Color.FromArgb(aRGB);
		}

		/// <summary>
		/// Serializes the object.
		/// Writes the BorderLine parameters into the specified BinaryWriter in the
		/// specified order: style, start point, end point, thickness, color
		/// </summary>
		/// <param name="write">A Binary Write object to write into.</param>
		/// <remarks>
		/// 0   int     Style
		/// 4   float   Start Point X
		/// 8   float   Start Point Y
		/// 12  float   End Point X
		/// 16  float   End Point Y
		/// 20  float   Thickness
		/// 24  Color   Color
		/// </remarks>
		internal void Write(BinaryWriter write, short fileVersion)
		{
			// The enum is written as its int value, so renumbering DashStyle members would change
			// how stored files read back.
			write.Write((int)style);
			write.Write(ptStart.X);
			write.Write(ptStart.Y);
			write.Write(ptEnd.X);
			write.Write(ptEnd.Y);
			write.Write(thickness);
			write.Write(color.ToArgb());
		}
	};
}
