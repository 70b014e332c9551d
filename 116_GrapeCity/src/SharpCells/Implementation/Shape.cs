/*
 * Abstract base for drawing shapes. It anchors a shape from a first row and column to a last row
 * and column, with an offset inside each edge cell, and carries a shape id and type.
 */
using System;

namespace GrapeCity.SharpCells.Implementation
{
	internal abstract class Shape : ICloneable
	{
		private int firstRow;
		private int leftInCell;
		private int firstColumn;
		private int topInCell;
		private int lastRow;
		private int bottomInCell;
		private int lastColumn;
		private int rightInCell;
		/// <summary>
		/// These are public fields, not properties; IsPicture starts true for every shape.
		/// </summary>
		public bool IsPicture = true;
		public ShapeType ShapeType;
		private int shapeId;

		/// <summary>
		/// Each subclass supplies its own copy; the image and line shapes build a new object from
		/// the source.
		/// </summary>
		public abstract object Clone();
		
		/// <summary>
		/// The anchor and id properties are virtual, so a subclass can override how they are
		/// stored.
		/// </summary>
		public virtual int FirstRow
		{
			get { return firstRow; }
			set { firstRow = value; }
		}

		public virtual int LeftInCell
		{
			get { return leftInCell; }
			set { leftInCell = value; }
		}

		public virtual int FirstColumn
		{
			get { return firstColumn; }
			set { firstColumn = value; }
		}

		public virtual int TopInCell
		{
			get { return topInCell; }
			set { topInCell = value; }
		}

		public virtual int LastRow
		{
			get { return lastRow; }
			set { lastRow = value; }
		}

		public virtual int BottomInCell
		{
			get { return bottomInCell; }
			set { bottomInCell = value; }
		}

		public virtual int LastColumn
		{
			get { return lastColumn; }
			set { lastColumn = value; }
		}

		public virtual int RightInCell
		{
			get { return rightInCell; }
			set { rightInCell = value; }
		}

		public virtual int ShapeId
		{
			get { return shapeId; }
			set { shapeId = value; }
		}
	}
}
