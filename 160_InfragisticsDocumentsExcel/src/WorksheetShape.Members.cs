using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Infragistics.Documents.Excel.Serialization.BIFF8.EscherRecords;
using Infragistics.Documents.OfficeOpenXml.Core;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// A shape on a sheet: it is anchored to the cell under its top left corner and the cell
	/// under its bottom right corner, each with an offset in twips into the cell, so it moves
	/// and stretches with its cells.
	/// </summary>
	public abstract partial class WorksheetShape : IChangeInfoContext
	{
		#region Member Variables

		private IWorksheetShapeOwner _owner;
		private Sheet _sheet;
		private WorksheetCellAddress _topLeftCornerCell;
		private Point _topLeftCornerOffset;
		private WorksheetCellAddress _bottomRightCornerCell = new WorksheetCellAddress(0, 0);
		private Point _bottomRightCornerOffset;
		private uint _shapeId;

		#endregion // Member Variables

		#region Constructors

		internal WorksheetShape()
		{
		}

		internal WorksheetShape(bool initializeDefaults)
		{
			if (initializeDefaults)
				this.InitializeDefaults();
		}

		/// <summary>A shape in the place of another, such as a known shape for one that was read as unknown.</summary>
		internal WorksheetShape(WorksheetShape shape)
		{
			_topLeftCornerCell = shape._topLeftCornerCell;
			_topLeftCornerOffset = shape._topLeftCornerOffset;
			_bottomRightCornerCell = shape._bottomRightCornerCell;
			_bottomRightCornerOffset = shape._bottomRightCornerOffset;
			_shapeId = shape._shapeId;
			this.CalloutRule = shape.CalloutRule;
		}

		#endregion // Constructors

		#region Kind of shape

		/// <summary>Hands the shape to the visitor's method for its kind.</summary>
		internal abstract TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument = default(TArg));

		/// <summary>The shape type of the 97-2003 format; null where it has none.</summary>
		internal virtual ShapeType? Type2003 { get { return null; } }

		/// <summary>The preset geometry of the Open XML formats; null where it has none.</summary>
		internal virtual ST_ShapeType? Type2007 { get { return null; } }

		internal virtual bool IsConnector { get { return false; } }

		internal virtual bool HasFillAndOutlineInitially { get { return true; } }

		internal virtual bool CanBeAddedToShapesCollection { get { return true; } }

		/// <summary>Gives a new shape the settings Excel gives one drawn by the user.</summary>
		internal virtual void InitializeDefaults()
		{
		}

		/// <summary>Refuses a flip or rotation the shape can't take.</summary>
		internal virtual void VerifyOrientationChange()
		{
		}

		/// <summary>Drops the data kept only to write the shape back as it was read.</summary>
		public virtual void ClearUnknownData()
		{
		}

		/// <summary>The preset geometry of a shape type of the 97-2003 format: the same shape by its Open XML name.</summary>
		internal static ST_ShapeType? ConvertShapeType(ShapeType shapeType)
		{
			switch (shapeType)
			{
				case ShapeType.Diamond: return ST_ShapeType.diamond;
				case ShapeType.Ellipse: return ST_ShapeType.ellipse;
				case ShapeType.Heart: return ST_ShapeType.heart;
				case ShapeType.IrregularSeal1: return ST_ShapeType.irregularSeal1;
				case ShapeType.IrregularSeal2: return ST_ShapeType.irregularSeal2;
				case ShapeType.LightningBolt: return ST_ShapeType.lightningBolt;
				case ShapeType.Line: return ST_ShapeType.line;
				case ShapeType.Pentagon: return ST_ShapeType.pentagon;
				case ShapeType.Rectangle: return ST_ShapeType.rect;
				case ShapeType.RightTriangle: return ST_ShapeType.rtTriangle;
				case ShapeType.StraightConnector1: return ST_ShapeType.straightConnector1;
				default: return null;
			}
		}

		#endregion // Kind of shape

		#region Owner

		/// <summary>The sheet the shape is on; null while it is on none.</summary>
		public virtual Sheet Sheet { get { return _sheet; } }

		public Workbook Workbook { get { return _sheet != null ? _sheet.Workbook : null; } }

		internal Worksheet Worksheet { get { return _sheet as Worksheet; } }

		internal IWorksheetShapeOwner Owner { get { return _owner; } }

		/// <summary>The number of the shape among the shapes of its workbook's drawings.</summary>
		internal uint ShapeId
		{
			get { return _shapeId; }
			set { _shapeId = value; }
		}

		/// <summary>The callout rule record kept for the shape, as the 97-2003 format writes it.</summary>
		internal IEscherRecord CalloutRule { get; set; }

		/// <summary>The subrecords of the shape's OBJ record, as the 97-2003 format writes them.</summary>
		internal Serialization.BIFF8.OBJRecords.Obj Obj { get; set; }

		/// <summary>The shapes inside the shape; null for a shape that holds none.</summary>
		internal virtual WorksheetShapeCollection ShapesInternal { get { return null; } }

		internal virtual void OnAddedToCollection(IWorksheetShapeOwner owner, Sheet sheet)
		{
			_owner = owner;
			this.OnSheetChanged(sheet);
		}

		internal virtual void OnRemovedFromCollection()
		{
			_owner = null;
			this.OnSheetChanged(null);
		}

		// The shapes inside a group are on the group's sheet.
		private void OnSheetChanged(Sheet sheet)
		{
			_sheet = sheet;
			WorksheetShapeCollection shapes = this.ShapesInternal;
			if (shapes != null)
				shapes.EnumerateShapes(shape => shape._sheet = sheet);
		}

		Workbook IWorkbookProvider.Workbook { get { return this.Workbook; } }

		Sheet ISheetProvider.Sheet { get { return this.Sheet; } }

		object IChangeInfoContext.Source { get { return this; } }

		#endregion // Owner

		#region Drawing properties of the 97-2003 format

		private List<PropertyTableBase.PropertyValue> _drawingProperties1;

		/// <summary>The entries of the shape's first property table, as its fill and outline write them.</summary>
		internal List<PropertyTableBase.PropertyValue> DrawingProperties1
		{
			get
			{
				if (_drawingProperties1 == null)
					_drawingProperties1 = new List<PropertyTableBase.PropertyValue>();

				return _drawingProperties1;
			}
		}

		/// <summary>
		/// Adds the color entry (red in the low byte, then green and blue) and the opacity entry
		/// (16.16 fixed point, 1.0 opaque) of the color to <see cref="DrawingProperties1"/>.
		/// </summary>
		internal void PopulateColorProperties(WorkbookColorInfo colorInfo, PropertyType colorProperty, PropertyType opacityProperty)
		{
			Color color = colorInfo.GetResolvedColor(this.Workbook);
			uint colorValue = (uint)(color.R | (color.G << 8) | (color.B << 16));
			this.DrawingProperties1.Add(new PropertyTableBase.PropertyValue(colorProperty, colorValue));
			this.DrawingProperties1.Add(new PropertyTableBase.PropertyValue(opacityProperty, (uint)(color.A * 0x10000 / 255)));
		}

		#endregion // Drawing properties of the 97-2003 format

		#region Anchors and bounds

		/// <summary>The cell under the top left corner.</summary>
		internal WorksheetCellAddress TopLeftCornerCellInternal { get { return _topLeftCornerCell; } }

		/// <summary>The cell under the bottom right corner.</summary>
		internal WorksheetCellAddress BottomRightCornerCellInternal { get { return _bottomRightCornerCell; } }

		/// <summary>The offset of the top left corner into its cell, in twips.</summary>
		internal Point TopLeftCornerOffsetInternal { get { return _topLeftCornerOffset; } }

		/// <summary>The offset of the bottom right corner into its cell, in twips.</summary>
		internal Point BottomRightCornerOffsetInternal { get { return _bottomRightCornerOffset; } }

		/// <summary>How the shape follows its cells when they are resized or moved.</summary>
		public ShapePositioningMode PositioningMode { get; set; }

		/// <summary>The cell whose value the shape (such as a form control) is linked to; null where none.</summary>
		public WorksheetCell FormulaLinkCell { get; set; }

		/// <summary>The fill of the shape's interior; null where the shape keeps the default of its kind.</summary>
		public ShapeFill Fill { get; set; }

		/// <summary>The fill the shape is drawn and written with.</summary>
		internal ShapeFill FillResolved { get { return this.Fill; } }

		private bool _visible = true;

		/// <summary>Whether the shape is shown; a hidden shape is kept in the file but not drawn.</summary>
		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		/// <summary>Anchors the corners to the cells, keeping their offsets into the cells.</summary>
		internal void SetAnchors(WorksheetCellAddress topLeftCornerCell, WorksheetCellAddress bottomRightCornerCell)
		{
			WorksheetCellAddress oldTopLeft = _topLeftCornerCell;
			WorksheetCellAddress oldBottomRight = _bottomRightCornerCell;
			_topLeftCornerCell = topLeftCornerCell;
			_bottomRightCornerCell = bottomRightCornerCell;

			if (_owner != null)
				_owner.OnChildShapeBoundsChanged(this, oldTopLeft, oldBottomRight, false);
		}

		// The worksheet of the corner cells given before the shape is on a sheet (as a loaded shape is).
		private Worksheet _cornerCellsWorksheet;

		private Worksheet AnchorWorksheet { get { return this.Worksheet ?? _cornerCellsWorksheet; } }

		/// <summary>The cell under the top left corner; setting it keeps the corner's offset into the cell.</summary>
		public WorksheetCell TopLeftCornerCell
		{
			get { return this.GetCornerCell(_topLeftCornerCell); }
			set { this.SetAnchors(this.GetCornerCellAddress(value), _bottomRightCornerCell); }
		}

		/// <summary>The cell under the bottom right corner; setting it keeps the corner's offset into the cell.</summary>
		public WorksheetCell BottomRightCornerCell
		{
			get { return this.GetCornerCell(_bottomRightCornerCell); }
			set { this.SetAnchors(_topLeftCornerCell, this.GetCornerCellAddress(value)); }
		}

		/// <summary>Where the top left corner stands in its cell, in percent of the cell's width and height.</summary>
		public PointF TopLeftCornerPosition
		{
			get { return this.GetCornerPosition(_topLeftCornerCell, _topLeftCornerOffset); }
			set { _topLeftCornerOffset = this.GetCornerOffset(_topLeftCornerCell, value); }
		}

		/// <summary>Where the bottom right corner stands in its cell, in percent of the cell's width and height.</summary>
		public PointF BottomRightCornerPosition
		{
			get { return this.GetCornerPosition(_bottomRightCornerCell, _bottomRightCornerOffset); }
			set { _bottomRightCornerOffset = this.GetCornerOffset(_bottomRightCornerCell, value); }
		}

		private WorksheetCell GetCornerCell(WorksheetCellAddress address)
		{
			Worksheet worksheet = this.AnchorWorksheet;
			return worksheet == null || address.IsValid == false ? null : worksheet.Rows[address.RowIndex].Cells[address.ColumnIndex];
		}

		private WorksheetCellAddress GetCornerCellAddress(WorksheetCell cell)
		{
			if (cell == null)
				throw new ArgumentNullException("value");

			_cornerCellsWorksheet = cell.Worksheet;
			return new WorksheetCellAddress(cell.RowIndex, (short)cell.ColumnIndex);
		}

		// The offset in twips as percent of the cell's size; the offset itself where the cell has no size yet.
		private PointF GetCornerPosition(WorksheetCellAddress cell, Point offset)
		{
			Worksheet worksheet = this.AnchorWorksheet;
			if (worksheet == null || cell.IsValid == false)
				return new PointF(offset.X, offset.Y);

			int width = worksheet.GetColumnWidthInTwips(cell.ColumnIndex, true);
			int height = worksheet.GetRowHeightInTwips(cell.RowIndex, true);
			return new PointF(width == 0 ? 0 : 100f * offset.X / width, height == 0 ? 0 : 100f * offset.Y / height);
		}

		// The percent of the cell's size as an offset in twips (kept as it is where the size is not known).
		private Point GetCornerOffset(WorksheetCellAddress cell, PointF position)
		{
			Worksheet worksheet = this.AnchorWorksheet;
			if (worksheet == null || cell.IsValid == false)
				return Point.Round(position);

			int width = worksheet.GetColumnWidthInTwips(cell.ColumnIndex, true);
			int height = worksheet.GetRowHeightInTwips(cell.RowIndex, true);
			return new Point((int)Math.Round(width * position.X / 100), (int)Math.Round(height * position.Y / 100));
		}

		/// <summary>The shape's rectangle on its worksheet, in twips from the top left of cell A1.</summary>
		internal Rectangle GetBoundsInTwips()
		{
			Worksheet worksheet = this.Worksheet;
			if (worksheet == null)
				return new Rectangle(_topLeftCornerOffset, new Size(_bottomRightCornerOffset.X - _topLeftCornerOffset.X, _bottomRightCornerOffset.Y - _topLeftCornerOffset.Y));

			Point topLeft = GetPositionInTwips(worksheet, _topLeftCornerCell, _topLeftCornerOffset);
			Point bottomRight = GetPositionInTwips(worksheet, _bottomRightCornerCell, _bottomRightCornerOffset);
			return Rectangle.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);
		}

		/// <summary>Anchors the shape to the cells under the rectangle's corners.</summary>
		public void SetBoundsInTwips(Worksheet worksheet, Rectangle bounds, PositioningOptions options = PositioningOptions.None)
		{
			if (worksheet == null)
				throw new ArgumentNullException("worksheet");

			WorksheetCellAddress oldTopLeft = _topLeftCornerCell;
			WorksheetCellAddress oldBottomRight = _bottomRightCornerCell;

			GetAnchor(worksheet, bounds.Location, out _topLeftCornerCell, out _topLeftCornerOffset);
			GetAnchor(worksheet, new Point(bounds.Right, bounds.Bottom), out _bottomRightCornerCell, out _bottomRightCornerOffset);

			if (_owner != null)
				_owner.OnChildShapeBoundsChanged(this, oldTopLeft, oldBottomRight, false);
		}

		internal void SetBoundsInTwips(Sheet sheet, Rectangle bounds)
		{
			Worksheet worksheet = sheet as Worksheet;
			if (worksheet != null)
			{
				this.SetBoundsInTwips(worksheet, bounds, PositioningOptions.None);
				return;
			}

			// A chart sheet has no cells: the rectangle is kept as it is.
			_topLeftCornerOffset = bounds.Location;
			_bottomRightCornerOffset = new Point(bounds.Right, bounds.Bottom);
		}

		// The twips from the top left of cell A1 to the point in the cell.
		private static Point GetPositionInTwips(Worksheet worksheet, WorksheetCellAddress cell, Point offset)
		{
			if (cell.IsValid == false)
				return offset;

			int columnOffset256ths = (int)worksheet.GetColumnPosition(cell.ColumnIndex).Offset;
			int x = (int)Math.Round(worksheet.ConvertFromCharacter256thsIntHorizontal(columnOffset256ths, WorksheetColumnWidthUnit.Twip, false));
			long y = worksheet.GetRowPosition(cell.RowIndex).Offset;
			return new Point(x + offset.X, (int)y + offset.Y);
		}

		// The cell under the point and the point's offset into it.
		private static void GetAnchor(Worksheet worksheet, Point point, out WorksheetCellAddress cell, out Point offset)
		{
			WorksheetItemPosition row = worksheet.GetRowPositionFromOffset(Math.Max(0, point.Y));
			int offset256ths = worksheet.ConvertToCharacter256thsIntHorizontal(Math.Max(0, point.X), WorksheetColumnWidthUnit.Twip, false);
			WorksheetItemPosition column = worksheet.GetColumnPositionFromOffset(offset256ths);
			int columnStartTwips = (int)Math.Round(worksheet.ConvertFromCharacter256thsIntHorizontal((int)column.Offset, WorksheetColumnWidthUnit.Twip, false));

			cell = new WorksheetCellAddress(row.Index, (short)column.Index);
			offset = new Point(Math.Max(0, point.X - columnStartTwips), (int)Math.Max(0, point.Y - row.Offset));
		}

		#endregion // Anchors and bounds

		#region Shifting

		/// <summary>
		/// Finds where the anchors go with the shift. The result is deleted where the top left
		/// cell went off the worksheet.
		/// </summary>
		internal ShiftAddressResult ShiftShapeHelper(CellShiftOperation shiftOperation, Rectangle bounds, bool verifyOnly,
			out WorksheetCellAddress newTopLeftCell, out PointF newTopLeftOffset, out WorksheetCellAddress newBottomRightCell, out PointF newBottomRightOffset)
		{
			newTopLeftCell = _topLeftCornerCell;
			newBottomRightCell = _bottomRightCornerCell;
			newTopLeftOffset = _topLeftCornerOffset;
			newBottomRightOffset = _bottomRightCornerOffset;

			if (this.Worksheet != shiftOperation.Worksheet)
				return ShiftAddressResult.NoShiftResult;

			ShiftAddressResult topLeftResult = shiftOperation.ShiftCellAddress(ref newTopLeftCell);
			ShiftAddressResult bottomRightResult = shiftOperation.ShiftCellAddress(ref newBottomRightCell);

			if (topLeftResult.IsDeleted)
				return topLeftResult;

			// A corner on deleted cells stays where the cells were.
			if (bottomRightResult.IsDeleted)
				newBottomRightCell = _bottomRightCornerCell;

			if (topLeftResult.DidShift || bottomRightResult.DidShift)
				return ShiftAddressResult.DidShiftResult;

			return ShiftAddressResult.NoShiftResult;
		}

		/// <summary>Moves the anchors with a shift of cells.</summary>
		internal ShiftAddressResult ShiftShape(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride, Dictionary<WorksheetShape, Rectangle> preShiftShapeBounds)
		{
			Rectangle bounds;
			if (preShiftShapeBounds == null || preShiftShapeBounds.TryGetValue(this, out bounds) == false)
				bounds = this.GetBoundsInTwips();

			WorksheetCellAddress topLeft, bottomRight;
			PointF topLeftOffset, bottomRightOffset;
			ShiftAddressResult result = this.ShiftShapeHelper(shiftOperation, bounds, false, out topLeft, out topLeftOffset, out bottomRight, out bottomRightOffset);
			if (result.DidShift == false || result.IsDeleted)
				return result;

			WorksheetCellAddress oldTopLeft = _topLeftCornerCell;
			WorksheetCellAddress oldBottomRight = _bottomRightCornerCell;
			_topLeftCornerCell = topLeft;
			_bottomRightCornerCell = bottomRight;

			if (_owner != null)
				_owner.OnChildShapeBoundsChanged(this, oldTopLeft, oldBottomRight, false);

			return result;
		}

		/// <summary>
		/// A shape whose cells are all about to be deleted is taken off its sheet; true where it
		/// was.
		/// </summary>
		internal bool OnBeforeShift(CellShiftOperation shiftOperation, WorksheetRegionAddress deletedRegionAddress)
		{
			if (this.Worksheet != shiftOperation.Worksheet)
				return false;

			WorksheetRegionAddress shapeAddress = new WorksheetRegionAddress(_topLeftCornerCell, _bottomRightCornerCell);
			if (deletedRegionAddress.Contains(shapeAddress) == false || _owner == null)
				return false;

			_owner.Shapes.Remove(this);
			return true;
		}

		#endregion // Shifting
	}

	/// <summary>A shape that shows text.</summary>
	public abstract partial class WorksheetShapeWithText : WorksheetShape
	{
		private FormattedString _text;

		internal WorksheetShapeWithText()
		{
		}

		internal WorksheetShapeWithText(bool initializeDefaults)
			: base(initializeDefaults)
		{
		}

		internal WorksheetShapeWithText(WorksheetShape shape)
			: base(shape)
		{
			WorksheetShapeWithText shapeWithText = shape as WorksheetShapeWithText;
			if (shapeWithText != null)
				_text = shapeWithText._text;
		}

		/// <summary>The text of the shape; null for none.</summary>
		public FormattedString Text
		{
			get { return _text; }
			set
			{
				if (_text != null)
					_text.SetSheet(null);

				_text = value;
				if (_text != null)
					_text.SetSheet(this.Sheet);
			}
		}
	}

	/// <summary>A shape that holds other shapes, which move with it.</summary>
	public abstract partial class WorksheetShapeGroupBase : WorksheetShape, IWorksheetShapeOwner
	{
		private WorksheetShapeCollection _shapes;

		internal WorksheetShapeGroupBase()
		{
		}

		internal WorksheetShapeGroupBase(bool initializeDefaults)
			: base(initializeDefaults)
		{
		}

		internal WorksheetShapeGroupBase(WorksheetShape shape)
			: base(shape)
		{
		}

		/// <summary>The shapes of the group.</summary>
		public WorksheetShapeCollection Shapes
		{
			get
			{
				if (_shapes == null)
					_shapes = new WorksheetShapeCollection(this);
				return _shapes;
			}
		}

		internal override WorksheetShapeCollection ShapesInternal { get { return _shapes; } }

		/// <summary>The shape of the number in the group, at any depth, and the collection that holds it.</summary>
		internal WorksheetShape GetShapeById(uint shapeId, out WorksheetShapeCollection ownerCollection)
		{
			return Worksheet.GetShapeById(_shapes, shapeId, out ownerCollection);
		}

		/// <summary>Adds the callout rules of the group's shapes, at any depth.</summary>
		internal void GetSolverRecords(List<IEscherRecord> records)
		{
			Worksheet.GetSolverRecords(_shapes, records);
		}

		bool IWorksheetShapeOwner.AreChildrenTopMost { get { return false; } }

		WorksheetShapeCollection IWorksheetShapeOwner.Shapes { get { return this.Shapes; } }

		void IWorksheetShapeOwner.OnChildShapeBoundsChanged(WorksheetShape childShape, WorksheetCellAddress oldTopLeftCell, WorksheetCellAddress oldBottomRightCell, bool isNotifyOnly)
		{
		}

		void IWorksheetShapeOwner.OnShapeAdded(WorksheetShape shape)
		{
		}

		void IWorksheetShapeOwner.OnShapeRemoved(WorksheetShape shape)
		{
		}
	}

	/// <summary>How a shape moves and sizes with its cells.</summary>
	public enum PositioningOptions
	{
		None,
	}

	/// <summary>The shapes of a sheet or of a group, in drawing order.</summary>
	public class WorksheetShapeCollection : IEnumerable<WorksheetShape>
	{
		private readonly IWorksheetShapeOwner _owner;
		private readonly List<WorksheetShape> _shapes = new List<WorksheetShape>();

		internal WorksheetShapeCollection(IWorksheetShapeOwner owner)
		{
			_owner = owner;
		}

		public int Count { get { return _shapes.Count; } }

		public WorksheetShape this[int index] { get { return _shapes[index]; } }

		private Sheet OwnerSheet
		{
			get
			{
				Sheet sheet = _owner as Sheet;
				if (sheet != null)
					return sheet;

				WorksheetShape shape = _owner as WorksheetShape;
				return shape != null ? shape.Sheet : null;
			}
		}

		/// <summary>Adds the shape, which may not be on another sheet or group.</summary>
		public void Add(WorksheetShape shape)
		{
			if (shape == null)
				throw new ArgumentNullException("shape");

			if (shape.Owner != null)
				throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ShapeInAnotherCollection"));

			if (shape.CanBeAddedToShapesCollection == false)
				throw new InvalidOperationException(Utilities.GetString("LE_InvalidOperationException_ShapeCantBeAdded"));

			_shapes.Add(shape);
			shape.OnAddedToCollection(_owner, this.OwnerSheet);
			_owner.OnShapeAdded(shape);
		}

		/// <summary>Adds a chart of the type over the rectangle, in twips.</summary>
		public WorksheetChart AddChart(Charts.ChartType chartType, Rectangle bounds)
		{
			Sheet sheet = this.OwnerSheet;
			if (sheet != null && sheet.Workbook != null)
				sheet.Workbook.VerifyChartSupport();

			WorksheetChart chart = new WorksheetChart();
			chart.SetBoundsInTwips(sheet, bounds);
			this.Add(chart);
			chart.ChartType = chartType;
			return chart;
		}

		/// <summary>Removes the shapes a loaded file left without cells to stand on.</summary>
		internal void RemoveInvalidShapes()
		{
			for (int i = _shapes.Count - 1; i >= 0; i--)
			{
				WorksheetShape shape = _shapes[i];
				if (shape.TopLeftCornerCellInternal.IsValid == false || shape.BottomRightCornerCellInternal.IsValid == false)
					this.Remove(shape);
			}
		}

		public bool Remove(WorksheetShape shape)
		{
			if (_shapes.Remove(shape) == false)
				return false;

			_owner.OnShapeRemoved(shape);
			shape.OnRemovedFromCollection();
			return true;
		}

		/// <summary>Drops the pivot charts of the collection, with the pivot tables they showed.</summary>
		internal void ClearPivotTableData()
		{
			foreach (WorksheetShape shape in _shapes.ToArray())
			{
				WorksheetChart chart = shape as WorksheetChart;
				if (chart != null && chart.IsPivotChart)
					this.Remove(chart);
			}
		}

		/// <summary>Calls back with each shape, those inside groups included.</summary>
		internal void EnumerateShapes(Action<WorksheetShape> callback)
		{
			foreach (WorksheetShape shape in _shapes.ToArray())
			{
				callback(shape);
				if (shape.ShapesInternal != null)
					shape.ShapesInternal.EnumerateShapes(callback);
			}
		}

		/// <summary>The charts of the collection follow a shift of cells their formulas read.</summary>
		internal void OnShiftRegion(CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride)
		{
			foreach (WorksheetShape shape in _shapes.ToArray())
			{
				Charts.IChartObject chart = shape as Charts.IChartObject;
				if (chart != null)
					chart.OnShiftRegion((owner, oldValue) => { }, shiftOperation, operationOverride);

				if (shape.ShapesInternal != null)
					shape.ShapesInternal.OnShiftRegion(shiftOperation, operationOverride);
			}
		}

		public IEnumerator<WorksheetShape> GetEnumerator()
		{
			return _shapes.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}

	/// <summary>
	/// The items of a worksheet (such as shapes) by the cells they cover, so items over a region
	/// can be found without looking at all of them.
	/// </summary>
	internal sealed class RegionLookupTable<T> where T : class
	{
		private readonly Dictionary<T, List<WorksheetRegionAddress>> _items = new Dictionary<T, List<WorksheetRegionAddress>>();

		internal RegionLookupTable(Worksheet worksheet)
		{
		}

		internal void Add(short firstColumn, int firstRow, short lastColumn, int lastRow, T item)
		{
			List<WorksheetRegionAddress> addresses;
			if (_items.TryGetValue(item, out addresses) == false)
			{
				addresses = new List<WorksheetRegionAddress>(1);
				_items.Add(item, addresses);
			}
			addresses.Add(CreateAddress(firstColumn, firstRow, lastColumn, lastRow));
		}

		internal void Remove(short firstColumn, int firstRow, short lastColumn, int lastRow, T item)
		{
			List<WorksheetRegionAddress> addresses;
			if (_items.TryGetValue(item, out addresses) == false)
				return;

			addresses.Remove(CreateAddress(firstColumn, firstRow, lastColumn, lastRow));
			if (addresses.Count == 0)
				_items.Remove(item);
		}

		private static WorksheetRegionAddress CreateAddress(short firstColumn, int firstRow, short lastColumn, int lastRow)
		{
			return new WorksheetRegionAddress(Math.Min(firstRow, lastRow), Math.Max(firstRow, lastRow),
				Math.Min(firstColumn, lastColumn), Math.Max(firstColumn, lastColumn));
		}
	}
}

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// The comment of a cell: a text box shown beside its cell. It moves with its cell and is
	/// deleted with it.
	/// </summary>
	public class WorksheetCellComment : WorksheetShapeWithText
	{
		private WorksheetCell _cell;
		private WorksheetCellAddress _cellAddressSnapshot;
		private WorksheetCellAddress _topLeftCornerCellSnapshot;
		private WorksheetCellAddress _bottomRightCornerCellSnapshot;

		public WorksheetCellComment()
		{
		}

		internal override TResult Accept<TArg, TResult>(IWorksheetShapeVisitor<TArg, TResult> visitor, TArg argument = default(TArg))
		{
			return visitor.VisitWorksheetCellComment(this, argument);
		}

		/// <summary>The cell the comment belongs to; null once the cell was deleted.</summary>
		public WorksheetCell Cell
		{
			get { return _cell; }
			internal set { _cell = value; }
		}

		/// <summary>The cell's address when the position was last kept, before a shift.</summary>
		internal WorksheetCellAddress CellAddressSnapshot { get { return _cellAddressSnapshot; } }

		internal WorksheetCellAddress TopLeftCornerCellSnapshot { get { return _topLeftCornerCellSnapshot; } }

		internal WorksheetCellAddress BottomRightCornerCellSnapshot { get { return _bottomRightCornerCellSnapshot; } }

		/// <summary>Keeps where the comment and its cell are, to put it back there after an undone shift.</summary>
		internal void SnapshotPosition()
		{
			_cellAddressSnapshot = _cell != null ? _cell.Address : WorksheetCellAddress.InvalidReference;
			_topLeftCornerCellSnapshot = this.TopLeftCornerCellInternal;
			_bottomRightCornerCellSnapshot = this.BottomRightCornerCellInternal;
		}

		/// <summary>Ties the comment to the cell again, anchored where it was.</summary>
		internal void ReinitializeAnchors(WorksheetCell cell, WorksheetCellAddress topLeftCornerCell, WorksheetCellAddress bottomRightCornerCell)
		{
			_cell = cell;
			this.SetAnchors(topLeftCornerCell, bottomRightCornerCell);
		}
	}
}

namespace Infragistics.Documents.Excel
{
	/// <summary>How a shape follows the cells under it.</summary>
	public enum ShapePositioningMode
	{
		/// <summary>The shape moves and stretches with its cells.</summary>
		MoveAndSizeWithCells,

		/// <summary>The shape moves with its top left cell and keeps its size.</summary>
		MoveWithCells,

		/// <summary>The shape stays where it is.</summary>
		DontMoveOrSizeWithCells,
	}
}
