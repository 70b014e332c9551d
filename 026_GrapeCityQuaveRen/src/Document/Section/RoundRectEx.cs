using System;
using System.Drawing;
using System.ComponentModel;
using System.Globalization;
using System.IO;
namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Horizontal and vertical radius of one corner; both are the same when built from a single
	/// radius.
	/// </summary>
	struct CornerRadius
	{
		public readonly float Width;
		public readonly float Height;

		public CornerRadius(float width, float height)
		{
			Width = width;
			Height = height;
		}
	}

	/// <summary>
	/// Implements a rectangular region with rounded corners.
	/// </summary>
	public class RoundRectEx : CanvasItem, IBordered
	{
		private float _left;
		private float _top;
		private float _width;
		private float _height;
		private CornerRadius _topLeft;
		private CornerRadius _bottomLeft;
		private CornerRadius _topRight;
		private CornerRadius _bottomRight;

		/// <summary>
		/// Used only by CreateRead; fields are filled by Read.
		/// </summary>
		private RoundRectEx() : base(CanvasType.RoundRectEx) { }
		/// <summary>
		/// Initializes a new instance of the <see cref="RoundRectEx" /> class.
		/// </summary>
		/// <param name="left">The distance from the parent's left edge to the left edge of the rectangle, in inches.</param>
		/// <param name="top">The distance from the parent's top edge to the top edge of the rectangle, in inches.</param>
		/// <param name="width">The width of the rectangle, in inches.</param>
		/// <param name="height">The height of the rectangle, in inches.</param>
		/// <param name="edgeWidth">The horizontal radius of the sector cut from the rectangle corners.</param>
		/// <param name="edgeHeight">The vertical radius of the sector cut from the rectangle corners.</param>
		public RoundRectEx(float left, float top, float width, float height, float edgeWidth, float edgeHeight) : base(CanvasType.RoundRectEx)
		{
			_left = left;
			_top = top;
			_width = width;
			_height = height;
			// All four corners share the same elliptical radius.
			_topLeft = new CornerRadius(edgeWidth, edgeHeight);
			_bottomLeft = new CornerRadius(edgeWidth, edgeHeight);
			_topRight = new CornerRadius(edgeWidth, edgeHeight);
			_bottomRight = new CornerRadius(edgeWidth, edgeHeight);
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="RoundRectEx" /> class.
		/// </summary>
		/// <param name="left">The distance from the parent's left edge to the left edge of the rectangle, in inches.</param>
		/// <param name="top">The distance from the parent's top edge to the top edge of the rectangle, in inches.</param>
		/// <param name="width">The width of the rectangle, in inches.</param>
		/// <param name="height">The height of the rectangle, in inches.</param>
		/// <param name="topLeftEdge">The radius of the sector cut from the top-left corner of the rectangle.</param>
		/// <param name="topRightEdge">The radius of the sector cut from the top-right corner of the rectangle.</param>
		/// <param name="bottomLeftEdge">The radius of the sector cut from the bottom-left corner of the rectangle.</param>
		/// <param name="bottomRightEdge">The radius of the sector cut from the bottom-right corner of the rectangle.</param>
		public RoundRectEx(float left, float top, float width, float height, float topLeftEdge, float topRightEdge, float bottomLeftEdge, float bottomRightEdge) 
			: base(CanvasType.RoundRectEx)
		{
			_left = left;
			_top = top;
			_width = width;
			_height = height;
			// Each corner is circular here: width and height are both the given radius.
			_topLeft = new CornerRadius(topLeftEdge, topLeftEdge);
			_bottomLeft = new CornerRadius(bottomLeftEdge, bottomLeftEdge);
			_topRight = new CornerRadius(topRightEdge, topRightEdge);
			_bottomRight = new CornerRadius(bottomRightEdge, bottomRightEdge);
		}

		/// <summary>
		/// Returns a copy of this instance.
		/// </summary>
		/// <returns>An identical copy of this RoundRectEx.</returns>
		public override CanvasItem Clone()
		{
			// A shallow copy is enough because every field is a float or an immutable struct.
			return (RoundRectEx) MemberwiseClone();
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// Corners appear in storage order: top-left, bottom-left, top-right, bottom-right,
			// each as width then height, which is not clockwise.
			return string.Format(CultureInfo.InvariantCulture, "RoundRectEx Left: {0:0.0000} Top: {1:0.0000} Width: {2:0.0000} Height: {3:0.0000} R1: {4:0.0000} R2: {5:0.0000} R3: {6:0.0000} R4: {7:0.0000} R5: {8:0.0000} R6: {9:0.0000} R7: {10:0.0000} R8: {11:0.0000}",
				_left, _top, _width, _height, _topLeft.Width, _topLeft.Height, _bottomLeft.Width, _bottomLeft.Height, _topRight.Width, _topRight.Height, _bottomRight.Width, _bottomRight.Height);
		}


		/// <summary>
		/// Creates a RoundRectEx from an existing stream during deserialization.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="fileVersion">The file version.</param>
		/// <returns>The RoundRectEx created.</returns>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static RoundRectEx CreateRead(BinaryReader reader, short fileVersion)
		{
			var ret = new RoundRectEx();
			ret.Read(reader, fileVersion);
			return ret;
		}

		/// <summary>
		/// Reads a drawing object from a file at the current position.
		/// </summary>
		/// <param name="reader">The object from which to read the drawing object.</param>
		/// <param name="fileVersion">Version number of the file containing the report data.</param>
		internal override void Read(BinaryReader reader, short fileVersion)
		{
			// This item exists only in version 12 and later files; older versions have no layout
			// for it.
			if (fileVersion >= 12)
			{
				_left = reader.ReadSingle();
				_top = reader.ReadSingle();
				_width = reader.ReadSingle();
				_height = reader.ReadSingle();

				// The order top-left, bottom-left, top-right, bottom-right must match Write
				// exactly.
				_topLeft = readCornerRadius(reader);
				_bottomLeft = readCornerRadius(reader);
				_topRight = readCornerRadius(reader);
				_bottomRight = readCornerRadius(reader);
			}
			else
			{
				// An older version here means a corrupt or mismatched stream, so reading stops
				// rather than misreading the following items.
				throw new NotSupportedException();
			}
		}

		internal override void Write(BinaryWriter writer, short fileVersion)
		{
			// For versions below 12 nothing is written, not even the base header, so the item is
			// absent from the older file.
			if (fileVersion >= 12)
			{
				base.Write(writer, fileVersion);
				writer.Write(_left);
				writer.Write(_top);
				writer.Write(_width);
				writer.Write(_height);
				writeCornerRadius(writer, _topLeft);
				writeCornerRadius(writer, _bottomLeft);
				writeCornerRadius(writer, _topRight);
				writeCornerRadius(writer, _bottomRight);
			}
		}

		CornerRadius readCornerRadius(BinaryReader reader)
		{
			var width = reader.ReadSingle();
			var height = reader.ReadSingle();
			return new CornerRadius(width, height);
		}

		void writeCornerRadius(BinaryWriter writer, CornerRadius radius)
		{
			writer.Write(radius.Width);
			writer.Write(radius.Height);
		}

		/// <summary>
		/// The horizontal radius of the sector removed from the top-left corner.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float TopLeftCornerWidth { get { return _topLeft.Width; } }
		/// <summary>
		/// The vertical radius of the sector removed from the top-left corner.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float TopLeftCornerHeight { get { return _topLeft.Height; } }
		/// <summary>
		/// The horizontal radius of the sector removed from the bottom-left corner.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float BottomLeftCornerWidth { get { return _bottomLeft.Width; } }
		/// <summary>
		/// The vertical radius of the sector removed from the bottom-left corner.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float BottomLeftCornerHeight { get { return _bottomLeft.Height; } }
		/// <summary>
		/// The horizontal radius of the sector removed from the top-right corner.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float TopRightCornerWidth { get { return _topRight.Width; } }
		/// <summary>
		/// The vertical radius of the sector removed from the top-right corner.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float TopRigthCornerHeight { get { return _topRight.Height; } }
		/// <summary>
		/// The horizontal radius of the sector removed from the bottom-right corner.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float BottomRightCornerWidth { get { return _bottomRight.Width; } }
		/// <summary>
		/// The vertical radius of the sector removed from the bottom-right corner.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float BottomRightCornerHeight { get { return _bottomRight.Height; } }

		/// <summary>
		/// Coordinates of the upper-left corner of the control, the distance of the control from the upper-left corner of its parent container, and the height and width of the control, in inches.
		/// </summary>
		public RectangleF Bounds { get { return new RectangleF(_left, _top, _width, _height); } }
	}
}
