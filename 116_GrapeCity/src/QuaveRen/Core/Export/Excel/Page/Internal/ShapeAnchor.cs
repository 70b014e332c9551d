/*
 * Abstract base for a shape's cell anchor: the first and last row and column, an in-cell offset at
 * each edge and a shape id, all ints starting at 0. The properties are virtual so a subclass can
 * keep the values elsewhere, and Clone is left to subclasses.
 */
using System;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal abstract class ShapeAnchor : ICloneable
	{
		/// <summary>
		/// Public field with no initializer, so it starts at the enum's zero value.
		/// </summary>
		public SharpCells.ShapeType ShapeType;

		public abstract object Clone();

		int firstRow = 0;
		public virtual int FirstRow
		{
			get { return firstRow; }
			set { firstRow = value; }
		}

		int leftInCell = 0;
		public virtual int LeftInCell
		{
			get { return leftInCell; }
			set { leftInCell = value; }
		}

		int firstColumn = 0;
		public virtual int FirstColumn
		{
			get { return firstColumn; }
			set { firstColumn = value; }
		}

		int topInCell = 0;
		public virtual int TopInCell
		{
			get { return topInCell; }
			set { topInCell = value; }
		}

		int lastRow = 0;
		public virtual int LastRow
		{
			get { return lastRow; }
			set { lastRow = value; }
		}

		int bottomInCell = 0;
		public virtual int BottomInCell
		{
			get { return bottomInCell; }
			set { bottomInCell = value; }
		}

		int lastColumn = 0;
		public virtual int LastColumn
		{
			get { return lastColumn; }
			set { lastColumn = value; }
		}

		int rightInCell = 0;
		public virtual int RightInCell
		{
			get { return rightInCell; }
			set { rightInCell = value; }
		}

		int shapeId = 0;
		public virtual int ShapeId
		{
			get { return shapeId; }
			set { shapeId = value; }
		}

		/// <summary>
		/// Defaults to true, and nothing in this class changes it.
		/// </summary>
		public bool IsPicture = true;
	}
}
