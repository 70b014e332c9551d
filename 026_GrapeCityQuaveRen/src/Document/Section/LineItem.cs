using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	///		Class for Line objects on the Canvas
	/// </summary>
	public class LineItem : CanvasItem
	{
		#region Fields
		private float m_fX1;
		private float m_fY1;
		private float m_fX2;
		private float m_fY2;
		#endregion

		#region Constructors
		/// <summary>
		/// Used only by CreateRead, which fills the fields from the stream.
		/// </summary>
		private LineItem() : base(CanvasType.LineItem)
		{
		}

		/// <summary>
		///		Creates a LineItem with the specified coordinates.
		/// </summary>
		/// <param name="x1">X-coordinate of the line's starting point.</param>
		/// <param name="y1">Y-coordinate of the line's starting point.</param>
		/// <param name="x2">X-coordinate of the line's ending point.</param>
		/// <param name="y2">Y-coordinate of the line's ending point.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public LineItem(float x1, float y1, float x2, float y2) : base(CanvasType.LineItem)
		{
			m_fX1 = x1;
			m_fY1 = y1;
			m_fX2 = x2;
			m_fY2 = y2;
		}
		#endregion

		#region CanvasItem derived methods
		/// <summary>
		///	Implementing cloneable interface
		/// </summary>
		public override CanvasItem Clone()
		{
			return new LineItem(m_fX1, m_fY1, m_fX2, m_fY2);
		}

		/// <summary>
		///	Override for diagnostic printouts
		/// </summary>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture,
				"LineItem X1: {0:0.0000} Y1: {1:0.0000} X2: {2:0.0000} Y2: {3:0.0000}", m_fX1, m_fY1, m_fX2, m_fY2);
		}
		#endregion

		#region Reading and Writing

		/// <summary>
		///		Read object from the binary reader
		///		(static constructor)
		/// </summary>
		public static LineItem CreateRead(BinaryReader reader, short fileVersion)
		{
			var li = new LineItem();
			li.Read(reader, fileVersion);
			return li;
		}

		/// <summary>
		///		Read a LineItem from a file
		///		This constructor should correspond
		///		exactly to the Write method
		///		for LineItem.
		/// </summary>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// Versions before 3 hold coordinates as 32-bit twips after a 16-bit length; version 3
			// and later hold inch floats.
			if (fileVersion < 3) // fileVersion == 2)
			{
				// version 2 - and 1 - used non-packed structures

				// read variable length structure
				reader.ReadInt16(); // ignore length

				m_fX1 = Globals.TwipsToInchesX(reader.ReadInt32());
				m_fY1 = Globals.TwipsToInchesY(reader.ReadInt32());
				m_fX2 = Globals.TwipsToInchesX(reader.ReadInt32());
				m_fY2 = Globals.TwipsToInchesY(reader.ReadInt32());
				return;
			}
			// fileVersion == 3

			m_fX1 = reader.ReadSingle();
			m_fY1 = reader.ReadSingle();
			m_fX2 = reader.ReadSingle();
			m_fY2 = reader.ReadSingle();
		}

		/// <summary>
		///		Write a LineItem to a file
		/// </summary>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// The type code goes first so the reader can pick the item before reading its fields.
			base.Write(writer, fileVersion);
			if (fileVersion < 3) // fileVersion == 2)
			{
				// version 2 - and 1 - used non-packed structures

				// write as variable length structure
				var len = (short) 0;
				writer.Write(len);
				// Twip conversion returns whole units, so an old-format round trip can lose
				// fractions of a twip.
				writer.Write(Globals.InchesToTwipsX(m_fX1));
				writer.Write(Globals.InchesToTwipsY(m_fY1));
				writer.Write(Globals.InchesToTwipsX(m_fX2));
				writer.Write(Globals.InchesToTwipsY(m_fY2));
				return;
			}
			// fileVersion == 3
			writer.Write(m_fX1);
			writer.Write(m_fY1);
			writer.Write(m_fX2);
			writer.Write(m_fY2);
		}
		#endregion

		#region public properties
		/// <summary>
		///		Gets or sets the X-coordinate of the line's starting point.
		/// </summary>
		/// <value>A <see cref="float"/> representing the x-coordinate of the line's starting point.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float X1
		{
			get { return m_fX1; }
			set { m_fX1 = value; }
		}

		/// <summary>
		///		Gets or sets the Y-coordinate of the line's starting point.
		/// </summary>
		/// <value>A <see cref="float"/> representing the y-coordinate of the line's starting point.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float Y1
		{
			get { return m_fY1; }
			set { m_fY1 = value; }
		}

		/// <summary>
		///		Gets or sets the X-coordinate of the line's ending point.
		/// </summary>
		/// <value>A <see cref="float"/> representing the x-coordinate of the line's ending point.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float X2
		{
			get { return m_fX2; }
			set { m_fX2 = value; }
		}

		/// <summary>
		///		Gets or sets the Y-coordinate of the line's ending point.
		/// </summary>
		/// <value>A <see cref="float"/> representing the y-coordinate of the line's ending point.</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float Y2
		{
			get { return m_fY2; }
			set { m_fY2 = value; }
		}

		/// <summary>
		///		Returns a rectangle with left-top and right-bottom corners corresponding to start and end of the line.
		/// </summary>
		/// <value>
		///		<see cref="System.Drawing.RectangleF"/> object specifying bounds of the line.
		///  </value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public System.Drawing.RectangleF Bounds
		{
			get
			{
				// Endpoints are put in order so the bounds never have negative size, e.g.
				// (3,5)-(1,2) gives left 1, top 2, right 3, bottom 5.
				return System.Drawing.RectangleF.FromLTRB(Math.Min(m_fX1, m_fX2), Math.Min(m_fY1, m_fY2),
					Math.Max(m_fX1, m_fX2), Math.Max(m_fY1, m_fY2));
			}
		}
		#endregion
	}

}
