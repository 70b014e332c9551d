/*
 * Holds one border on a canvas: a Border style, a rectangle and four per-side widths, and writes
 * them to and reads them from a versioned binary stream. Before version 3, bounds are stored as
 * integer twips for two corners. From version 3 on, they are stored as four floats: position and
 * size. Side widths are stored only after version 4. Write and Read must handle the same version
 * in the same field order: border, bounds, then side widths.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;

using GrapeCity.QuaveRen.Document.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Canvas item that represents a border
	/// </summary>
	public class BorderItem : CanvasItem
	{
		#region Fields (6) 

		/// <summary>
		/// Null only after the private constructor, until Read, Write or ToString replaces it with
		/// a new Border.
		/// </summary>
		private Border _border;
		/// <summary>
		/// Per-side widths, ordered top, left, bottom, right to match the constructor, stream
		/// layout and Clone; they stay 0 for streams of version 3 or 4.
		/// </summary>
		private float _bWidthT;
		private float _bWidthL;
		private float _bWidthB;
		private float _bWidthR;
		private RectangleF _bounds = RectangleF.Empty;

		#endregion Fields 

		#region Constructors (3) 

		/// <summary>
		/// Used only by CreateRead, which fills every field through Read.
		/// </summary>
		private BorderItem() : base(CanvasType.Border)
		{            
		}

		internal BorderItem(Border border, float left, float top, float width, float height) : base(CanvasType.Border)
		{
			_border = border;
			_bounds.X = left;
			_bounds.Y = top;
			_bounds.Width = width;
			_bounds.Height = height;
		}

		internal BorderItem(
			Border border, float left, float top, float width, float height,
			float bWidthT, float bWidthL, float bWidthB, float bWidthR) : this(border, left, top, width, height)
		{
			_bWidthT = bWidthT;
			_bWidthL = bWidthL;
			_bWidthB = bWidthB;
			_bWidthR = bWidthR;
		}
		#endregion Constructors 

		#region Properties (6) 

		[EditorBrowsable(EditorBrowsableState.Never)]
		public Border InternalBorder
		{
			get{ return _border; }
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF Bounds
		{
			get{ return _bounds; }
			set {_bounds = value;}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public float TopBorderWidth
		{
			get
			{
				return _bWidthT;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public float LeftBorderWidth
		{
			get
			{
				return _bWidthL;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public float BottomBorderWidth
		{
			get
			{
				return _bWidthB;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public float RightBorderWidth
		{
			get
			{
				return _bWidthR;
			}
		}
		#endregion Properties 

		#region Methods (5) 

		// Public Methods (3) 
		public override CanvasItem Clone()
		{
			// Rebuilds from the current bounds and all four side widths, so the clone keeps any
			// change made through Bounds.
			return new BorderItem(_border, _bounds.Left, _bounds.Top, _bounds.Width, _bounds.Height, _bWidthT, _bWidthL, _bWidthB, _bWidthR);
		}

		public override string ToString()
		{
			// Line breaks are stripped from the border's text so the result stays on one line.
			return string.Format(CultureInfo.InvariantCulture, "BorderItem {0} Top: {1:0.0000} Left: {2:0.0000} Width: {3:0.0000} Height: {4:0.0000}",
				(_border ?? (_border = new Border())).ToString().Replace("\n","").Replace("\r",""),
				_bounds.Top, _bounds.Left, _bounds.Width, _bounds.Height);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static BorderItem CreateRead(BinaryReader reader, Int16 fileVersion)
		{
			var line = new BorderItem();
			line.Read(reader, fileVersion);
			return line;
		}

		internal override void Read(BinaryReader reader, Int16 fileVersion)
		{
			(_border ?? (_border = new Border())).Read(reader, fileVersion);
			// Old layout stores the right and bottom edges, not the size.
			if (fileVersion < 3)
			{
				_bounds.X = cc.TwipsToInchesX(reader.ReadInt32());
				_bounds.Y = cc.TwipsToInchesX(reader.ReadInt32());
				// Size is the far edge minus the near edge, e.g. left 1.0 and right 3.5 give width
				// 2.5.
				_bounds.Width = cc.TwipsToInchesX(reader.ReadInt32()) - _bounds.X;
				_bounds.Height = cc.TwipsToInchesX(reader.ReadInt32()) - _bounds.Y;
			}
			else
			{
				_bounds.X = reader.ReadSingle();
				_bounds.Y = reader.ReadSingle();
				_bounds.Width = reader.ReadSingle();
				_bounds.Height = reader.ReadSingle();
				if (fileVersion > 4)
				{
					_bWidthT = reader.ReadSingle();
					_bWidthL = reader.ReadSingle();
					_bWidthB = reader.ReadSingle();
					_bWidthR = reader.ReadSingle();
				}
			}
		}

		internal override void Write(BinaryWriter writer, Int16 fileVersion)
		{
			// Base data goes first.
			base.Write(writer, fileVersion);
			(_border ?? (_border = new Border())).Write(writer, fileVersion);
			if (fileVersion < 3)
			{
				// The right and bottom edges are written in place of width and height, mirroring
				// the old read layout.
				writer.Write(cc.InchesToTwipsX(_bounds.X));
				writer.Write(cc.InchesToTwipsY(_bounds.Y));
				writer.Write(cc.InchesToTwipsX(_bounds.Right));
				writer.Write(cc.InchesToTwipsY(_bounds.Bottom));
			}
			else
			{
				writer.Write(_bounds.X);
				writer.Write(_bounds.Y);
				writer.Write(_bounds.Width);
				writer.Write(_bounds.Height);
				// Same version threshold as Read, so a version 3 or 4 stream carries no side
				// widths.
				if (fileVersion > 4)
				{
					writer.Write(_bWidthT);
					writer.Write(_bWidthL);
					writer.Write(_bWidthB);
					writer.Write(_bWidthR);
				}
			}
		}

		#endregion Methods 
	}
}
