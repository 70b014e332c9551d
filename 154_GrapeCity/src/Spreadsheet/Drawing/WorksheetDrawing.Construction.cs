/*
 * Sets up a worksheet's drawing layer: the constructor creates its empty object lists, spatial
 * trees, name and id lookups, and a per-sheet block of legacy object ids. The paint simulation
 * methods swap the floating tree, the painting list and the per-object state flags for fresh
 * copies, then put them back in nested pairs. A single ShapeEditingData session tracks node
 * editing, mouse actions or cropping, and the start and stop methods open and close it. Chart
 * creation detects the data ranges, builds the chart object, places its frame and generates the
 * series. Helpers also build cell notes, find or flatten grouped shapes, and map picture crops to
 * rectangles.
 */
#nullable disable
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Drawing
{
	public partial class WorksheetDrawing : IChartObjects, IShapes, IPictures, IButtons, IReadonlyArray<IButton>, IDropDowns, IReadonlyArray<IDropDown>, ICheckBoxes, IReadonlyArray<ICheckBox>, ISpinners, IReadonlyArray<ISpinner>, IListBoxes, IReadonlyArray<IListBox>, IOptionButtons, IReadonlyArray<IOptionButton>, IGroupBoxes, IReadonlyArray<IGroupBox>, ILabels, IReadonlyArray<ILabel>, IScrollBars, IReadonlyArray<IScrollBar>, ISlicers {

		/// <summary>
		/// Allocates every collection empty, so no object lists are ever null. The name lookup
		/// ignores case, so "Chart 1" and "chart 1" map to the same entry. Legacy ids are set up
		/// only when a worksheet is given, because InitLegacyId reads the owner's sheet id.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public WorksheetDrawing(Worksheet worksheet)
		{
			ownerWorksheet = worksheet;
			_drawingObjects = new DynamicArray<DrawingObject>(0);
			_shapes = new DynamicArray<Shape>(0);
			_cellNotes = new DynamicArray<CellNote>(0);
			_pictures = new DynamicArray<Picture>(0);
			_controlShapes = new DynamicArray<ControlShape>(0);
			_chartObjects = new DynamicArray<ChartObject>(0);
			spatialIndex = new RTree<DrawingObject>(16);
			floatingObjectTree = new RTreeFloating<DrawingObject>(16);
			paintingObjects = new DynamicArray<DrawingObject>(0);
			selectedShapes = new DynamicArray<Shape>(0);
			auxiliaryShapes = new DynamicArray<Shape>(0);
			drawingObjectsByName = new Dictionary<string, DrawingObject>(32, StringComparer.OrdinalIgnoreCase);
			drawingObjectsById = new Dictionary<uint, DrawingObject>(32);
			_lastestDrawingObjectId = 0;
			_latestLegacyObjectNameIndex = 1024;
			if (worksheet != null)
			{
				InitLegacyId();
			}
		}

		#region Object ID allocation algorithm
		/// <summary>
		/// Gives each sheet its own block of 1024 legacy ids. For example, sheet id 3 gives base
		/// 3072, a minimum id of 3073, and a last-issued id of 3072, so the first id handed out
		/// lands at the minimum.
		/// </summary>
		internal void InitLegacyId()
		{
			var baseId = (uint)(this.ownerWorksheet._sheetId * 1024);
			_minLegacyObjectId = baseId + 1;
			_lastestLegacyObjectId = baseId;
		}
		#endregion

		/// <summary>
		/// Must be paired with StopPaintingSimulation, passing back the returned object. The return
		/// value is the previously saved tuple, so nested simulations restore in last-in, first-out
		/// order, and layoutVersion goes up and down with each pair.
		/// </summary>
		public object StartPaintingSimulation()
		{
			layoutVersion++;
			// Keeps the outer saved state so the caller can hand it back when the simulation
			// stops.
			var state = savedPaintingState;
			drawingObjectStates = new Dictionary<DrawingObject, DrawingObjectState>();
			// Saves the live tree, the painting list and the state map, so a layout run inside the
			// simulation cannot disturb them.
			savedPaintingState = new Tuple<RTreeFloating<DrawingObject>, DynamicArray<DrawingObject>, Dictionary<DrawingObject, DrawingObjectState>>(floatingObjectTree, paintingObjects, drawingObjectStates);
			floatingObjectTree = new RTreeFloating<DrawingObject>(16);
			paintingObjects = new DynamicArray<DrawingObject>(0);
			int count = _drawingObjects._size;
			if (count > 0)
			{
				// Records each object's flags before the simulation alters them. Shapes still
				// being processed are skipped, and collection ends at the first legacy shape, so
				// later objects get no saved entry.
				for (int i = 0; i < count; i++)
				{
					var drawingObj = _drawingObjects._innerArray[i];
					if (drawingObj is Shape shape)
					{
						if (shape.Processing) continue;
						if (shape.IsLegacy) break;
					}
					drawingObjectStates.Add(drawingObj, drawingObj._state);
					paintingObjects.Add(drawingObj);
				}
				var items = _drawingObjects._innerArray;
				// Clears the floating-tree flag on every object except shapes still being
				// processed, so the fresh empty tree is filled again from scratch.
				for (int i = 0; i < count; i++)
				{
					var drawingObject = items[i];
					if (!(drawingObject is Shape shp && shp.Processing))
					{
						drawingObject._state &= ~DrawingObjectState.IsInFloatingTree;
					}
				}
			}
			return state;
		}

		/// <summary>
		/// Undoes StartPaintingSimulation. It reads the current saved tuple first, then reinstates
		/// the outer one from the state argument, which keeps nested simulations in step.
		/// </summary>
		public void StopPaintingSimulation(object state)
		{
			layoutVersion--;
			this.floatingObjectTree = savedPaintingState.Item1;
			this.paintingObjects = savedPaintingState.Item2;
			this.drawingObjectStates = savedPaintingState.Item3;
			int count = _drawingObjects._size;
			if (count > 0)
			{
				var items = _drawingObjects._innerArray;
				// Only objects that have an entry in the restored map get their flags back.
				// Objects skipped at start keep whatever state the simulation left them in.
				for (int i = 0; i < count; i++)
				{
					var item = items[i];
					if (drawingObjectStates.ContainsKey(item))
					{
						item._state = drawingObjectStates[item];
					}
				}
				// Objects in the restored painting list have their floating-tree flag cleared
				// after the restore, so they are put back into the tree on the next layout.
				count = paintingObjects._size;
				if (count > 0)
				{
					items = paintingObjects._innerArray;
					for (int i = 0; i < count; i++)
					{
						var item = items[i];
						item._state &= ~DrawingObjectState.IsInFloatingTree;
					}
				}
			}
			savedPaintingState = (Tuple<RTreeFloating<DrawingObject>, DynamicArray<DrawingObject>, Dictionary<DrawingObject, DrawingObjectState>>)state;
		}

		public Worksheet Worksheet
		{
			get { return ownerWorksheet; }
		}

		/// <summary>
		/// True for the sheet's own drawing layer, or for any layer while a picture is being
		/// cropped.
		/// </summary>
		internal bool IsPaintable
		{
			get { return this == ownerWorksheet._drawing || (ShapeEditingData != null && ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.CroppingPicture); }
		}

		#region HyperlinkCount
		/// <summary>
		/// Counts drawing objects whose hyperlink is set. AddHyperlink and RemoveHyperlink keep it
		/// in step, and RemoveHyperlinks resets it.
		/// </summary>
		internal int HyperlinkCount
		{
			get { return hyperlinkTotal; }
			private set { hyperlinkTotal = value; }
		}
		#endregion

		#region Add/Remove/Query hyperlink

		internal void AddHyperlink(DrawingObject shape, Hyperlink hyperlink)
		{
			// Counts up only when the object had no link before, so replacing one link with
			// another leaves the total unchanged.
			if (shape._cNvPr._hyperlink == null)
				HyperlinkCount++;
			shape._cNvPr._hyperlink = hyperlink;
		}

		internal void RemoveHyperlink(DrawingObject shape)
		{
			if (shape._cNvPr._hyperlink != null)
			{
				HyperlinkCount--;
				shape._cNvPr._hyperlink = null;
			}
		}

		/// <summary>
		/// Returns the index-th shape with a hyperlink, in depth-first order with a group's own
		/// link counted before its children. It returns null when index runs past the last one. For
		/// example, with shapes A (linked) and group G containing linked B, index 1 skips A, down
		/// to 0, then finds B inside G.
		/// </summary>
		internal Shape GetHyperlinkShape(int index)
		{
			int count = _shapes._size;
			Shape[] shapes = _shapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				Shape shape = shapes[i];
				if (shape._cNvPr._hyperlink != null)
				{
					if (index == 0)
						return shape;
					index--;
				}
				if (shape is GroupShape gs)
				{
					// Passes the remaining index by reference, so the count carries on through the
					// group's children.
					shape = gs.GetHyperlinkShape(ref index);
					if (shape != null)
						return shape;
				}
			}
			return null;
		}

		/// <summary>
		/// Clears the links on top-level shapes and, through each group, on their children, then
		/// sets the count to zero without counting.
		/// </summary>
		internal void RemoveHyperlinks()
		{
			int count = _shapes._size;
			Shape[] shapes = _shapes._innerArray;
			for (int i = 0; i < count; i++)
			{
				Shape shape = shapes[i];
				shape._cNvPr._hyperlink = null;
				if (shape is GroupShape gs)
				{
					gs.RemoveHyperlinks();
				}
			}
			HyperlinkCount = 0;
		}
		#endregion


		#region ShapeEditingData
		/// <summary>
		/// Holds at most one editing session; it is null when none is active.
		/// </summary>
		public ShapeEditingData ShapeEditingData
		{
			get { return currentShapeEditing; }
			private set { currentShapeEditing = value; }
		}

		/// <summary>
		/// 开始编辑图形路径:贝塞尔曲线手柄调整
		/// </summary>
		public void StartEditingShape(Shape shape, int selectedPathIndex = -1, int selectedNodeIndex = -1)
		{
			// Shapes without editable points are ignored, and a call while any session is open
			// does nothing.
			if (!shape.CanEditPoints)
				return;
			if (ShapeEditingData == null)
			{
				// Notifies the UI before the session exists and again after the paths are rebuilt,
				// so the display moves from normal to node-editing state.
				shape.NotifyUI(false, true, true);
				ShapeEditingData = CreateShapeEditingData();
				ShapeEditingData.SelectedPathIndex = selectedPathIndex;
				ShapeEditingData.SelectedNodeIndex = selectedNodeIndex;
				ShapeEditingData.Shape = shape;
				WorkbookSet workbookSet = ownerWorksheet._workbookSet;
				if (workbookSet._isUIManagerAttached)
				{
					UIManager uiManager = workbookSet._uiManager;
					if (uiManager.CanFireShapeChanged(null))
					{
						uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs(shape, ShapeChangeType.Edit));
					}
				}
				// Lines keep their geometry. Other shapes are turned into explicit custom paths
				// first, so the layout invalidated next uses those paths.
				if (shape.AutoShapeType != AutoShapeType.Line)
				{
					BuildCustomPath(shape, false);
					//重新布局
					InvalidateLayout(shape, true, false, true);
					shape.NotifyUI(true, true, true);
				}
			}
		}

		//构造图形路径
		internal void BuildCustomPath(Shape editingShape, bool isChangedLayout)
		{
			// The vertical UI scale defaults to 1 when no UI manager is attached.
			WorkbookSet workbookSet = ownerWorksheet.WorkbookSet;
			double scaleHeight = 1;
			if (workbookSet._isUIManagerAttached)
			{
				UIManager uiManager = workbookSet.UIManager;
				scaleHeight = uiManager.GetScaleDimension(ownerWorksheet).Height;
			}
			Rectangle paintRect;
			if (this.Worksheet.Type == _WorksheetType.Chart)
			{
				paintRect = GetPaintRect(editingShape, out _);
			}
			else
			{
				paintRect = GetRectangleFromAnchorPoints(null, editingShape, ownerWorksheet._view.DisplayFormulas, true, scaleHeight);
			}
			// When the layout changed, the old paths are thrown away and the shape data rebuilt
			// before the freeform is taken from the shape.
			if (isChangedLayout)
			{
				editingShape.ShapeProperties._paths.Clear();
				editingShape.EnsureData();
			}
			FreeFormBuilder ffb = FreeFormBuilder.FromShape(editingShape, paintRect, false, false);
			Shape shedelperShape = new Shape(AutoShapeType.Default);
			// Builds into a throwaway shape with the rectangle moved to the origin, so the copied
			// paths are relative to the shape and not to the sheet.
			paintRect.Location = new Point(0, 0);
			ffb.BuildCustomShapeProperties(shedelperShape, paintRect, true);
			editingShape.ShapeProperties._paths = shedelperShape.ShapeProperties._paths;
		}

		/// <summary>
		/// 创建Shape编辑数据对象
		/// </summary>
		protected virtual ShapeEditingData CreateShapeEditingData(ShapeEditingData.ShapeEditingType shapeEditingType = ShapeEditingData.ShapeEditingType.ShapeNodes)
		{
			return new ShapeEditingData(shapeEditingType);
		}


		/// <summary>
		/// 结束编辑图形: Shape路径每个节点相关
		/// </summary>
		public void StopEditingShape()
		{
			ShapeEditingData sed = ShapeEditingData;
			// Only a node-editing session is torn down here. Otherwise, when exactly one shape is
			// selected, its formula editing is switched off.
			if (sed != null && sed._editingShapeNodes)
			{
				Shape shape = sed.Shape;
				if (shape.AutoShapeType != AutoShapeType.Line)
				{
					// Drops the custom paths built when editing started, then re-lays out the
					// shape.
					shape.ShapeProperties._paths.Clear();
					InvalidateLayout(shape, true, false, true);
					shape.NotifyUI(true, true, true);
				}
				else
				{
					//Line形状去掉顶点标记
					shape.NotifyUI(false, true, true);
				}
				// Clears the cache and the session before the second UI refresh and before the
				// event, whose null shape marks that editing ended.
				sed.ClearCache(true);
				ShapeEditingData = null;
				WorkbookSet workbookSet = ownerWorksheet._workbookSet;
				if (workbookSet._isUIManagerAttached)
				{
					shape.NotifyUI(false, true, true); // 去掉顶点标记后更新
					UIManager uiManager = workbookSet._uiManager;
					if (uiManager.CanFireShapeChanged(null))
					{
						uiManager.OnShapeChanged(ownerWorksheet, new ShapeEventArgs((IShape)null, ShapeChangeType.Edit));
					}
				}
			}
			else if (selectedShapes._size == 1)
			{
				Shape shape = selectedShapes._innerArray[0];
				shape.IsEditingFormula = false;
			}
		}


		/// <summary>
		/// 操作开始：图形：缩放、movebound、cellnote、notes
		/// </summary>
		public void StartAction(Shape[] shapes, ShapeEditingData.ShapeEditingType shapeAction)
		{
			// An open session of type None or CroppingPicture is kept and the call returns. Any
			// other open session, node editing included, is replaced.
			ShapeEditingData sed = ShapeEditingData;
			if (sed != null)
			{
				if (sed.EditingType == ShapeEditingData.ShapeEditingType.None
					|| sed.EditingType == ShapeEditingData.ShapeEditingType.CroppingPicture)
				{
					return;
				}
			}
			ShapeEditingData = new ShapeEditingData(shapeAction);
			if (shapes != null)
			{
				// The shape array is given to the session as ProcessingShapes when one is passed;
				// a null array leaves that unset.
				ShapeEditingData.ProcessingShapes = new DynamicArray<Shape>(shapes);
			}
		}


		/// <summary>
		/// 操作完成：图形：缩放、movebound、cellnote、notes：一次onmouseup后处理的
		/// </summary>
		public void StopMouseAction()
		{
			// Ends only move, resize, rotate and adjust-handle sessions. Node-editing and cropping
			// sessions survive a mouse-up.
			ShapeEditingData sed = ShapeEditingData;
			if (sed != null && (sed.EditingType == ShapeEditingData.ShapeEditingType.ShapeMove
				|| sed.EditingType == ShapeEditingData.ShapeEditingType.ShapeResize
				|| sed.EditingType == ShapeEditingData.ShapeEditingType.ShapeRotate
				|| sed.EditingType == ShapeEditingData.ShapeEditingType.ShapeAdjustHandles))
			{
				ShapeEditingData = null;
			}
		}

		/// <summary>
		/// Ends node editing first, then cropping, leaving no shape-editing session open.
		/// </summary>
		internal void StopProcessingAction()
		{
			StopEditingShape();
			StopCropping(true);
		}

		#endregion

		#region for ui editing

		#region UI 下图形相关方法

		/// <summary>
		/// Works out the full, uncropped image rectangle from the displayed one. The crop edges are
		/// scaled by 1e-05 and used as fractions of the image size.
		/// </summary>
		public Rectangle GetPictureSourceImageRectangle(Picture pic)
		{
			ImageBrush imgFill = pic._blipFill;
			double widthPercent = imgFill._y.Left * 1e-05;
			double widthPercentWithOffset = imgFill._y.Right * 1e-05;
			double heightPercent = imgFill._y.Top * 1e-05;
			double heightPercentWidthOffset = imgFill._y.Bottom * 1e-05;
			Rectangle pictureRect;
			if (this.Worksheet.Type == _WorksheetType.Chart)
			{
				pictureRect = GetShapeRectInChartSheet(pic, 1);
			}
			else
			{
				pictureRect = GetRectangleFromAnchorPoints(null, pic, false, true, 1);
			}
			double total = widthPercent + widthPercentWithOffset;
			double totalHeight = heightPercent + heightPercentWidthOffset;
			// If the crops on an axis add up to 1 or more, the division below would divide by zero
			// or give a negative size, so the displayed rectangle is returned unchanged.
			if (total >= 1 || totalHeight >= 1)
			{
				return pictureRect;
			}
			// Example: left and right crops of 0.1 each give 0.2 in total. A displayed width of 80
			// then gives a full width of 80 / 0.8 = 100, and x sits at the displayed left minus
			// 0.1 * 100 = 10.
			double imgRectWidth = pictureRect.Width / (1 - total);
			double imgRectHeight = pictureRect.Height / (1 - totalHeight);
			double x = Math.Round(pictureRect.Left - widthPercent * imgRectWidth, MidpointRounding.AwayFromZero);
			double y = Math.Round(pictureRect.Top - heightPercent * imgRectHeight, MidpointRounding.AwayFromZero);
			pictureRect = new Rectangle(x, y, x + imgRectWidth, y + imgRectHeight);
			return pictureRect;
		}

		/// <summary>
		/// Same scaling as GetPictureSourceImageRectangle, followed by flip, rotation and
		/// right-to-left mirroring about the centre of the displayed rectangle.
		/// </summary>
		public Rectangle GetPaintingPictureSourceImageRectangle(Picture pic, bool isRightToLeft = false)
		{
			ImageBrush imgFill = pic._blipFill;
			double widthPercent = imgFill._y.Left * 1e-05;
			double widthPercentWithOffset = imgFill._y.Right * 1e-05;
			double heightPercent = imgFill._y.Top * 1e-05;
			double heightPercentWidthOffset = imgFill._y.Bottom * 1e-05;
			Rectangle pictureRect;
			if (this.Worksheet.Type == _WorksheetType.Chart)
			{
				pictureRect = GetShapeRectInChartSheet(pic, 1);
			}
			else
			{
				pictureRect = GetRectangleFromAnchorPoints(null, pic, false, true, 1);
			}
			// Keeps the displayed rectangle, because every mirror and the rotation below use its
			// centre and not the enlarged image's centre.
			var rect = pictureRect;
			double total = widthPercent + widthPercentWithOffset;
			double totalHeight = heightPercent + heightPercentWidthOffset;
			if (total >= 1 || totalHeight >= 1)
			{
				return pictureRect;
			}
			double imgRectWidth = pictureRect.Width / (1 - total);
			double imgRectHeight = pictureRect.Height / (1 - totalHeight);
			double x = Math.Round(pictureRect.Left - widthPercent * imgRectWidth, MidpointRounding.AwayFromZero);
			double y = Math.Round(pictureRect.Top - heightPercent * imgRectHeight, MidpointRounding.AwayFromZero);
			pictureRect = new Rectangle(x, y, x + imgRectWidth, y + imgRectHeight);

			Point center = new Point(rect.X + rect.Width / 2d, rect.Y + rect.Height / 2d);
			if (pic.HorizontalFlip)
			{
				double centerX = center.X;
				// Reflects both edges across the centre and takes the smaller one as the new X.
				// For example, centre 50 with an image spanning 40 to 120 reflects to 60 and -20,
				// giving -20.
				pictureRect.X = Math.Min(pictureRect.X + (centerX - pictureRect.X) * 2, pictureRect.Right + (centerX - pictureRect.Right) * 2);
			}
			if (pic.VerticalFlip)
			{
				double centerY = center.Y;
				pictureRect.Y = Math.Min(pictureRect.Y + (centerY - pictureRect.Y) * 2, pictureRect.Bottom + (centerY - pictureRect.Bottom) * 2);
			}
			double angle = pic.Rotation;
			if (angle != 0)
			{
				// Rotation is in degrees, turned into radians for the helper, and the result is
				// then corrected for the picture.
				pictureRect = GeometryHelper.Rotate(center, pictureRect, angle * Math.PI / 180d);
				CorrectDrawingObjectRectangle(pic, ref pictureRect);
			}
			// Applied after rotation, so right-to-left mirroring works on the already rotated
			// rectangle.
			if (isRightToLeft)
			{
				var left = center.X;
				pictureRect.X = Math.Min(pictureRect.X + (left - pictureRect.X) * 2, pictureRect.Right + (left - pictureRect.Right) * 2);
			}
			return pictureRect;
		}

		/// <summary>
		/// 结束绘制图形选中状态
		/// </summary>
		/// <param name="shape"></param>
		public void StopSelectDrawingObjectRectangle(Shape shape)
		{
			// Takes the preview shape out of both the painting layout and the anchor tree.
			RemoveFromPaintingLayout(shape);
			RemoveFromAnchorTree(shape);
		}

		/// <summary>
		/// 开始绘制图形选中状态
		/// </summary>
		/// <param name="shape"></param>
		/// <param name="isSelection"></param>
		public static void StartSelectDrawingObjectRectangle(Shape shape, Theme theme, bool isSelection)
		{
			var props = shape.ShapeProperties;
			// Fill is requested from the default style only for a non-selection preview of a shape
			// type that is filled.
			GenerateDefaultStyle(ref props._shapeStyle, true, !isSelection && IsFill(shape.AutoShapeType), false, false);
			if (isSelection)
			{
				// A selection box gets a half-transparent fill and an outline whose width is 96
				// divided by the screen DPI. That is 1 at 96 DPI and 0.5 at 192 DPI.
				props._fill = new SolidColorBrush(SchemeColor.CreateArgbColor(-1))
				{
					Transparency = 0.5
				};
				props._lineProperties = new Pen(
					new SolidColorBrush(SchemeColor.CreateArgbColor(-8421505)),
					96d / WindowsGraphics.GetScreenDpi());
			}
			else
			{
				// A shape preview uses its real theme fill and outline, and then any theme
				// extension data is applied to it.
				props._fill = props.GetFillBrush(theme, shape, true, false, false);
				props._lineProperties = props.GetOutlinePen(shape, theme, true, false, 1d);
				theme.extensionData?.ApplyToShapeTree(shape, null);
			}
		}

        #region Chart

        /// <summary>
        /// An empty worksheet reference makes AddChart detect the data range from the sheet itself.
        /// </summary>
        IShape IShapes.AddChart(Charts.BuiltInChartStyles style, Charts.ChartType chartType, double left, double top, double width, double height, bool newLayout)
        {
            return AddChart((int)style, chartType, left, top, width, height, newLayout, WorksheetReference.Empty);
        }

        IShape IShapes.AddChart(Charts.ChartType chartType, double left, double top, double width, double height, bool newLayout)
        {
            return AddChart(chartType, left, top, width, height, newLayout, WorksheetReference.Empty);
        }

        /// <summary>
        /// Style -1 falls through to the chart type's default style, because every style of 0 or
        /// less does.
        /// </summary>
        internal Shape AddChart(ChartType chartType, double left, double top, double width, double height, bool newLayout, WorksheetReference worksheetReference, bool autoDetectXSourceExtra = true)
        {
            return AddChart(-1, chartType, left, top, width, height, newLayout, worksheetReference, autoDetectXSourceExtra);
        }

        internal Shape AddChart(int style, ChartType chartType, double left, double top, double width, double height, bool newLayout, WorksheetReference worksheetReference, bool autoDetectXSourceExtra = true)
        {
            // Returns null without creating anything when modern controls are off and the chart
            // engine flag is on.
            if (!ownerWorksheet._workbook.CompatibleFeatures.IsModernControl && ownerWorksheet._workbook.CompatibleFeatures.ChartEngine)
            {
                return null;
            }
            Worksheet sheet = this.Worksheet;
            Worksheet dataSheet;
            Reference dataRange;
            if (worksheetReference.IsEmpty)
            {
                dataSheet = sheet;
                {
                    // Takes the first detected range, then limits it to the part of the sheet that
                    // can be reached.
                    var result = ChartHelper.DetectChartDataRange(sheet);
                    dataRange = result[0];
                }
                sheet.RefineAccessibleRangeReference(ref dataRange);
            }
            else
            {
                dataSheet = worksheetReference.WorksheetInternal;
                dataRange = worksheetReference.Range;
            }
            Reference dataRange2;
            Reference seriesRefRange;
            Reference categoryRange;
            RowCol? rowCol = null;
            // An empty range or a single empty cell gives a chart with no series, and range
            // detection is skipped.
            var dataRangeIsEmpty = dataRange.IsEmpty() || (dataRange.IsOneCell() && ChartHelper.IsEmptyCell(dataSheet, dataRange.Row, dataRange.Column));

            if (!dataRangeIsEmpty)
            {
                // A failed detection stops the call, and it returns null before any chart object
                // is built.
                if (!ChartHelper.DetectChartRanges(dataSheet, dataRange.Row, dataRange.Column, dataRange.Row2, dataRange.Column2, chartType, ref rowCol, out seriesRefRange, out dataRange2, out categoryRange, autoDetectXSourceExtra, null))
                    return null;
            }
            else
            {
                dataRange2 = Reference.Empty;
                seriesRefRange = Reference.Empty;
                categoryRange = Reference.Empty;
            }
            Workbook workbook = ownerWorksheet._workbook;
            bool isChartEx = ChartHelper.IsChartEx(chartType);

            ChartObject chartObject = isChartEx ? new ChartObjectEx() : new ChartObject();
            // Series run as rows when the new layout is used or when the series-name range is a
            // single cell.
            bool seriesAsRows = newLayout || (seriesRefRange.IsEmpty() == false && seriesRefRange.IsOneCell());
            // && binds tighter than ||, so the legend is hidden for a non-Ex chart without the new
            // layout, or for any type that IsPieOrStockChartType accepts.
            bool hideLegend = !isChartEx && !newLayout || IsPieOrStockChartType(chartType);
            chartObject._style = style <= 0 ? ChartHelper.GetDefaultStyle(chartType) : style;

            int serieCountPerEach;
            int seriesName;
            int trendlineLegendStart;
            DisplayBlanksAs chartDisplayBlanksAs;
            if (!ChartHelper.AddChart(workbook, chartObject, chartType, false
                                        , out bool? rounded
                                        , out serieCountPerEach
                                        , out seriesName
                                        , out trendlineLegendStart
                                        , out chartDisplayBlanksAs))
                return null;

            GraphicFrame shape = new GraphicFrame(chartObject, null);
            // If the frame cannot be placed, the chart object already built is dropped and null is
            // returned.
            if (!PlaceShape(shape, left, top, width, height, false))
                return null;
            ChartHelper.InitializeChartObject(workbook, shape, chartObject
                                    , seriesAsRows, hideLegend, rounded
                                    , serieCountPerEach, seriesName, trendlineLegendStart
                                    , chartDisplayBlanksAs);

            // DetectChartRanges sets rowCol by reference; only Columns makes the series run along
            // columns.
            bool isColumnChartHorizontal = rowCol == RowCol.Columns;
            if (!dataRangeIsEmpty)
            {

                PlotArea plotArea = chartObject.PlotArea;
                // 创建默认样式
                plotArea.InitializeSpPr(chartObject, chartType);
                int chartCount = plotArea.ChartCount;
                Chart chart;
                Chart lineChart;
                // In a two-chart plot area, chart 1 takes the main series and chart 0 the line
                // series, and the line chart is initialised first.
                if (chartCount == 2)
                {
                    chart = plotArea.GetChart(1);
                    lineChart = plotArea.GetChart(0);
                    lineChart.Initialize(chartObject, chartType);
                }
                else
                {
                    chart = plotArea.GetChart(0);
                    lineChart = null;
                }

                chart.Initialize(chartObject, chartType);
                int lineCount = 0;

                if (lineChart != null)
                {
                    bool hasSeriesName = !seriesRefRange.IsEmpty();

                    // The line chart uses the first row, or the first column when horizontal, of
                    // the name and category ranges. Those ranges then move on by one, so the main
                    // chart starts after it. For example, categories in rows 2 to 5 give row 2 to
                    // the line chart and start the main chart at row 3.
                    lineCount = 1;
                    if (!isColumnChartHorizontal)
                    {
                        lineChart.GenerateSeries(chartObject, dataSheet, chartType, hasSeriesName ? new Reference(seriesRefRange.Row, seriesRefRange.Column, seriesRefRange.Row, seriesRefRange.Column2) : Reference.Empty,
                                              new Reference(categoryRange.Row, categoryRange.Column, categoryRange.Row, categoryRange.Column2), dataRange2, isColumnChartHorizontal, 0, 0);
                        if (hasSeriesName)
                        {
                            seriesRefRange.Row++;
                        }
                        categoryRange.Row++;
                    }
                    else
                    {
                        lineChart.GenerateSeries(chartObject, dataSheet, chartType, hasSeriesName ? new Reference(seriesRefRange.Row, seriesRefRange.Column, seriesRefRange.Row2, seriesRefRange.Column) : Reference.Empty,
                                              new Reference(categoryRange.Row, categoryRange.Column, categoryRange.Row2, categoryRange.Column), dataRange2, isColumnChartHorizontal, 0, 0);
                        if (hasSeriesName)
                        {
                            seriesRefRange.Column++;
                        }
                        categoryRange.Column++;
                    }

                }
                // lineCount is 1 for a combination chart and 0 otherwise, and it is passed through
                // as the main chart's starting series offset.
                chart.GenerateSeries(chartObject, dataSheet, chartType, seriesRefRange, categoryRange, dataRange2, isColumnChartHorizontal, lineCount, 0);
                int serCount = chart.Count;
                // The legend is shown only when it is not hidden, there is more than one series,
                // and the chart is not an Ex chart.
                if (!hideLegend && serCount > 1 && !isChartEx)
                    chartObject.ShowLegend(workbook, true);
                plotArea.UpdateCategoryDataDirection(chartObject);
            }
            // Style is applied even to a chart without series, and the UI hears of the new chart
            // only after it is complete.
            chartObject.ApplyChartStyle(null);
            WorkbookSet _workbookSet = sheet._workbookSet;
            if (_workbookSet._isUIManagerAttached)
            {
                shape.NotifyUI(true, true, true);
                _workbookSet._uiManager.OnShapeChanged(sheet, new ShapeEventArgs(shape, ShapeChangeType.Create));
            }
            return shape;
        }

        /// <summary>
        /// Tests the chart type against a fixed list; AddChart uses the result to hide the legend.
        /// </summary>
        private bool IsPieOrStockChartType(ChartType chartType)
        {
            switch (chartType)
            {
                case ChartType.Bar3DStacked:
                case ChartType.Bar3DStacked100:
                case ChartType.Pie3D:
                case ChartType.Pie3DExploded:
                case ChartType.BarOfPie:
                case ChartType.Doughnut:
                case ChartType.DoughnutExploded:
                case ChartType.Pie:
                case ChartType.PieExploded:
                case ChartType.PieOfPie:
                case ChartType.StockHLC:
                case ChartType.StockOHLC:
                case ChartType.StockVHLC:
                case ChartType.StockVOHLC:
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        /// <summary>
        /// Builds a note with automatic insets, a mitred outline, and indexed colours for its line
        /// and fill. It sets no anchors or visibility.
        /// </summary>
        internal static CellNote CreateCellNoteShape()
        {
            CellNote note = new CellNote();
            note._insetAuto = true;
            Pen pen = new Pen();
            pen.LineJoin = LineJoin.Miter;
            pen.Brush = new SolidColorBrush(SchemeColor.CreateIndexedColor(64));
            note.ShapeProperties._lineProperties = pen;
            note.ShapeProperties._fill = new SolidColorBrush(SchemeColor.CreateIndexedColor(80));
            return note;
        }

        internal static CellNote CreateDefaultCellNote(Worksheet worksheet, int row, int column)
        {
            CellNote note = CreateCellNoteShape();
            AnchorPoint topLeft;
            Reference mergeArea;
            // A merged cell anchors the note at the merge's top row and just right of its last
            // column. Otherwise it anchors just right of the cell itself.
            if (worksheet._layoutManager.FindMergedCell(row, column, out mergeArea))
            {
                topLeft = new AnchorPoint(mergeArea.Row, 0, mergeArea.Column2 + 1, 0);
            }
            else
            {
                topLeft = new AnchorPoint(row, 0, column + 1, 0);
            }
            double notesX, notesY;
            worksheet.Drawing.GetDistance(ref AnchorPoint.Origin, ref topLeft,
                out notesX, out notesY);
            // A 145 by 80 box starts at the anchor's distance from the origin and is moved 15
            // right and 10 up. An anchor at (200, 40) gives 215, 30 to 360, 110.
            Rectangle notesRect = new Rectangle(notesX, notesY,
                notesX + 145,
                notesY + 80);
            notesRect.Offset(15, -10);
            double deltaX, deltaY;
            // When the box would fall outside the allowed area, it is shifted by the suggested
            // deltas and then clamped so no edge or size is negative.
            if (worksheet.Drawing.ShouldRefineAnchorAfterMove(notesRect.left,
                notesRect.top, notesRect.right, notesRect.bottom, out deltaX, out deltaY))
            {
                notesRect.left += deltaX;
                notesRect.top += deltaY;
                notesRect.right += deltaX;
                notesRect.bottom += deltaY;
                if (notesRect.left < 0) notesRect.left = 0;
                if (notesRect.top < 0) notesRect.top = 0;
                if (notesRect.Width < 0) notesRect.Width = 0;
                if (notesRect.Height < 0) notesRect.Height = 0;
            }
            note._startAnchorPoint = worksheet.Drawing.MoveBy(AnchorPoint.Origin, notesRect.left, notesRect.top);
            // The end anchor is always placed 145 by 80 from the start, so the note's size does
            // not depend on the clamping above.
            note._endAnchorPoint = worksheet.Drawing.MoveBy(note._startAnchorPoint, 145, 80);
            note._placement = Placement.MoveAndSize;
            // New default notes stay hidden and move and resize with their cells.
            note.Visible = false;
            return note;
        }

        #endregion

        #region GroupShape


        /// <summary>
        /// recursively find specific shape from any child shape of current container
        /// </summary>
        /// <param name="container"></param>
        /// <param name="targetShapeName"></param>
        /// <returns></returns>
        internal static Shape FindShapeInsideCompositeShape(ICompositeShape container, string targetShapeName)
        {
            // Searches depth-first, checking each child's name before going into it, and returns
            // the first match. The name test uses ==, so it is case-sensitive, unlike the sheet's
            // name lookup.
            int count = container.Count;
            for (int i = 0; i < count; i++)
            {
                if (container[i].Name == targetShapeName)
                {
                    return (Shape)container[i];
                }
                if (container[i] is ICompositeShape containerInner)
                {
                    Shape shapeTar = FindShapeInsideCompositeShape(containerInner, targetShapeName);
                    if (shapeTar != null) return shapeTar;
                }
            }
            return null;
        }

        /// <summary>
        /// 获得组及其嵌套组内的可见图形
        /// </summary>
        /// <param name="container"></param>
        /// <returns></returns>
        public static Shape[] GetVisibleChildren(ICompositeShape container)
        {
            int count = container.Count;
            List<Shape> shapes = new List<Shape>();
            for (int i = 0; i < count; i++)
            {
                // Nested containers are always opened up, whatever their own visibility, and the
                // containers themselves are never added. Only visible leaf shapes make it into the
                // result.
                if (container[i] is ICompositeShape groupItem)
                {
                    shapes.AddRange(GetVisibleChildren(groupItem));
                }
                else
                {
                    var shape = container[i] as Shape;
                    if (shape != null && shape.Visible)
                    {
                        shapes.Add(shape);
                    }
                }
            }
            return shapes.ToArray();
        }
        #endregion

        /// <summary>
        /// True for a selected shape, unless it is a container with a selected direct child.
        /// Grandchildren are not checked.
        /// </summary>
        public static bool IsProcessedShape(IShape shape)
        {
            if (shape.Selected)
            {
                if (shape is ICompositeShape shapes)
                {
                    int count = shapes.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (shapes[i].Selected)
                            return false;
                    }
                }
                return true;
            }
            return false;
        }

        #endregion
    }
}
