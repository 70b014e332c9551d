/*
 * Manages a worksheet's drawing layer: charts, shapes, pictures, cell notes and form controls are
 * kept in DynamicArray lists, with dictionaries that look objects up by name and by id. The class
 * implements typed collection interfaces. Every form-control interface filters the single
 * _controlShapes list by control type, so its indexes are positions among controls of one type, in
 * list order. Creation methods build a shape and place it, either at an absolute position or
 * anchored to a cell, through PlaceShape or PlaceShapeInCell. They return null when feature checks
 * or placement fail. Otherwise they notify the UI manager, when one is attached, of the new shape.
 * Camera pictures take their size from the source range, and image pictures can take theirs from
 * the image data.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using GrapeCity.CalcEngine;
using GrapeCity.Native;

using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Spreadsheet.Drawing
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public partial class WorksheetDrawing : IChartObjects, IShapes, IPictures, IButtons, IDropDowns, ICheckBoxes, ISpinners, IListBoxes, IOptionButtons, IGroupBoxes, ILabels, IScrollBars, ISlicers
	{
		/// <summary>
		/// Seed for _latestLegacyObjectNameIndex, so legacy object name numbering starts at 1024
		/// rather than at zero.
		/// </summary>
		internal const uint LEGACY_OBJECT_NAME_START_INDEX = 1024;
		public const int MinimumSize = 5;
		internal const uint CONTROL_SHAPE_ID_FACTOR = 1024;

		/// <summary>
		/// On a chart sheet, element 0 is treated as the sheet's own chart; CreateCameraShape adds
		/// pictures directly to it.
		/// </summary>
		internal DynamicArray<ChartObject> _chartObjects = new DynamicArray<ChartObject>();

		private Worksheet ownerWorksheet;
		internal DynamicArray<DrawingObject> _drawingObjects = new DynamicArray<DrawingObject>();
		/// <summary>
		/// Name and id indexes over the drawing objects; FindShape and FindDrawingObject read them,
		/// and Rename re-keys the name index.
		/// </summary>
		private Dictionary<string, DrawingObject> drawingObjectsByName = new Dictionary<string, DrawingObject>();
		private Dictionary<uint, DrawingObject> drawingObjectsById = new Dictionary<uint, DrawingObject>();
		internal DynamicArray<Shape> _shapes = new DynamicArray<Shape>();
		internal DynamicArray<CellNote> _cellNotes = new DynamicArray<CellNote>();
		internal DynamicArray<Picture> _pictures = new DynamicArray<Picture>();
		internal DynamicArray<GrapeCity.Spreadsheet.FormControls.ControlShape> _controlShapes = new DynamicArray<GrapeCity.Spreadsheet.FormControls.ControlShape>();
		private RTree<DrawingObject> spatialIndex;
		private RTreeFloating<DrawingObject> floatingObjectTree;
		private DynamicArray<DrawingObject> paintingObjects;
		private Tuple<RTreeFloating<DrawingObject>, DynamicArray<DrawingObject>, Dictionary<DrawingObject, DrawingObjectState>> savedPaintingState;
		private DynamicArray<Shape> selectedShapes;
		private DynamicArray<Shape> auxiliaryShapes;
		/// <summary>
		/// Id counters start at 1, while the name index counter starts at the default of zero.
		/// </summary>
		internal uint _lastestDrawingObjectId = 1;
		internal uint _latestDrawingObjectNameIndex;
		internal uint _latestLegacyObjectNameIndex = LEGACY_OBJECT_NAME_START_INDEX;
		internal uint _minLegacyObjectId = 1;
		internal uint _lastestLegacyObjectId = 1;
		private Dictionary<DrawingObject, DrawingObjectState> drawingObjectStates;
		private int layoutVersion;
		private int hyperlinkTotal;
		private ShapeEditingData currentShapeEditing;
		/// <summary>
		/// The positional indexers read the inner arrays directly, so callers must pass an index
		/// from 0 to Count - 1.
		/// </summary>
		int IChartObjects.Count => _chartObjects._size;
		IChartObject IChartObjects.this[int index] => _chartObjects._innerArray[index];
		/// <summary>
		/// Resolves the name through FindShape, then returns the chart only if that shape is a
		/// GraphicFrame holding a ChartObject; unknown names and non-chart shapes give null.
		/// </summary>
		IChartObject IChartObjects.this[string name]
		{
			get
			{
				var shape = FindShape(name);
				if (shape is GraphicFrame graphicFrame && graphicFrame.GraphicObject is ChartObject chart) return chart;
				return null;
			}
		}
		/// <summary>
		/// Swaps a chart in place: the new chart takes the old one's slot in _chartObjects and its
		/// GraphicFrame, so list order and frame position stay unchanged. If oldChart is not
		/// listed, nothing changes. oldChart._parent must be a GraphicFrame or the cast throws.
		/// Passing removeComplete false leaves the old chart attached to the calc engine.
		/// </summary>
		internal void ReplaceChartObject(ChartObject oldChart, ChartObject newChart, bool removeComplete = true)
		{
			int index = _chartObjects.IndexOf(oldChart);
			if (index < 0) return;

			GraphicFrame graphicFrame = (GraphicFrame)oldChart._parent;
			newChart.WorksheetDrawing = this;
			newChart._parent = graphicFrame;

			graphicFrame.GraphicObject = newChart;
			_chartObjects._innerArray[index] = newChart;

			if (removeComplete)
				oldChart.DetachFromCalcEngine();
		}
		/// <summary>
		/// Computes the printable area of a chart sheet in device pixels. The paper size is taken
		/// at 96 dpi, scaled by dpiScale and swapped for landscape, so 800 by 1000 at scale 1.5
		/// becomes 1200 by 1500, or 1500 by 1200 in landscape. The margins plus an extra 0.1 inch
		/// are then subtracted. An empty paper size gives 0 by 0.
		/// </summary>
		protected internal void GetBoundsForChartSheet(double dpiScale, out double width, out double height)
		{
			Printing.IPageSetup pageSetup = Worksheet.PageSetup;
			GrapeCity.Drawing.Size size = Worksheet.GetPaperSize(pageSetup.PaperSize, 96);
			if (size.IsEmpty)
			{
				width = height = 0;
				return;
			}

			if (pageSetup.Orientation == Printing.PageOrientation.Portrait)
			{
				width = size.Width * dpiScale;
				height = size.Height * dpiScale;
			}
			else
			{
				width = size.Height * dpiScale;
				height = size.Width * dpiScale;
			}

			// Turns the scale back into whole dots per inch for the margin conversion, so 1.25
			// gives 120 and 1.5 gives 144.
			int dpi = (int)Math.Round(dpiScale * 96, MidpointRounding.AwayFromZero);
			// Clamped at zero so that margins larger than the page cannot give a negative size.
			height = Math.Max(0, height - UnitConverter.InchesToPixels(0.1 + pageSetup.TopMargin + pageSetup.BottomMargin, dpi));
			width = Math.Max(0, width - UnitConverter.InchesToPixels(0.1 + pageSetup.LeftMargin + pageSetup.RightMargin, dpi));
		}
		/// <summary>
		/// On a chart sheet with any selection, the first shape is returned as the container.
		/// Otherwise exactly one shape must be selected. The loop descends through groups,
		/// following each group's single selected child, and returns the first GraphicFrame of type
		/// Chart it reaches. It returns null when a group has two selected children, when a group
		/// has none (topShape becomes null and the loop breaks), or when a non-chart shape is
		/// reached.
		/// </summary>
		public Shape GetChartContainer()
		{
			if (Worksheet.Type == _WorksheetType.Chart && selectedShapes._size > 0)
				return _shapes._innerArray[0];

			if (selectedShapes._size == 1)
			{
				var topShape = selectedShapes._innerArray[0];
				while (true)
				{
					if (topShape is GraphicFrame chartFrame)
					{
						if (chartFrame.Type == ShapeType.Chart)
							return chartFrame;
						break;
					}
					if (topShape is GroupShape group)
					{
						var size = group._childShapes._size;
						var childShapes = group._childShapes._innerArray;
						Shape selectedShape = null;
						for (int i = 0; i < size; ++i)
						{
							if (childShapes[i].Selected)
							{
								if (selectedShape != null)
									return null;
								selectedShape = childShapes[i];
							}
						}
						topShape = selectedShape;
						continue;
					}
					break;
				}
			}
			return null;
		}
		/// <summary>
		/// Builds a picture of a cell range. An invalid range gives null. The range is turned into
		/// A1 reference text, qualified through an external worksheet when it lies in another
		/// workbook, and is measured at scale 1. When link is true, a live Camera is attached and
		/// the picture auto-sizes. Otherwise the range is rendered once into a static bitmap brush.
		/// </summary>
		public Picture CreateCameraShape(WorksheetReference range, AnchorPoint topLeft, bool link, bool fireEvent = false)
		{
			if (!range.IsValid(true)) return null;

			GrapeCity.CalcEngine.IReferenceSource thisSheetAsReference;
			Worksheet worksheet = ownerWorksheet;
			Workbook workbook = worksheet._workbook;
			RangeReference sourceRange = (RangeReference)range._range;
			if (range.WorksheetInternal._workbook == workbook)
			{
				thisSheetAsReference = range.WorksheetInternal;
			}
			else
			{
				thisSheetAsReference = worksheet._workbook.GetExternalWorksheet(range.WorksheetInternal);
			}

			string refersTo = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(sourceRange, thisSheetAsReference, null);
			// Width and height of the whole range at scale 1; these set the picture's size in both
			// branches.
			worksheet._layoutManager.GetDistance(range, out var width, out var height, 1, 1);

			if (link)
			{
				// Create a camera.
				var camera = Camera.Create(workbook, worksheet, refersTo, null, false, true);

				// Create a picture shape.
				var picture = new Picture { ShapeProperties = new ShapeProperties(true) };
				picture.LockAspectRatio = true;
				picture.Attach(camera);
				picture._autoSize = true;

				// A chart sheet has no cells to anchor to, so the end anchor is given as offsets
				// (height on the row, width on the column) from row 0 and column 0 and the picture
				// joins the sheet's chart.
				if (ownerWorksheet.Type == _WorksheetType.Chart)
				{
					var chart = _chartObjects._innerArray[0];
					picture._startAnchorPoint = topLeft;
					picture._endAnchorPoint = new AnchorPoint(0, height, 0, width);
					((ICompositeShape)chart).Add(picture);
				}
				else
				{
					// A failed placement returns null without raising the create event.
					if (!PlaceShapeInCell(picture, topLeft, width, height))
					{
						return null;
					}
				}
				// The create event is raised only when the caller asks for it and a UI manager is
				// attached.
				if (fireEvent)
				{
					var workbookSet = workbook._workbookSet;
					if (workbookSet._isUIManagerAttached)
						workbookSet._uiManager.OnShapeChanged(worksheet, new ShapeEventArgs(picture, ShapeChangeType.Create));
				}
				return picture;
			}

			WorkbookSet set = worksheet._workbookSet;
			// Rounded up so that a fractional range size still gets a whole pixel that covers it,
			// for example 100.2 becomes 101.
			int bitmapWidth = (int)Math.Ceiling(width), bitmapHeight = (int)Math.Ceiling(height);
			GrapeCity.Drawing.IDrawingVisual visual = set._factory.CreateDrawingVisual(1, 1, CopyPictureFormat.Bitmap, false, null);
			// If the factory gives no drawing visual, no picture is made and null is returned.
			if (visual != null)
			{
				var ctx = visual.RenderOpen(worksheet._workbook, 0);

				// Create a camera.
				var camera = new Camera(worksheet);
				camera._refersTo = refersTo;

				int bitmapWidthForDpi, bitmapHeightForDpi;
				// When the screen is scaled, the range is measured again at that scale so that the
				// bitmap matches device pixels. For example, if the measurement at 1.5 gives
				// 150.3, the bitmap is 151 pixels wide. The shape itself is still sized with the
				// scale-1 values.
				double dpiScale = WindowsGraphics.GetScreenScale();
				if (dpiScale == 1)
				{
					bitmapWidthForDpi = bitmapWidth;
					bitmapHeightForDpi = bitmapHeight;
				}
				else
				{
					worksheet._layoutManager.GetDistance(range, out var w, out var h, dpiScale, dpiScale);
					bitmapWidthForDpi = (int)Math.Ceiling(w);
					bitmapHeightForDpi = (int)Math.Ceiling(h);
				}
				// Create a picture shape.
				var picture = new Picture { ShapeProperties = new ShapeProperties(true) };
				picture.LockAspectRatio = true;
				picture.PictureBrush = ctx.DrawCamera(camera, bitmapWidthForDpi, bitmapHeightForDpi);
				// If DrawCamera gives no brush, the picture is dropped and null is returned.
				if (picture.PictureBrush != null)
				{
					picture.PictureBrush.RotateWithShape = true;
					if (worksheet.Type == _WorksheetType.Chart)
					{
						var chart = _chartObjects._innerArray[0];
						picture._startAnchorPoint = topLeft;
						picture._endAnchorPoint = new AnchorPoint(0, height, 0, width);
						((ICompositeShape)chart).Add(picture);
					}
					else
					{
						if (!PlaceShapeInCell(picture, topLeft, width, height))
						{
							return null;
						}
					}
					if (fireEvent)
					{
						if (set._isUIManagerAttached)
							set._uiManager.OnShapeChanged(worksheet, new ShapeEventArgs(picture, ShapeChangeType.Create));
					}
					return picture;
				}
			}
			return null;
		}

		/// <summary>
		/// Pastes the first copied range as a camera picture with its top-left corner at the cell's
		/// corner and zero offsets. Cut mode or no copy pending gives null, and no create event is
		/// raised.
		/// </summary>
		internal Picture PastePicture(int row, int column, bool link)
		{
			Worksheet worksheet = ownerWorksheet;
			Workbook workbook = worksheet._workbook;
			WorkbookSet workbookSet = worksheet._workbookSet;

			if (workbookSet.CutCopyMode == CutCopyMode.Copy)
			{
				WorksheetReference range = workbookSet.CopyingWorkbook.CopyingRanges[0];
				return CreateCameraShape(range, new AnchorPoint(row, 0, column, 0), link);
			}
			return null;
		}

		/// <summary>
		/// Natural size of a camera source range at scale 1, the same measurement CreateCameraShape
		/// uses.
		/// </summary>
		protected internal virtual GrapeCity.Drawing.Size GetCameraAutoSize(WorksheetReference wsRef)
		{
			this.ownerWorksheet._layoutManager.GetDistance(wsRef, out var width, out var height, 1, 1);
			return new GrapeCity.Drawing.Size(width, height);
		}
		/// <summary>
		/// The name index is checked first. A hit that is not a Shape gives null without searching
		/// charts. Only on a miss, and only with includeChart, are drawing objects inside charts
		/// searched.
		/// </summary>
		public Shape FindShape(string name, bool includeChart = false)
		{
			if (drawingObjectsByName.TryGetValue(name, out var shape)) return shape as Shape;
			if (includeChart && ExistDrawingObjectInChart(name, out shape))
				return (Shape)shape;
			return null;
		}
		public Shape GetShape(int index) => _shapes._innerArray[index];
		internal DrawingObject FindDrawingObject(string name) => drawingObjectsByName.TryGetValue(name, out var shape) ? shape : null;
		internal Shape FindShape(uint id) => drawingObjectsById.TryGetValue(id, out var shape) ? shape as Shape : null;
		internal int IndexOf(DrawingObject drawingObject) => _drawingObjects.IndexOf(drawingObject);
		/// <summary>
		/// Blank or whitespace names are ignored. A name held by a different object is refused
		/// silently. Renaming an object to its own current name is allowed.
		/// </summary>
		internal void Rename(DrawingObject drawingObject, string name)
		{
			if (string.IsNullOrWhiteSpace(name)) return;
			var existObj = FindDrawingObject(name);
			if (existObj != null && !ReferenceEquals(drawingObject, existObj)) return;
			Rename(drawingObject, name, drawingObjectsByName);
		}
		/// <summary>
		/// The lookup is re-keyed only when the object's old name is non-empty and present. An
		/// object with no name gets the new name, but it is not added to the lookup, so FindShape
		/// will not find it by that name. Dictionary.Add throws on a key already in use, which is
		/// why the instance overload checks for clashes first.
		/// </summary>
		internal static void Rename(DrawingObject drawingObject, string name, Dictionary<string, DrawingObject> _drawingObjectLookup)
		{
			if (!string.IsNullOrEmpty(drawingObject._cNvPr._name) && _drawingObjectLookup.Remove(drawingObject._cNvPr._name))
				_drawingObjectLookup.Add(name, drawingObject);
			drawingObject._cNvPr._name = name;
		}

		IShape IShapes.this[int index] => _shapes._innerArray[index];
		IShape IShapes.this[string name] => FindShape(name);
		int IShapes.Count => _shapes._size;

		/// <summary>
		/// Counts the controls assignable to T. Nested controls are not examined, only each entry's
		/// Control.
		/// </summary>
		private int CountControlsOfType<T>()
		{
			var length = this._controlShapes._size;
			if (length != 0)
			{
				var count = 0;
				var controlShapes = this._controlShapes._innerArray;
				for (var i = 0; i != length; ++i)
				{
					var controlShape = controlShapes[i];
					if (controlShape.Control is T)
						count++;
				}
				return count;
			}
			return 0;
		}
		/// <summary>
		/// Returns the position of control among controls of type T, counting only earlier T
		/// matches, or -1 if absent. For [Button, CheckBox, Button], the third entry gives index 1.
		/// </summary>
		internal int GetControlIndex<T>(T control)
		{
			var length = this._controlShapes._size;
			if (length != 0)
			{
				var index = 0;
				var controlShapes = this._controlShapes._innerArray;
				for (var i = 0; i != length; ++i)
				{
					var control1 = controlShapes[i].Control;
					if (ReferenceEquals(control1, control))
						return index;
					if (control1 is T)
						index++;
				}
			}
			return -1;
		}
		/// <summary>
		/// Returns the control at the position among controls of type T in sheet order (the
		/// inverse of GetControlIndex).
		/// </summary>
		private T GetControlOfType<T>(int index)
		{
			var length = this._controlShapes._size;
			var controlShapes = this._controlShapes._innerArray;
			for (var i = 0; i != length; ++i)
			{
				// Because && short-circuits, index is decremented only on T matches. For [Button,
				// CheckBox, Button] with index 1, the CheckBox is skipped, the first Button takes
				// index to 0 and the second is returned. A negative index never meets 0, so the
				// call ends in the throw.
				if (controlShapes[i].Control is T control && index-- == 0)
					return control;
			}
			throw new ArgumentOutOfRangeException(nameof(index));
		}
		/// <summary>
		/// Each Length and indexer call scans the whole control list, so looping over an indexer
		/// costs time proportional to the square of the list size.
		/// </summary>
		int IReadonlyArray<IScrollBar>.Length => CountControlsOfType<GrapeCity.Spreadsheet.FormControls.IScrollBar>();
		IScrollBar IReadonlyArray<IScrollBar>.this[int index] => GetControlOfType<GrapeCity.Spreadsheet.FormControls.IScrollBar>(index);
		int IReadonlyArray<IButton>.Length => CountControlsOfType<GrapeCity.Spreadsheet.FormControls.IButton>();
		IButton IReadonlyArray<IButton>.this[int index] => GetControlOfType<GrapeCity.Spreadsheet.FormControls.IButton>(index);
		int IReadonlyArray<IDropDown>.Length => CountControlsOfType<GrapeCity.Spreadsheet.FormControls.IDropDown>();
		IDropDown IReadonlyArray<IDropDown>.this[int index] => GetControlOfType<GrapeCity.Spreadsheet.FormControls.IDropDown>(index);
		int IReadonlyArray<IListBox>.Length => CountControlsOfType<GrapeCity.Spreadsheet.FormControls.IListBox>();
		IListBox IReadonlyArray<IListBox>.this[int index] => GetControlOfType<GrapeCity.Spreadsheet.FormControls.IListBox>(index);
		int IReadonlyArray<ISpinner>.Length => CountControlsOfType<GrapeCity.Spreadsheet.FormControls.ISpinner>();
		ISpinner IReadonlyArray<ISpinner>.this[int index] => GetControlOfType<GrapeCity.Spreadsheet.FormControls.ISpinner>(index);
		int IReadonlyArray<ILabel>.Length => CountControlsOfType<GrapeCity.Spreadsheet.FormControls.ILabel>();
		ILabel IReadonlyArray<ILabel>.this[int index] => GetControlOfType<GrapeCity.Spreadsheet.FormControls.ILabel>(index);
		int IReadonlyArray<ICheckBox>.Length => CountControlsOfType<GrapeCity.Spreadsheet.FormControls.ICheckBox>();
		ICheckBox IReadonlyArray<ICheckBox>.this[int index] => GetControlOfType<GrapeCity.Spreadsheet.FormControls.ICheckBox>(index);
		int IReadonlyArray<IOptionButton>.Length => CountControlsOfType<GrapeCity.Spreadsheet.FormControls.IOptionButton>();
		IOptionButton IReadonlyArray<IOptionButton>.this[int index] => GetControlOfType<GrapeCity.Spreadsheet.FormControls.IOptionButton>(index);
		int IReadonlyArray<IGroupBox>.Length => CountControlsOfType<GrapeCity.Spreadsheet.FormControls.IGroupBox>();
		IGroupBox IReadonlyArray<IGroupBox>.this[int index] => GetControlOfType<GrapeCity.Spreadsheet.FormControls.IGroupBox>(index);
		/// <summary>
		/// Each typed Add creates the control at an absolute position through AddFormControl and
		/// returns its Control cast to the concrete class.
		/// </summary>
		IScrollBar IScrollBars.Add(double left, double top, double width, double height) => (GrapeCity.Spreadsheet.FormControls.ScrollBar)AddFormControl(FormControl.ScrollBar, left, top, width, height, false).Control;
		IButton IButtons.Add(double left, double top, double width, double height) => (GrapeCity.Spreadsheet.FormControls.Button)AddFormControl(FormControl.Button, left, top, width, height, false).Control;
		IDropDown IDropDowns.Add(double left, double top, double width, double height) => (GrapeCity.Spreadsheet.FormControls.DropDown)AddFormControl(FormControl.DropDown, left, top, width, height, false).Control;
		ISpinner ISpinners.Add(double left, double top, double width, double height) => (GrapeCity.Spreadsheet.FormControls.Spinner)AddFormControl(FormControl.Spinner, left, top, width, height, false).Control;
		IListBox IListBoxes.Add(double left, double top, double width, double height) => (GrapeCity.Spreadsheet.FormControls.ListBox)AddFormControl(FormControl.ListBox, left, top, width, height, false).Control;
		ILabel ILabels.Add(double left, double top, double width, double height) => (GrapeCity.Spreadsheet.FormControls.Label)AddFormControl(FormControl.Label, left, top, width, height, false).Control;
		ICheckBox ICheckBoxes.Add(double left, double top, double width, double height) => (GrapeCity.Spreadsheet.FormControls.CheckBox)AddFormControl(FormControl.CheckBox, left, top, width, height, false).Control;
		IOptionButton IOptionButtons.Add(double left, double top, double width, double height) => (GrapeCity.Spreadsheet.FormControls.OptionButton)AddFormControl(FormControl.OptionButton, left, top, width, height, false).Control;
		IGroupBox IGroupBoxes.Add(double left, double top, double width, double height) => (GrapeCity.Spreadsheet.FormControls.GroupBox)AddFormControl(FormControl.GroupBox, left, top, width, height, false).Control;

		/// <summary>
		/// The CalloutType value is cast straight to AutoShapeType, so the two enums must share
		/// numeric values.
		/// </summary>
		IShape IShapes.AddCallout(CalloutType type, double left, double top, double width, double height) => CreateShape2((AutoShapeType)type, left, top, width, height, true);
		/// <summary>
		/// Anchors the callout at the cell's top-left corner. When a UI manager is attached, the
		/// create event is raised only if the manager reports that it can fire shape changes.
		/// </summary>
		IShape IShapes.AddCalloutToCell(CalloutType type, int row, int column, double width, double height)
		{
			if (!this.ownerWorksheet._workbookSet.IsSupported(SupportedFeatures.Shape)) return null;

			var anchorPoint = new AnchorPoint(row, 0.0, column, 0.0);
			var worksheet = this.ownerWorksheet;
			var shape = CreateShapeInternal((AutoShapeType)type, worksheet);
			if (!PlaceShapeInCell(shape, anchorPoint, width, height)) return null;

			var workbookSet = worksheet._workbookSet;
			if (workbookSet._isUIManagerAttached)
			{
				shape.NotifyUI(true, true, true);
				if (workbookSet._uiManager.CanFireShapeChanged())
					workbookSet._uiManager.OnShapeChanged(worksheet, new ShapeEventArgs(shape, ShapeChangeType.Create));
			}
			return shape;
		}
		/// <summary>
		/// Normalizes the endpoints so that begin is at or before end on each axis, then flips the
		/// shape on any axis that was swapped to restore the direction. Size is span plus 1. For
		/// example, begin (100, 50) and end (20, 80) give left 20, width 81, top 50 and height 31,
		/// flipped horizontally only.
		/// </summary>
		IShape IShapes.AddConnector(ConnectorType type, double beginX, double beginY, double endX, double endY)
		{
			var flag = beginX > endX;
			if (flag) Utils.Swap(ref beginX, ref endX);
			var flag2 = beginY > endY;
			if (flag2) Utils.Swap(ref beginY, ref endY);
			var shape = CreateShape2((AutoShapeType)type, beginX, beginY, endX - beginX + 1, endY - beginY + 1, true);
			if (shape != null)
			{
				// Flip(true) is applied for the swapped x axis and Flip(false) for the swapped y
				// axis.
				if (flag) ((IShapeBase)shape).Flip(true);
				if (flag2) ((IShapeBase)shape).Flip(false);
			}
			return shape;
		}
		/// <summary>
		/// Converts cell corners to distances: the size is the distance between the two anchors and
		/// the position is the distance from the sheet origin to the begin anchor. No flipping is
		/// done here.
		/// </summary>
		IShape IShapes.AddConnectorToCell(ConnectorType type, int beginRow, int beginColumn, int endRow, int endColumn)
		{
			var anchorPoint = new AnchorPoint(beginRow, 0.0, beginColumn, 0.0);
			var anchorPoint2 = new AnchorPoint(endRow, 0.0, endColumn, 0.0);
			GetDistance(ref anchorPoint, ref anchorPoint2, out double width, out double height);
			GetDistance(ref AnchorPoint.Origin, ref anchorPoint, out double x, out double y);
			return CreateShape2((AutoShapeType)type, x, y, width, height, true);
		}
		/// <summary>
		/// Refused when shapes are unsupported or CompatibleFeatures.ShapeEngine is set. The brush
		/// is created before placement and may replace a NaN or infinite width or height with the
		/// image's own size.
		/// </summary>
		IShape IShapes.AddPicture(string fileName, bool linkToFile, bool saveWithDocument, double left, double top, double width, double height)
		{
			if (!ownerWorksheet._workbookSet.IsSupported(SupportedFeatures.Shape)) return null;
			if (ownerWorksheet._workbook.CompatibleFeatures.ShapeEngine) return null;

			var shape = new Picture { ShapeProperties = new ShapeProperties(true) };
			var imageBrush = CreateImageBrush(fileName, linkToFile, saveWithDocument, ref width, ref height);
			if (!PlaceShape(shape, left, top, width, height, false)) return null;

			shape.PictureBrush = imageBrush;
			shape.PictureBrush.RotateWithShape = true;
			shape.NotifyUI(true, true, true);

			var workbookSet = ownerWorksheet._workbookSet;
			if (workbookSet._isUIManagerAttached)
				workbookSet._uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs(shape, ShapeChangeType.Create));
			return shape;
		}
		/// <summary>
		/// Same flow as AddPicture, but anchored to a cell, and RotateWithShape is left as
		/// CreateImageBrush set it.
		/// </summary>
		IShape IShapes.AddPictureToCell(string fileName, bool linkToFile, bool saveWithDocument, int row, int column, double width, double height)
		{
			if (!ownerWorksheet._workbookSet.IsSupported(SupportedFeatures.Shape)) return null;
			if (ownerWorksheet._workbook.CompatibleFeatures.ShapeEngine) return null;

			var shape = new Picture { ShapeProperties = new ShapeProperties(true) };
			var imageBrush = CreateImageBrush(fileName, linkToFile, saveWithDocument, ref width, ref height);
			if (!PlaceShapeInCell(shape, new AnchorPoint(row, 0.0, column, 0.0), width, height)) return null;

			shape.PictureBrush = imageBrush;
			shape.NotifyUI(true, true, true);

			var workbookSet = ownerWorksheet._workbookSet;
			if (workbookSet._isUIManagerAttached)
				workbookSet._uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs(shape, ShapeChangeType.Create));
			return shape;
		}
		/// <summary>
		/// Creates the control at an absolute position; only the ShapeEngine flag is checked here.
		/// </summary>
		IShape IShapes.AddFormControl(FormControl type, double left, double top, double width, double height)
		{
			var workbook = ownerWorksheet._workbook;
			if (workbook.CompatibleFeatures.ShapeEngine) return null;
			return AddFormControl(type, left, top, width, height, false);
		}
		/// <summary>
		/// Rejects rows or columns outside the sheet and negative sizes. Placement follows the
		/// control's AutoPlacement, and defaults are applied only after placement succeeds, so a
		/// failed placement returns null with no defaults set.
		/// </summary>
		IShape IShapes.AddFormControlToCell(FormControl type, int row, int column, double width, double height)
		{
			if (!ownerWorksheet._workbookSet.IsSupported(SupportedFeatures.Shape)) return null;

			var worksheet = ownerWorksheet;
			if (worksheet._workbook.CompatibleFeatures.ShapeEngine || row < 0 || row >= worksheet.RowCount || column < 0 || column >= worksheet.ColumnCount || width < 0 || height < 0)
				return null;
			var controlShape = GetFormControl(type, width, height);
			if (controlShape != null)
			{
				controlShape._placement = controlShape.Control.AutoPlacement;
				if (!PlaceShapeInCell(controlShape, new AnchorPoint(row, 0.0, column, 0.0), width, height))
					return null;
				this.ApplyControlDefaults(controlShape);
			}
			if (controlShape == null) return null;
			controlShape.NotifyUI(true, true, true);

			var workbookSet = worksheet._workbookSet;
			if (workbookSet._isUIManagerAttached)
				workbookSet._uiManager.OnShapeChanged(worksheet, new ShapeEventArgs(controlShape, ShapeChangeType.Create));
			return controlShape;
		}
		/// <summary>
		/// Sets the shape's text to its name where text is supported. It then adjusts alignment,
		/// margins, 3D shading or fill according to the control type; other types keep their
		/// defaults.
		/// </summary>
		private void ApplyControlDefaults(GrapeCity.Spreadsheet.FormControls.ControlShape controlShape)
		{
			IShape local = controlShape;
			if (controlShape.IsSupportedText()) local.TextEffect.Text = controlShape.Name;
			switch (controlShape.Control.FormControlType)
			{
				case FormControl.Button:
					var textFrame = local.TextFrame;
					textFrame.HorizontalAlignment = HorizontalAlignment.Center;
					textFrame.VerticalAlignment = VerticalAlignment.Center;
					textFrame.AutoMargins = true;
					return;
				case FormControl.CheckBox:
				case FormControl.OptionButton:
					local.TextFrame.VerticalAlignment = VerticalAlignment.Center;
					controlShape.Control.Display3DShading = false;
					return;
				case FormControl.GroupBox:
					controlShape.Control.Display3DShading = false;
					return;
				case FormControl.DropDown:
				case FormControl.ListBox:
					controlShape.Control.Display3DShading = false;
					// Drop-downs and list boxes start with an empty fill rather than the default
					// one.
					controlShape.ShapeProperties._fill = GrapeCity.Drawing.Brush.Empty;
					return;
				default:
					return;
			}
		}
		/// <summary>
		/// Reuses the image from an existing picture whose link matches fileName, ignoring case.
		/// Embedded data is reused only when both linkToFile and saveWithDocument are true. A
		/// link-only brush is reused only when linkToFile is true and saveWithDocument is false.
		/// Any other case gives null, so the file is loaded again.
		/// </summary>
		private GrapeCity.Drawing.ImageBrush FindExistingImageBrush(string fileName, bool linkToFile, bool saveWithDocument)
		{
			int size = this._drawingObjects._size;
			var innerArray = this._drawingObjects._innerArray;
			for (var i = 0; i < size; ++i)
			{
				if (innerArray[i] is Picture picture)
				{
					var pictureBrush = picture.PictureBrush;
					if (pictureBrush != null)
					{
						var link = pictureBrush.Link;
						if (!string.IsNullOrEmpty(link) && string.Equals(link, fileName, StringComparison.OrdinalIgnoreCase))
						{
							if (pictureBrush.Data != null)
							{
								if (linkToFile & saveWithDocument)
									return new GrapeCity.Drawing.ImageBrush(pictureBrush.Data, pictureBrush._x.hyperlink.ContentType) { Link = pictureBrush._x.fontName };
							}
							else if (linkToFile && !saveWithDocument)
								return new GrapeCity.Drawing.ImageBrush(pictureBrush._x.fontName);
						}
					}
				}
			}
			return null;
		}
		/// <summary>
		/// Gives the image brush for a picture and resolves automatic sizes. A NaN or infinite
		/// width or height means "use the image size": the pixel size from the UI manager is
		/// converted to 96-dpi units and kept at least 1. For example, a 192-pixel image on a
		/// 144-dpi screen gives 128.
		/// </summary>
		internal GrapeCity.Drawing.ImageBrush CreateImageBrush(string fileName, bool linkToFile, bool saveWithDocument, ref double width, ref double height)
		{
			var imageBrush = this.FindExistingImageBrush(fileName, linkToFile, saveWithDocument);
			if (imageBrush == null)
			{
				if (saveWithDocument && !string.IsNullOrEmpty(fileName))
				{
					// FileShare.ReadWrite lets the file open even while another process holds it
					// for writing. The stream is embedded, and the path is kept as a link when
					// linkToFile is set.
					using (var fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
					{
						imageBrush = new GrapeCity.Drawing.ImageBrush(fileStream, null, true);
						if (linkToFile) imageBrush.Link = fileName;
					}
				}
				else imageBrush = new GrapeCity.Drawing.ImageBrush(fileName);
			}

			if (CoreRT.IsInfinityOrNaN(width) || CoreRT.IsInfinityOrNaN(height))
			{
				var uiManager = this.ownerWorksheet._workbookSet._uiManager;
				uiManager.ResolveImageData(imageBrush, out int width1, out int height1);

				if (CoreRT.IsInfinityOrNaN(width))
				{
					var num = 96.0 / WindowsGraphics.GetScreenDpi();
					width = Math.Max(1.0, Math.Round(width1 * num, MidpointRounding.AwayFromZero));
					if (CoreRT.IsInfinityOrNaN(height))
						height = Math.Max(1.0, Math.Round(height1 * num, MidpointRounding.AwayFromZero));
				}
				else if (CoreRT.IsInfinityOrNaN(height))
					height = Math.Max(1.0, Math.Round(height1 * 96.0 / WindowsGraphics.GetScreenDpi(), MidpointRounding.AwayFromZero));

				// An automatic size over 3130 is scaled down with its aspect ratio kept, so 4000
				// by 2000 becomes 3130 by 1565. Sizes given explicitly by the caller are not
				// clamped.
				if (width > 3130.0 || height > 3130.0)
				{
					double num2 = width / height;
					if (num2 > 1.0)
					{
						width = 3130.0;
						height = width / num2;
					}
					else
					{
						height = 3130.0;
						width = height * num2;
					}
				}
			}
			imageBrush._x.alignment = GrapeCity.Drawing.BlipCompression.Print;
			return imageBrush;
		}
		IShape IShapes.AddShape(AutoShapeType type, double left, double top, double width, double height) => CreateShape2(type, left, top, width, height, true);
		/// <summary>
		/// Custom and Unspecified types always give null, and any other type is refused under the
		/// ShapeEngine flag. Unlike the callout and picture variants, this method fires no create
		/// event and only calls NotifyUI.
		/// </summary>
		IShape IShapes.AddShapeToCell(AutoShapeType type, int row, int column, double width, double height)
		{
			if (!ownerWorksheet._workbookSet.IsSupported(SupportedFeatures.Shape)) return null;

			var worksheet = ownerWorksheet;
			switch (type)
			{
				case AutoShapeType.Custom:
					return null;
				case AutoShapeType.Unspecified:
					return null;
				default:
					if (worksheet._workbook.CompatibleFeatures.ShapeEngine)
						return null;
					break;
			}

			var shape = CreateShapeInternal(type, worksheet);
			if (!PlaceShapeInCell(shape, new AnchorPoint(row, 0.0, column, 0.0), width, height)) return null;
			shape.NotifyUI(true, true, true);
			return shape;
		}
		/// <summary>
		/// Returns a fixed 300 by 100 size whatever text is passed in.
		/// </summary>
		internal GrapeCity.Drawing.Size GetTextSize(string text)
		{
			return new GrapeCity.Drawing.Size(300, 100);
		}
	}
}
