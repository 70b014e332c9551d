using System;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using System.Globalization;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a render item for border
	/// </summary>
	public class BorderItem : CanvasItem
	{
		#region Constructor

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

		internal BorderItem(Border border, float left, float top, float width, float height, float bWidthT, float bWidthL, float bWidthB, float bWidthR) : this(border, left, top, width, height)
		{
			_bWidthT = bWidthT;
			_bWidthL = bWidthL;
			_bWidthB = bWidthB;
			_bWidthR = bWidthR;
		}

		#endregion

		#region Prpoerties

		/// <summary>
		/// Gets the Border of this CanvasItem
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public Border InternalBorder
		{
			get { return _border; }
		}

		/// <summary>
		/// Gets the Bounds to fit the border image
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public RectangleF Bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}

		/// <summary>
		/// Gets the top border width
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float TopBorderWidth
		{
			get { return _bWidthT; }
		}

		/// <summary>
		/// Gets the left border width
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float LeftBorderWidth
		{
			get { return _bWidthL; }
		}
	
		/// <summary>
		/// Gets the bottom border width
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float BottomBorderWidth
		{
			get { return _bWidthB; }
		}
	
		/// <summary>
		/// Gets the right border width
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float RightBorderWidth
		{
			get { return _bWidthR; }
		}

		#endregion

		#region Private/Internal methods

		/// <summary>
		/// Clone this item
		/// </summary>
		/// <returns></returns>
		public override CanvasItem Clone()
		{
			return new BorderItem(_border,
				_bounds.Left, _bounds.Top, _bounds.Width, _bounds.Height, _bWidthT, _bWidthL, _bWidthB, _bWidthR);
		}

		/// <summary>
		/// Returns a string representation for this object.
		/// </summary>
		public override string ToString()
		{
			if (_border == null)
				_border = new Border(); // to initialize borders in string representation
			var b = _border.ToString().Replace("\n","").Replace("\r","");
			return string.Format(CultureInfo.InvariantCulture, "BorderItem {0} Top: {1:0.0000} Left: {2:0.0000} Width: {3:0.0000} Height: {4:0.0000}",
				b, _bounds.Top, _bounds.Left, _bounds.Width, _bounds.Height);
		}
		/// <summary>
		/// Creates a new anc reads an existing instance of the <see cref="T:GrapeCity.QuaveRen.Document.Section.BorderItem"/> class
		/// </summary>
		/// <param name="reader">An instance of the BinaryReader.</param>
		/// <param name="fileVersion">Represents the version of the CanvasItem.</param>
		/// <returns>A new and reads an existing instance of the <see cref="T:GrapeCity.QuaveRen.Document.Section.BorderItem"/> class</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static BorderItem CreateRead(BinaryReader reader, short fileVersion)
		{
			var bdi = new BorderItem();
			bdi.Read(reader, fileVersion);
			return bdi;
		}

		/// <summary>
		/// Provides an alternate means to initialize attributes of an instance of
		/// the <see cref="T:GrapeCity.QuaveRen.Document.Section.BorderItem"/> class.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="fileVersion"></param>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			if (_border == null)
				_border = new Border();

			_border.Read(reader, fileVersion);

			if (fileVersion < 3)
			{
				_bounds.X = Globals.TwipsToInchesX(reader.ReadInt32());
				_bounds.Y = Globals.TwipsToInchesX(reader.ReadInt32());
				_bounds.Width = Globals.TwipsToInchesX(reader.ReadInt32()) - _bounds.X;
				_bounds.Height = Globals.TwipsToInchesX(reader.ReadInt32()) - _bounds.Y;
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

		/// <summary>
		/// Provides an alternate means to write attributes of an instance
		/// of the <see cref="T:GrapeCity.QuaveRen.Document.Section.BorderItem"/> class.
		/// </summary>
		/// <param name="writer">An instance of a BinaryWriter</param>
		/// <param name="fileVersion">Represents the version of the BorderItem.</param>
		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			//write the polymorphic data to the file
			base.Write(writer, fileVersion);

			if (_border == null)
				_border = new Border();

			_border.Write(writer, fileVersion);

			if (fileVersion < 3)
			{
				writer.Write(Globals.InchesToTwipsX(_bounds.X));
				writer.Write(Globals.InchesToTwipsY(_bounds.Y));
				writer.Write(Globals.InchesToTwipsX(_bounds.Right));
				writer.Write(Globals.InchesToTwipsY(_bounds.Bottom));
			}
			else
			{
				writer.Write(_bounds.X);
				writer.Write(_bounds.Y);
				writer.Write(_bounds.Width);
				writer.Write(_bounds.Height);
                if(fileVersion > 4){
                    writer.Write(_bWidthT);
                    writer.Write(_bWidthL);
                    writer.Write(_bWidthB);
                    writer.Write(_bWidthR);
                }
			}
		}

		#endregion

		#region Fields

		private Border _border;
		private float _bWidthT;
		private float _bWidthL;
		private float _bWidthB;
		private float _bWidthR;
		private RectangleF _bounds = RectangleF.Empty;

		#endregion
	}
}
