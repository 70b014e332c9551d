/*
 * Represents a chart as a drawing object on a worksheet. When the workbook enables its chart
 * engine, a factory creates an associated graphic, and painting, import, paste and undo are passed
 * to it; without one, the chart loads its own title and plot area bindings and paints itself. It
 * also owns a z-ordered array of user shapes drawn over the chart. Name and id dictionaries are
 * kept in step with that array, and InsertShape, AddToLookup and Remove update all three together.
 * Shapes arrive from a user-shapes drawing part on import, or are adopted from a worksheet drawing
 * or a pasted chart, where AdoptShapes turns their positions into fractions of the chart's size.
 * Lookup updates do nothing while WorksheetDrawing is null.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class ChartObject : GraphicObject, IChartObject, IDrawingObject, IShapeRange, IShapeBase, ICompositeShape, ISheet, IShapes, IChart, ICellRangeDataSourceOwner<NumberValue>, ICellRangeDataSourceOwner<Charts.Data.StringValue>, ICellRangeDataSourceOwner<double>, IChartGroups
	{
		#region constants
		internal const double DEFAULT_DEPTH = 80.0;
		const int DefaultWidth = 480;
		const int DefaultHeight = 288;
		/// <summary>
		/// Margin that AddUserShapesFromDrawing passes to AdoptShapes, so adopted shapes sit this
		/// far in from the chart's left and top edges.
		/// </summary>
		const int DefaultPadding = 5;
		const int DefaultLabelOffset = 10;
		#endregion

		#region fields
		/// <summary>
		/// Index of user shapes and their group children by name. AddToLookup and RemoveFromLookup
		/// keep it in step with shapesById, and Rename checks new names against it.
		/// </summary>
		Dictionary<string, DrawingObject> shapesByName;
		Dictionary<uint, DrawingObject> shapesById;
		/// <summary>
		/// When set, this object passes painting, import, paste and undo to it and skips its own
		/// title and plot area bindings. When null, the chart paints itself.
		/// </summary>
		IGraphicAssociatedObject associatedGraphic;


		#region internal
		internal bool _date1904;
		internal string _lang;
		internal bool _roundedCorners;
		internal int _style;
		internal ChartProtection _protection;
		/// <summary>
		/// Shapes drawn over the chart in z-order. Remove uses a shape's ZOrder as its index here,
		/// so each ZOrder must equal its position.
		/// </summary>
		internal DynamicArray<Shape> _userShapes;
		#endregion

		#endregion //fields

		#region properties

		internal const double OrientationVertical = -4166;

		public Placement Anchor
		{
			get { return _anchor; }
		}

		/// <summary>The chart part's relationship id the frame read it from (GraphicFrame's import).</summary>
		internal object Data { get; set; }

		#endregion

		private protected Font DefaultFont
		{
			// Walks from the drawing through its worksheet to the workbook's normal style, so
			// WorksheetDrawing and its Worksheet must be set.
			get { return WorksheetDrawing.Worksheet._workbook._styles.GetNormalStyleRef()._font; }
		}

		internal override bool RequireCompatibleBitmap
		{
			get
			{
				// Without an associated graphic, a compatible bitmap is always requested.
				if (associatedGraphic == null)
					return true;
				return base.RequireCompatibleBitmap;
			}
		}

		IShapeRange IChartObject.ShapeRange
		{
			get
			{
				// Returns null rather than an empty range when there are no user shapes.
				if (_userShapes._size == 0)
				{
					return null;
				}
				else
				{
					// A backing array whose length equals Length is passed as is; otherwise the
					// first Length items are copied into an array of exactly that size.
					if (_userShapes._innerArray.Length == _userShapes.Length)
						return new ShapeRangeImpl(WorksheetDrawing, 0, _userShapes._innerArray);

					Shape[] array = new Shape[_userShapes.Length];
					for (int i = 0, len = _userShapes.Length; i < len; i++)
						array[i] = _userShapes._innerArray[i];

					return new ShapeRangeImpl(WorksheetDrawing, 0, array);
				}
			}
		}



		internal override DrawingObject Copy(WorksheetDrawing targetWorksheetDrawing)
		{
			// The associated graphic is cloned and pointed back at the new chart. Each user shape
			// is copied for the target drawing and inserted, so it gets a z-order and lookup
			// entries before CopyTo runs.
			ChartObject chartObject = (ChartObject)CreateInstance();
			if (associatedGraphic != null)
			{
				chartObject.associatedGraphic = associatedGraphic.Clone();
				chartObject.associatedGraphic.GraphicObject = chartObject;
			}

			for (int i = _userShapes._size, j = 0; j < i; j++)
			{
				Shape shape = (Shape)_userShapes._innerArray[j].Copy(targetWorksheetDrawing);
				chartObject.InsertShape(shape);
			}
			CopyTo(chartObject);

			return chartObject;
		}

		internal override ShapeType ShapeType
		{
			get { return ShapeType.Chart; }
		}

		#region Constructors
		internal ChartObject()
		{
			// Starts with no user shapes, empty lookups, default protection and a new plot area.
			// Only visible cells are plotted, blanks are shown as zero, and data labels over the
			// maximum are shown.
			_userShapes = new DynamicArray<Shape>(0);
			shapesByName = new Dictionary<string, DrawingObject>();
			shapesById = new Dictionary<uint, DrawingObject>();
			_protection = ChartProtection.Default;
			_plotArea = CreatePlotArea();
			plotVisibleOnly = true;
			displayBlanksAs = DisplayBlanksAs.Zero;
			showDataLabelsOverMax = true;
			pivotFormats = new DynamicArray<PivotFormat>(0);
		}

		internal ChartObject(PlotArea plotArea) : this()
		{
 
		}


		#endregion

		#region Public Properties

		internal bool DisplayHidden
		{
			get
			{
				// Inverse of plotVisibleOnly, so hidden cells count only when that flag is
				// cleared.
				return !plotVisibleOnly;
			}
		}

		internal DisplayBlanksAs DisplayBlanksAs
		{
			get
			{
				return displayBlanksAs;
			}
			set
			{
				displayBlanksAs = value;
			}
		}

		internal bool ShowNaAsEmpty
		{
			get
			{
				return dispNaAsBlank;
			}
		}

		IWorkbook ISheet.Workbook
		{
			// Null when the chart has no drawing or the drawing has no worksheet.
			get { return WorksheetDrawing?.Worksheet?._workbook; }
		}

		#endregion

		internal override string GetExportUri(ExportContext context)
		{
			// Clipboard exports, calls without a context and charts without an associated graphic
			// report the DrawingML chart namespace; otherwise the associated graphic chooses.
			if (context == null || context.Clipboard || AssociatedObject == null)
				return "http://schemas.openxmlformats.org/drawingml/2006/chart";
			else
				return AssociatedObject.GetExportUri(context);
		}

		internal void InitChart(Worksheet worksheet)
		{
			// The associated graphic is created only when the chart engine feature is on. The
			// factory may return null, which leaves the chart painting itself.
			if (worksheet._workbook.CompatibleFeatures.ChartEngine)
			{
				associatedGraphic = worksheet._workbookSet._factory.CreateEmptyChart();
				if (associatedGraphic != null)
				{
					associatedGraphic.GraphicObject = this;
				}
			}

			// A chart on a chart sheet is made free floating in both its anchor and its placement.
			if (worksheet.Type == _WorksheetType.Chart)
			{
				_anchor = Placement.FreeFloating;
				_placement = Placement.FreeFloating;
			}
		}

		protected internal override void LoadFormulaBindings(bool updateText)
		{
			// User shapes always reload their bindings. Title and plot area bindings load here
			// only without an associated graphic, and the category data direction is updated after
			// the plot area's bindings are loaded.
			for (int i = _userShapes._size, j = 0; j < i; j++)
				_userShapes._innerArray[j].LoadFormulaBindings(updateText);

			if (!HasAssociatedObject)
			{
				var workbook = Worksheet.Workbook;
				_title?.LoadFormulaBindings(workbook, this);
				_plotArea.LoadFormulaBindings(workbook, this);
				_plotArea.UpdateCategoryDataDirection(this);
			}
		}

		#region internal methond
		#region WorksheetDrawing methord

		internal Picture CropPicture(Picture picture)
		{
			// Works on a clone that gets its own WorksheetDrawing on the same worksheet and is
			// parented to this chart.
			Picture cprt = (Picture)picture.Clone();

			var workSheet = WorksheetDrawing.Worksheet;
			cprt.WorksheetDrawing = new WorksheetDrawing(workSheet);
			cprt._parent = this;

			ShapeEditingData editingData = WorksheetDrawing.ShapeEditingData;
			Rectangle curRect = WorksheetDrawing.GetRectangle(null, this, 1, 1, true);
			// A picture inside a group carries its flips and rotation onto the clone, and its
			// rectangle is recomputed from the chart's rectangle before the anchor points are set.
			if (picture._parent is GroupShape) 
			{
				ShapeProperties props = cprt.ShapeProperties;
				props._transform2D._flipH = picture.HorizontalFlip;
				props._transform2D._flipV = picture.VerticalFlip;
				props._transform2D.Rotation = picture.Rotation;
				Rectangle newRect = CalculateRect(null, picture, curRect, 1);

				// Except on a chart sheet, the chart's position is subtracted so the rectangle
				// becomes relative to the chart.
				if (workSheet.Type != _WorksheetType.Chart)
					newRect.Offset(-curRect.X, -curRect.Y);

				WorksheetDrawing.CorrectDrawingObjectRectangle(cprt, ref newRect);
				UpdateDrawingObjectAnchorPoints(cprt, ref newRect, ref curRect, false);
			}

			Rectangle rectangle = WorksheetDrawing.GetPaintingPictureSourceImageRectangle(cprt, false);

			if (workSheet.Type != _WorksheetType.Chart)
				rectangle.Offset(-curRect.X, -curRect.Y);

			// The source image rectangle is then turned into chart-relative anchor points, which
			// the returned clone carries.
			UpdateDrawingObjectAnchorPoints(cprt, ref rectangle, ref curRect, false);

			return cprt;
		}

		internal void UpdateBounds()
		{
			// Expects the parent to be a Shape. The chart-sheet size at scale 1 becomes both the
			// frame's anchor points and the associated graphic's bounds, and the cached layout is
			// cleared afterwards.
			Shape shape = (Shape)_parent;
			WorksheetDrawing.GetBoundsForChartSheet(1, out var width, out var height);

			WorksheetDrawing.TryGetAnchorPoint(0, 0, width, height, out var affixPoint, out var affixPoint2);
			shape._startAnchorPoint = affixPoint;
			shape._endAnchorPoint = affixPoint2;
			AssociatedObject?.SetBounds(new Rectangle(0, 0, width, height));

			WorksheetDrawing.ClearCachePaintingLayout(this, true, true);
		}

		#endregion

		public IGraphicAssociatedObject AssociatedObject
		{
			get {
				return associatedGraphic;
			}
			set
			{
				// The old graphic is detached from this chart. MoveTo(null) runs only when it is
				// being replaced, not when the same object is assigned again.
				if (associatedGraphic != null)
				{
					if (associatedGraphic != value)
						associatedGraphic.MoveTo(null);
					associatedGraphic.GraphicObject = null;
				}

				associatedGraphic = value;

				if (value != null)
				{
					value.GraphicObject = this;
					// The new graphic gets bounds of the frame's size at the origin. This reads
					// WorksheetDrawing, so it must be set.
					Rectangle rectangle = WorksheetDrawing.GetRectangle(null, this, false);
					Rectangle bounds = new Rectangle(new Point(), rectangle.Size);
					associatedGraphic.SetBounds(bounds);
				}
			}
		}

		public void ImportUserShapes(PackagePart chartPackagePart, string rId, ImportContext context, Worksheet worksheet)
		{
			// Resolves the relationship target against its source URI to locate the user-shapes
			// drawing part.
			PackageRelationship rsps = chartPackagePart.GetRelationship(rId);
			PackagePart drawingPart = chartPackagePart.Package.GetExistingPart(PackUriHelper.ResolvePartUri(rsps.SourceUri, new Uri(rsps.TargetUri, UriKind.RelativeOrAbsolute)));

			ImportUserShapesFromDrawingPart(drawingPart, context, worksheet);
		}

		internal void ImportUserShapesFromDrawingPart(PackagePart userShapesDrawingPart, ImportContext context, Worksheet worksheet)
		{
			// Sets context.Worksheet as a side effect, then loads the part into a WorksheetDrawing
			// that has no worksheet.
			PackagePartReader<WorksheetDrawing> worksheetDrawingReader = context._xlsxReader.GetPackagePartReader<WorksheetDrawing>();
			context.Worksheet = worksheet;

			WorksheetDrawing userShapesDrawing = worksheetDrawingReader.Load(userShapesDrawingPart, context, new WorksheetDrawing(null));
			// A null or empty result leaves the current user shapes as they are. Otherwise the
			// array is replaced by one sized for the loaded shapes, and each shape is inserted in
			// order.
			if (userShapesDrawing != null && userShapesDrawing._shapes.Length > 0)
			{
				int len = userShapesDrawing._shapes.Length;
				_userShapes = new DynamicArray<Shape>(len);
				for (int i = 0; i < len; i++)
				{
					Shape shape = userShapesDrawing._shapes._innerArray[i];
					InsertShape(shape);
				}
			}
		}

		void InsertShape(Shape shape, int index = -1)
		{
			shape._anchor = (Placement)(-1);
			shape._parent = this;

			// generate name if it is empty
			if (null != WorksheetDrawing)
			{
				string name = shape._cNvPr._name;
				// A name already in use resets the name, and the id too if the id also collides. A
				// free name resets only a colliding id. GenerateNameID then fills whatever was
				// cleared.
				if (!string.IsNullOrEmpty(name) && shapesByName.ContainsKey(name))
				{
					uint id = shape._cNvPr._id;
					shape.ResetNameId(id != 0 && shapesById.ContainsKey(id));
				}
				else
				{
					uint id = shape._cNvPr._id;
					if (id != 0 && shapesById.ContainsKey(id))
					{
						shape.ResetId();
					}
				}
				GenerateNameID(shape);
			}

			// AddToLookup skips a shape whose name is already registered.
			AddToLookup(shape);

			int current = _userShapes._size;
			// Index -1 appends, with a z-order equal to the old count. An explicit index is
			// clamped to the count, and every shape from there to the end gets its index as its
			// z-order; for example, inserting at 1 among three shapes renumbers indices 1 to 3.
			if (index == -1)
			{
				shape.SetZOrderDirect(current);
				_userShapes.Add(shape);
			}
			else
			{
				if (index > current)
				{
					index = current;
				}

				_userShapes.Insert(index, shape);
				Shape[] userShapesArray = _userShapes._innerArray;
				for (int j = index; j <= current; j++)
					userShapesArray[j].SetZOrderDirect(j);
			}

			shape.SetWorksheetDrawing(WorksheetDrawing, true);
		}

		internal void Rename(DrawingObject drawingObject, string name)
		{
			// Blank names are ignored. Legacy objects are renamed through the worksheet drawing's
			// own tables, and other objects against this chart's name dictionary.
			if (!string.IsNullOrWhiteSpace(name))
			{
				if (drawingObject.IsLegacy)
					WorksheetDrawing.Rename(drawingObject, name);
				else
					WorksheetDrawing.Rename(drawingObject, name, shapesByName);
			}
		}

		#region lookup

		internal void InitLookup()
		{
			// Rebuilds both dictionaries from scratch in z-order. A later shape whose name is
			// already taken is skipped by AddToLookup rather than renamed.
			shapesByName.Clear();
			shapesById.Clear();
			Shape[] userShapes = _userShapes._innerArray;
			for (int i = _userShapes._size, j = 0; j < i; j++)
			{
				AddToLookup(userShapes[j]);
			}
		}

		internal bool AddToLookup(Shape drawingObject)
		{
			// Returns false with no change when there is no drawing or the name is taken.
			// EnsureUniqueName must run before the adds, because Dictionary.Add throws on a
			// duplicate id. Group children are registered recursively.
			if (null == WorksheetDrawing) { return false; }

			string name = drawingObject._cNvPr._name;
			if (shapesByName.ContainsKey(name)) { return false; }

			EnsureUniqueName(drawingObject);
			shapesByName.Add(drawingObject._cNvPr._name, drawingObject);
			shapesById.Add(drawingObject._cNvPr._id, drawingObject);

			if (drawingObject is GroupShape groupShape)
			{
				Shape[] childShapes = groupShape._childShapes._innerArray;
				for (int j = groupShape._childShapes._size, k = 0; k < j; k++)
				{
					Shape childShape = childShapes[k];
					EnsureUniqueName(childShape);
					this.AddToLookup(childShape);
				}
			}

			return true;
		}

		void EnsureUniqueName(Shape shape)
		{
			// When the drawing reports a clash against either dictionary, the name and id are both
			// cleared and regenerated.
			if (WorksheetDrawing.NeedToRegenerateName(shape, shapesByName, shapesById))
			{
				shape.ResetNameId();
				GenerateNameID(shape);
			}
		}

		#endregion

		internal override void ResetNameId(bool includeId = true)
		{
			// Resets the chart first, then passes the same reset on to every user shape.
			base.ResetNameId(includeId);
			Shape[] userShapes = _userShapes._innerArray;
			for (int i = _userShapes._size, j = 0; j < i; j++)
				userShapes[j].ResetNameId(includeId);
		}

		internal override void GenerateNameID(WorksheetDrawing targetWorksheetDrawing)
		{
			// Generates the chart's own name and id, then those of every user shape for the same
			// target drawing.
			base.GenerateNameID(targetWorksheetDrawing);
			Shape[] userShapes = _userShapes._innerArray;
			for (int i = _userShapes._size, j = 0; j < i; j++)
				userShapes[j].GenerateNameID(targetWorksheetDrawing);
		}

		internal void GenerateNameID(Shape shape)
		{
			// Fills only an empty name or a zero id, so existing values are kept. Group children
			// are handled recursively.
			if (string.IsNullOrEmpty(shape._cNvPr._name))
				shape._cNvPr._name = WorksheetDrawing.GenerateDrawingUniqueName(shape);
			if (shape._cNvPr._id == 0)
				shape._cNvPr._id = WorksheetDrawing.GenerateDrawingObjectId();

			// group
			if (shape is GroupShape groupShape)
			{
				int count = groupShape._childShapes._size;
				Shape[] childShapes = groupShape._childShapes._innerArray;
				for (int k = 0; k < count; k++)
				{
					GenerateNameID(childShapes[k]);
				}
			}
		}

		internal Shape[] AddUserShapesFromDrawing(WorksheetDrawing drawing)
		{
			// Returns null for a drawing with no shapes. Otherwise the drawing's anchor points are
			// refreshed first so AdoptShapes reads current positions, and the shapes are taken out
			// with the default padding.
			int count = drawing._shapes._size;
			if (count == 0)
				return null;

			WorksheetDrawing.UpdateDrawingObjectsAnchorPointsAfterImport(drawing._drawingObjects._innerArray, drawing._drawingObjects._size);

			return AdoptShapes(ref drawing._shapes, DefaultPadding);
		}

		Shape[] AdoptShapes(ref DynamicArray<Shape> shapes, double marginSize = 0, bool keepAnchorPoint = false)
		{
			// Only shapes with no parent are adopted. EnumerateShapes has just set each group
			// child's parent to its group, so children are skipped here and travel with their
			// group.
			WorksheetDrawing sheetDrawing = WorksheetDrawing;
			Shape[] array = shapes._innerArray;
			int len = shapes._size;
			DynamicArray<Shape> list = new DynamicArray<Shape>(0);
			double num1 = double.MaxValue;
			double num2 = double.MaxValue;
			Worksheet worksheet = sheetDrawing.Worksheet;
			foreach (var s in EnumerateShapes(array, len))
			{
				if (s._parent != null)
					continue;
				// With keepAnchorPoint, as Paste uses it, shapes move with their anchor points
				// unchanged.
				if (keepAnchorPoint)
				{
					list.Add(s);
				}
				else
				{
					Transform2D transform2D = s.ShapeProperties._transform2D;
					// A shape with zero width or height gets its offset and extents recomputed
					// from its anchor points at scale 1.
					if (transform2D._extents.x == 0 || transform2D._extents.y == 0)
					{
						s.WorksheetDrawing.GetDistance(ref AnchorPoint.Origin, ref s._startAnchorPoint, out transform2D._offset.x, out transform2D._offset.y, 1, 1);
						s.WorksheetDrawing.GetDistance(ref s._startAnchorPoint, ref s._endAnchorPoint, out transform2D._extents.x, out transform2D._extents.y, 1, 1);
					}

					// This Rectangle is built from left, top, right and bottom; Width and Height
					// below are the sizes (right minus left, bottom minus top).
					Rectangle origin = new Rectangle(transform2D._offset.x, transform2D._offset.y, transform2D._offset.x + transform2D._extents.x, transform2D._offset.y + transform2D._extents.y);
					sheetDrawing.CorrectDrawingObjectRectangle(s, ref origin);
					// Rows and columns are zeroed. The start offsets take the corrected left and
					// top, and the end offsets hold the width and height for now; num1 and num2
					// track the smallest left and top seen.
					s._startAnchorPoint.Row = 0;
					s._startAnchorPoint.Column = 0;
					s._endAnchorPoint.Row = 0;
					s._endAnchorPoint.Column = 0;
					double num7 = s._startAnchorPoint.ColumnOffset = origin.X, num8 = s._startAnchorPoint.RowOffset = origin.Y;
					s._endAnchorPoint.ColumnOffset = origin.Width;
					s._endAnchorPoint.RowOffset = origin.Height;
					if (num1 > num7)
					{
						num1 = num7;
					}

					if (num2 > num8)
					{
						num2 = num8;
					}

					list.Add(s);
				}
			}

			// If nothing can be adopted, null is returned and the source array is unchanged.
			if (list._size == 0)
			{
				return null;
			}

			// Subtracting the margin from the minimum leaves the leftmost and topmost shapes
			// marginSize in from the chart's edge.
			num1 -= marginSize;
			num2 -= marginSize;
			GetMoveBounds(out var rect, out var _, false, false);
			// The chart's movable width and height; they clamp the shapes and divide their offsets
			// into fractions.
			double num3 = rect.Width, num4 = rect.Height;
			bool flag = worksheet.Type == _WorksheetType.Chart;
			Shape[] result = list.ToArray();
			len = result.Length;
			for (int i = 0; i < len; i++)
			{
				Shape shape = result[i];
				// Each shape leaves the source array before it joins this chart.
				shapes.Remove(shape);
				// On a chart sheet, control shapes go to the sheet drawing as legacy objects with
				// rows and columns 0; all other shapes become user shapes with rows and columns
				// -1.
				bool flag2 = flag && shape is ControlShape;
				if (!keepAnchorPoint)
				{
					// num5 and num6 are the shifted left and top edges. num7 and num8 add the
					// stored width and height to the shifted start. For example, with num1
					// at 95, a shape at 100 to 150 and a chart 480 wide, the left edge becomes 5,
					// the right edge 55, and the stored fractions are about 0.0104 and 0.115.
					double num5 = shape._startAnchorPoint.ColumnOffset - num1;
					double num6 = shape._startAnchorPoint.RowOffset - num2;
					double num7 = num5 + shape._endAnchorPoint.ColumnOffset;
					double num8 = num6 + shape._endAnchorPoint.RowOffset;
					// A shape overflowing the right or bottom edge slides back by the overflow,
					// not past zero, and its far edge is clamped. With a width of 480, a shape
					// from 450 to 520 ends at 410 to 480.
					if (num7 > num3)
					{
						num5 = Math.Max(0.0, num5 - (num7 - num3));
						num7 = num3;
					}

					if (num8 > num4)
					{
						num6 = Math.Max(0.0, num6 - (num8 - num4));
						num8 = num4;
					}

					shape._startAnchorPoint.ColumnOffset = num5 / num3;
					shape._startAnchorPoint.RowOffset = num6 / num4;
					shape._placement = Placement.MoveAndSize;
					if (flag2)
					{
						shape._startAnchorPoint.Row = 0;
						shape._startAnchorPoint.Column = 0;
						shape._endAnchorPoint.Row = 0;
						shape._endAnchorPoint.Column = 0;
					}
					else
					{
						shape._startAnchorPoint.Row = -1;
						shape._startAnchorPoint.Column = -1;
						shape._endAnchorPoint.Row = -1;
						shape._endAnchorPoint.Column = -1;
					}

					shape._endAnchorPoint.ColumnOffset = num7 / num3;
					shape._endAnchorPoint.RowOffset = num8 / num4;
				}

				if (flag2)
					sheetDrawing.AddLegacy(shape);
				else
					InsertShape(shape);
				// Bindings are loaded once the shape belongs to its new owner.
				shape.LoadFormulaBindings(true);
			}

			return result;
		}

		IEnumerable<Shape> EnumerateShapes(Shape[] array, int len, DrawingObject parent = null, bool checkNeighbours = true)
		{
			// Lazily yields each shape, then its group children depth first. Each yielded shape's
			// parent is set to the given parent when the shape is reached, not before.
			for (int i = 0; i < len; i++)
			{
				System.Collections.ObjectModel.Collection<Shape> list = new System.Collections.ObjectModel.Collection<Shape>
				{
					array[i]
				};

				// add neightbour
				if (checkNeighbours && parent != null)
				{
					for (int j = i + 1; j < len; j++)
					{
						Shape next = array[j];
						bool exists = false;
						foreach (Shape current in list)
						{
							if (!WorksheetDrawing.IsOutofRectangle(current, next))
							{

								exists = true;
								break;
							}

						}
						if (exists)
						{
							i = j;
							list.Add(next);
							continue;
						}

						break;
					}
				}

				foreach (Shape v in list)
				{
					if (v._parent != parent)
						v._parent = parent;
					yield return v;
					if (v is GroupShape gshape)
					{
						// Children are enumerated with their group as parent and without the
						// overlap batching.
						foreach (Shape current2 in this.EnumerateShapes(gshape._childShapes._innerArray, gshape._childShapes._size, gshape, false))
							yield return current2;
					}
				}


			}
		}

		internal bool Paste(ChartObject chartObject, out DrawingObject[] pastedShapes)
		{
			// With no associated graphic, returns false and leaves pastedShapes null. The source's
			// user shapes move over only after the graphic paste succeeds, and pastedShapes is
			// still null if the source had none.
			pastedShapes = null;
			if (associatedGraphic != null)
			{
				bool succeeded = associatedGraphic.Paste(chartObject.AssociatedObject);
				if (succeeded)
				{
					DrawingObject[] movedShapes = this.AdoptShapes(ref chartObject._userShapes, 0, true);
					pastedShapes = movedShapes;
				}
				return succeeded;
			}
			return false;
		}

		void ICompositeShape.Undo(object a)
		{
			if (a is ChartStateData stateData)
			{
				// Restores the drawing's latest name index together with the chart model. State of
				// any other type is ignored.
				WorksheetDrawing._latestDrawingObjectNameIndex = stateData.LatestDrawingObjectNameIndex;
				associatedGraphic.Undo(stateData.ChartModel);
			}
		}

		internal override void Remove(DrawingObject drawingObject)
		{
			// Legacy shapes are removed from the worksheet drawing. Other shapes are removed at
			// their ZOrder used as the array index.
			if (drawingObject is Shape shape)
			{
				if (shape.IsLegacy)
					WorksheetDrawing.Remove(shape);
				else
				{
					int current = shape.ZOrder;
					_userShapes.RemoveAt(current);
					// reset z-order for current and later shapes they are not controls
					DrawingObject[] array = _userShapes._innerArray;
					// Later shapes shift down by one, so their z-order is rewritten from the
					// removed index to the end.
					for (int len = _userShapes._size; current < len; current++)
						array[current].SetZOrderDirect(current);

					RemoveFromLookup(shape);

					// reset object content
					shape.WorksheetDrawing = null;
				}
			}
		}

		internal void RemoveFromLookup(Shape drawingObject)
		{
			// The id and group children are removed only when the name was registered, so an
			// unregistered shape leaves both dictionaries unchanged.
			string name = drawingObject._cNvPr._name;
			if (shapesByName.Remove(name))
			{
				shapesById.Remove(drawingObject._cNvPr._id);
				if (drawingObject is GroupShape groupShape)
				{
					Shape[] childShapes = groupShape._childShapes._innerArray;
					for (int j = groupShape._childShapes._size, k = 0; k < j; k++)
					{
						this.RemoveFromLookup(childShapes[k]);
					}
				}
			}
		}

		void ICompositeShape.Remove(IShape a, bool b, bool c)
		{
			// The two flags are ignored, and an argument that is not a Shape throws at the cast.
			this.Remove((Shape)a);
		}
		#endregion

		#region xlsx import/export

		internal override void Import(XmlReader reader, PackagePart packagePart, ImportContext context, Worksheet worksheet)
		{
			// Reads the optional user-shapes relationship id before the associated graphic reads
			// the element. associatedGraphic is used without a null check, so it must already be
			// set.
			string userShapeRId = reader.GetAttribute("drawingRId", "http://schemas.grapecity.com/office/spreadsheet/2018/main");
			associatedGraphic.Import(reader, packagePart, context, worksheet);
			if (!string.IsNullOrEmpty(userShapeRId))
			{
				PackageRelationship userShapeRelationship = packagePart.GetRelationship(userShapeRId);
				string targetUri = userShapeRelationship.TargetUri;
				Uri partUri = PackUriHelper.ResolvePartUri(userShapeRelationship.SourceUri, new Uri(targetUri, UriKind.RelativeOrAbsolute));
				var userShapesDrawingPart = packagePart.Package.GetPart(partUri);
				// When GetPart yields null, no user shapes are imported.
				if (userShapesDrawingPart != null)
					ImportUserShapesFromDrawingPart(userShapesDrawingPart, context, worksheet);
			}
		}

		#endregion

		#region export

		bool HasAssociatedObject
		{
			get
			{
				return associatedGraphic != null;
			}
		}

		#endregion

		#region paint

		internal override void ResetDrawingCache()
		{
			base.ResetDrawingCache();
			// Resets and drops the chart shape kept by DrawShape, so the next draw builds a new
			// one.
			if (_cachedChartShape != null)
			{
				_cachedChartShape.ResetDrawingCache();
				_cachedChartShape = null;
			}
		}

		protected internal sealed override void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
		{
			// Paints user shapes along with the chart.
			PaintContent(workbook, drawingContext, rect, true);
		}

		void PaintContent(Workbook workbook, IDrawingContext ctx, Rectangle rect, bool drawUserShapes)
		{
			// When present, the associated graphic paints in place of PaintChart; user shapes are
			// painted on top when requested.
			if (HasAssociatedObject)
			{
				associatedGraphic.PaintCore(workbook, ctx, rect);
			}
			else
			{
				PaintChart(workbook, ctx, rect);
			}
			if (drawUserShapes)
			{
				PaintUserShapes(workbook, ctx, rect);
			}
		}

		internal override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
		{
			// Builds a visual tree under a container for the parent frame, which must be a
			// GraphicFrame: the chart shape, then its border, then each user shape. Returns null
			// if no chart shape is produced.
			var chartPaintingContext = new ChartPaintingContext(this, shapeSize);
			var chartShape = PaintChartShape(workbook, drawingContext, chartPaintingContext, shapeSize);

			if (null == chartShape)
				return null;

			var shape = chartShape.GetOrDrawShape(workbook, drawingContext, shapeSize);
			// The chart and its border both span the full size from the origin.
			shape.Bounds = new Rectangle(new Point(), shapeSize);

			var parent = (GraphicFrame)_parent;
			IVisualShape visualShape = drawingContext.CreateVisualShape(parent, shapeSize);
			visualShape.AddChild(shape);

			var border = chartShape.ChartShapeBorder;
			if (null != border)
			{
				var borderShape = border.GetOrDrawShape(workbook, drawingContext, shapeSize);
				borderShape.Bounds = new Rectangle(new Point(), shapeSize);

				visualShape.AddChild(borderShape);
			}

			// Only cacheable contexts keep the chart shape; ResetDrawingCache clears it.
			if (drawingContext.Cacheable)
				_cachedChartShape = chartShape;

			int len1 = _userShapes._size;
			if (len1 > 0)
			{
				for (int i = 0; i < len1; i++)
				{
					Shape shape1 = _userShapes._innerArray[i];
					// Each user shape is placed by CalculateRect inside the full chart area at the
					// context's zoom. Shapes that produce no visual are skipped.
					Rectangle rectangle = CalculateRect(drawingContext, shape1, new Rectangle(new Point(), shapeSize), drawingContext.ZoomScale);

					IVisualShape visualShape1 = shape1.GetOrDrawShape(workbook, drawingContext, rectangle.Size);
					if (null != visualShape1)
					{
						visualShape1.Bounds = rectangle;
						visualShape.AddChild(visualShape1);
					}
				}
			}
			return visualShape;
		}

		internal CrossBetween GetCrossBetween(Axis axis)
		{
			// A category axis crosses between categories when the plot area has a data table or
			// the crossing axis is not a ValueAxis; otherwise it takes that value axis's setting.
			// Any other axis uses Midpoint.
			if (((axis is ICategoryAxis)))
			{
				if (null != _plotArea.DataTable)
					return CrossBetween.Between;

				if (!(GetAxis(axis.CrossAx) is ValueAxis val))
					return CrossBetween.Between;

				return val.CrossBetween;
			}

			return CrossBetween.Midpoint;
		}

		internal virtual Position GetDisplayPosition(ChartPaintingContext context, Axis axis)
		{
			// Asks the chart group that owns the axis where the axis is displayed.
			Chart chart = context.ChartObject.PlotArea.GetChartFromAxis(axis);
			return chart.GetAxisDisplayPosition(context, axis);
		}

		internal virtual Charts.Drawing.ChartShape CreateChartShape()
		{
			// Uses the parent frame's shape properties, falling back to a rectangle when no shape
			// type is set.
			ShapeProperties frameShapeProperties = ((GraphicFrame)_parent).ShapeProperties;
			return new Charts.Drawing.ChartShape(frameShapeProperties, frameShapeProperties._autoShapeType == AutoShapeType.Unspecified ? AutoShapeType.Rectangle : frameShapeProperties._autoShapeType);
		}
		#endregion

		#region properties

		private protected Title _title;

		bool autoTitleDeleted;

		/// <summary>
		/// 空白处理方式
		/// </summary>
		DisplayBlanksAs displayBlanksAs;
		/// <summary>
		/// Read by ShowNaAsEmpty. The constructor does not set it, so it starts false.
		/// </summary>
		bool dispNaAsBlank;
		View3D view3D;

		internal Surface _floor;
		internal Surface _sideWall;
		internal Surface _backWall;

		private protected PlotArea _plotArea;

		private protected Legend _legend;

		/// <summary>
		/// Set true by the constructor; DisplayHidden returns its inverse.
		/// </summary>
		bool plotVisibleOnly;
		bool showDataLabelsOverMax;

		DynamicArray<PivotFormat> pivotFormats;

		private protected Charts.Drawing.ChartShape _cachedChartShape;
		#endregion

		private ColorStyle appliedColorStyle;

		ChartStyle appliedStyle;

		CancelEventHandler beforeRightClick;
		EventHandler<ChartElementSelectingEventArgs> chartElementSelectingHandler;
		EventHandler<ChartElementSelectedEventArgs> chartElementSelectedHandler;
		ChartHitTestResult lastHitTest;
	}
}
