/*
 * Holds one border drawn on a canvas: a Border style, a rectangle and four per-side widths, and
 * saves or loads them in a binary format chosen by file version. Read and Write use the same field
 * order, with the Border data first and the geometry after it. Files up to version 2 store the
 * edges as integer twips, later files store floats, and only versions above 4 add the side widths.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class BorderItem : CanvasItem
	{
		/// <summary>
		/// May be null when a null Border is passed in, so ToString, Read and Write create a
		/// default Border before using it.
		/// </summary>
		private Border _border;
		private RectangleF _bounds = RectangleF.Empty;
		/// <summary>
		/// The four side widths stay 0 unless the longer constructor sets them or version 5+ data
		/// is read.
		/// </summary>
		private float _borderTopWidth;
		private float _borderLeftWidth;
		private float _borderBottomWidth;
		private float _borderRightWidth;
		/// <summary>
		/// Used only by CreateRead, which fills every field through Read.
		/// </summary>
		private BorderItem() : base(CanvasType.Border) { }

		internal BorderItem(Border border, float x, float y, float w, float h) : base(CanvasType.Border)
		{
			_border = border;
			_bounds.X = x;
			_bounds.Y = y;
			_bounds.Width = w;
			_bounds.Height = h;
		}

		internal BorderItem(Border border, float x, float y, float w, float h, float borderTopWidth, float borderLeftWidth, float borderBottomWidth, float borderRightWidth)
			: this(border, x, y, w, h)
		{
			_borderTopWidth = borderTopWidth;
			_borderLeftWidth = borderLeftWidth;
			_borderBottomWidth = borderBottomWidth;
			_borderRightWidth = borderRightWidth;
		}

		public override CanvasItem Clone()
		{
			// The clone shares the same Border instance rather than a copy.
			return new BorderItem(_border, _bounds.Left, _bounds.Top, _bounds.Width, _bounds.Height, _borderTopWidth, _borderLeftWidth, _borderBottomWidth, _borderRightWidth);
		}

		public override string ToString()
		{
			if (_border == null) _border = new Border();
			// Removes these literal fragments from the border text; the arguments are top, left,
			// width, height, so Y comes before X.
			string border = _border.ToString().Replace("Border (Single) All 1pt ", "").Replace("Solid,", "");
			return string.Format(CultureInfo.InvariantCulture, "BORDER({0},{1},{2},{3},{4})", border, Bounds.Top, Bounds.Left, Bounds.Width, Bounds.Height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static BorderItem CreateRead(BinaryReader reader, short fileVersion)
		{
			BorderItem bdr = new BorderItem();
			bdr.Read(reader, fileVersion);
			return bdr;
		}

		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (_border == null) _border = new Border();
			_border.Read(reader, fileVersion);
			if (fileVersion <= 2)
			{
				// Old files store the left, top, right and bottom edges, so subtracting the origin
				// gives the size, e.g. left 1 in and right 3 in give a width of 2 in.
				_bounds.X = Globals.TwipsToInches(reader.ReadInt32());
				_bounds.Y = Globals.TwipsToInches(reader.ReadInt32());
				_bounds.Width = Globals.TwipsToInches(reader.ReadInt32()) - _bounds.X;
				_bounds.Height = Globals.TwipsToInches(reader.ReadInt32()) - _bounds.Y;
				return;
			}
			// From version 3 on, X, Y, Width and Height are stored directly as floats.
			_bounds.X = Convert.ToSingle(reader.ReadSingle());
			_bounds.Y = Convert.ToSingle(reader.ReadSingle());
			_bounds.Width = Convert.ToSingle(reader.ReadSingle());
			_bounds.Height = Convert.ToSingle(reader.ReadSingle());
			if (fileVersion > 4)
			{
				_borderTopWidth = Convert.ToSingle(reader.ReadSingle());
				_borderLeftWidth = Convert.ToSingle(reader.ReadSingle());
				_borderBottomWidth = Convert.ToSingle(reader.ReadSingle());
				_borderRightWidth = Convert.ToSingle(reader.ReadSingle());
			}
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// The base header is written before the Border data, which this class's Read does not
			// consume.
			base.Write(writer, fileVersion);
			if (_border == null) _border = new Border();
			_border.Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				// X and the right edge use plain conversion, while Y and the bottom edge use the
				// rounded one.
				writer.Write(Globals.InchesToTwips(_bounds.X));
				writer.Write(Globals.RoundedInchesToTwips(_bounds.Y));
				writer.Write(Globals.InchesToTwips(_bounds.Right));
				writer.Write(Globals.RoundedInchesToTwips(_bounds.Bottom));
			}
			else
			{
				writer.Write(_bounds.X);
				writer.Write(_bounds.Y);
				writer.Write(_bounds.Width);
				writer.Write(_bounds.Height);
				if (fileVersion > 4)
				{
					writer.Write(_borderTopWidth);
					writer.Write(_borderLeftWidth);
					writer.Write(_borderBottomWidth);
					writer.Write(_borderRightWidth);
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Border InternalBorder { get { return _border; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF Bounds { get { return _bounds; } set { _bounds = value; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float TopBorderWidth { get { return _borderTopWidth; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float LeftBorderWidth { get { return _borderLeftWidth; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float BottomBorderWidth { get { return _borderBottomWidth; } }
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float RightBorderWidth { get { return _borderRightWidth; } }
	}
}
