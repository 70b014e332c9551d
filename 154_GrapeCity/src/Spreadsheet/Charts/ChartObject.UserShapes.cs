/*
 * Moves a chart between sheets and serves as the shape container for user shapes drawn inside the
 * chart, along with the chart's source-data setters. Location detaches the chart's graphic frame
 * from selection and any group, then pastes it into an existing single-chart sheet or places it on
 * the destination drawing with converted anchors. The IShapes members build shapes and hand them
 * to AddShapeInternal or PlaceShape, which compute anchor points and insert the shape into
 * _userShapes. Name and id lookups go through the shapesByName and shapesById maps. UI
 * notifications and shape events are raised only when a UI manager is attached to the workbook
 * set.
 */
using System;
using System.IO;
using GrapeCity.Drawing;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.Slicers;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.API.Drawing;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartObject : GraphicObject, IChartObject, IDrawingObject, IShapeRange, IShapeBase, ICompositeShape, ISheet, IShapes, IChart, ICellRangeDataSourceOwner<NumberValue>, ICellRangeDataSourceOwner<StringValue>, ICellRangeDataSourceOwner<double>, IChartGroups
	{
		/// <summary>
		/// Returns the destination sheet, or null when the request is rejected. With NewSheet and
		/// isLocateChartSheet the current sheet is returned and nothing moves. With Object the
		/// frame goes to the sheet called name.
		/// </summary>
		internal Worksheet Location(bool isLocateChartSheet, ChartLocation where, string name, bool nameChecking)
		{
			Worksheet destWorksheet = WorksheetDrawing.Worksheet;
			var worksheetCollection = destWorksheet._workbook._worksheets;
			Rectangle rect = Rectangle.Empty;
			GraphicFrame graphicFrame = (GraphicFrame)_parent;
			Placement? anchor = null;
			Worksheet destSheet = null;
			switch (where)
			{
				case ChartLocation.NewSheet:
					if (isLocateChartSheet)
						return destWorksheet;
					else
					{
						if (nameChecking)
						{
							// An existing sheet with this name rejects the move. An empty name
							// skips the check and is passed on to AddInternal.
							if (!string.IsNullOrEmpty(name) && worksheetCollection[name] != null)
								return null;
						}
						// Creates a visible chart-type sheet using the current sheet's index. Only
						// the frame's width and height are taken from the new sheet, which makes
						// rect non-empty so the frame is later placed with explicit bounds.
						destSheet = worksheetCollection.AddInternal(name, ((ISheet)destWorksheet).Index, WorksheetType.Chart, true, true, false, SheetVisibility.Visible);
						double width, height;
						destSheet.Drawing.GetBoundsForChartSheet(1.0, out width, out height);
						rect.Width = width;
						rect.Height = height;
						graphicFrame._anchor = Placement.FreeFloating;
						anchor = Placement.FreeFloating;
					}
					break;

				case ChartLocation.Object:
					// With nameChecking, destSheet is assigned inside this condition and must name
					// an existing sheet other than the current one.
					if (nameChecking 
						&& (string.IsNullOrEmpty(name) || (destSheet = worksheetCollection[name]) == null || destSheet == destWorksheet))
						return null;

					// When moving off a chart sheet, its drawing must hold exactly one chart.
					if (isLocateChartSheet && ((IChartObjects)WorksheetDrawing).Count != 1)  // チャートシートのみ移動可能
						return null;

					if (!nameChecking)
						destSheet = worksheetCollection[name];

					if (isLocateChartSheet)
					{
						destSheet._workbook.Select(true, destSheet);

						// グラフシートを移動する
						var visibleDrawingBounds = destWorksheet._workbookSet._isUIManagerAttached ?
							destWorksheet._workbookSet._uiManager.GetVisibleDrawingBounds(destWorksheet._workbook) : Rectangle.Empty;

						// Centers a default-sized chart in the visible drawing area. For example,
						// a visible width of 800 and a DefaultWidth of 400 give left + 200. If the
						// area is narrower than the chart, Max clamps the offset to 0 and the
						// chart starts at the visible left edge.
						double left = visibleDrawingBounds.left + Math.Max(0, (visibleDrawingBounds.Width - DefaultWidth) / 2.0);
						double top = visibleDrawingBounds.top + Math.Max(0, (visibleDrawingBounds.Height - DefaultHeight) / 2.0);
						var location = new Point(left, top);
						rect = new Rectangle(location, new Size(DefaultWidth, DefaultHeight));

						graphicFrame._anchor = Placement.FreeFloating;
						anchor = Placement.FreeFloating;
					}
					break;

				default:
					return null;
			}

			// This is the source drawing. The frame is deselected and ungrouped there before it is
			// moved.
			WorksheetDrawing drawing = graphicFrame.WorksheetDrawing;

			//(1.1)選択状態解除
			drawing.Deselect(graphicFrame);

			//(1.2)グループシェイプにグループ化されている場合、グループ解除
			if (graphicFrame._parent != null)
			{
				GroupShape parent = (GroupShape)graphicFrame._parent;
				// Takes the group's bounds in document space so the child's anchor points can be
				// rebuilt without the group before it is removed from the group.
				Rectangle boundsInDocument = drawing
					.GetRectangleFromAnchorPoints(null, parent, drawing.Worksheet.View.DisplayFormulas, true);
				// 親オブジェクトを考慮したオフセットを計算
				GroupShape.UpdateChildShapeUngroupedAnchorPoints(drawing, graphicFrame, parent, ref boundsInDocument);

				((ICompositeShape)parent).Remove(graphicFrame, false, true);
			}

			bool pasted = false;

			//(2)移動先のワークシートがグラフセットの場合は、グラフを挿入する
			if (destSheet.Type == _WorksheetType.Chart && destSheet._drawing._chartObjects.Length == 1)
			{
				var aSet = destSheet._drawing._chartObjects._innerArray[0];
				DrawingObject[] shapes;
				if (aSet.Paste(this, out shapes))
				{
					// 新たなグラフセットを挿入できたら、現在のグラフセットは削除（残っている場合は親を引き継がないので、管理できなくなる）
					graphicFrame.Delete(false, true, true, true);

					// 新たなグラフオブジェクトに操作を進める
					graphicFrame = (GraphicFrame)aSet._parent;
					// Skips the placement below, because the pasted chart already lives on the
					// destination.
					pasted = true;
				}
			}

			// An empty rect means an Object move onto a regular sheet, so the frame keeps its own
			// anchor points. Otherwise the bounds computed above are used.
			if (!pasted)
			{
				//(3)グラフオブジェクトを配置する
				if (rect.IsEmpty)
					destSheet.Drawing.PlaceTo(graphicFrame, ref graphicFrame._startAnchorPoint, ref graphicFrame._endAnchorPoint, false, false, anchor);
				else
					destSheet.Drawing.PlaceTo(graphicFrame, rect.left, rect.top, rect.Width, rect.Height, anchor);

				// The frame becomes top-level on the destination, since any group membership was
				// removed earlier.
				graphicFrame._parent = null;

				if (associatedGraphic != null)
					associatedGraphic.MoveTo(destSheet);

				// Rewrites the anchors as plain distances with -1 in the row and column slots. The
				// end anchor holds the size rather than a position. For example, a start at
				// (10,20) and an end at (510,320) become (-1,20,-1,10) and (-1,300,-1,500).
				if (where == ChartLocation.NewSheet)
				{
					var anchorPoint = AnchorPoint.Origin;
					double x, y;
					destSheet.Drawing.GetDistance(ref anchorPoint, ref graphicFrame._startAnchorPoint, out x, out y);
					double width, height;
					destSheet.Drawing.GetDistance(ref graphicFrame._startAnchorPoint, ref graphicFrame._endAnchorPoint, out width, out height);
					graphicFrame._startAnchorPoint = new AnchorPoint(-1, y, -1, x);
					graphicFrame._endAnchorPoint = new AnchorPoint(-1, height, -1, width);

					if (associatedGraphic != null)
					{
						// The associated graphic gets the same size as the frame, placed at the
						// origin.
						rect.Location = new Point();
						rect.Width = width;
						rect.Height = height;
						associatedGraphic.SetBounds(rect);
					}
				}
			}

			// A hidden destination sheet is selected in its workbook, and the frame is selected as
			// well.
			if (destSheet?.Visible == SheetVisibility.Hidden)
			{
				destSheet._workbook.Select(true, destSheet);
				graphicFrame.Select(true);
			}

			return destSheet;
		}

		#region IShapes

		/// <summary>
		/// The callout type is cast to AutoShapeType, so callouts pass through the same validation
		/// in CreateAutoShape as ordinary shapes.
		/// </summary>
		IShape IShapes.AddCallout(CalloutType a, double b, double c, double d, double e)
		{
			return CreateAutoShape((AutoShapeType)a, b, c, d, e);
		}

		/// <summary>
		/// Every ToCell variant in this region returns null without adding anything.
		/// </summary>
		IShape IShapes.AddCalloutToCell(CalloutType a, int b, int c, double d, double e)
		{
			return null;
		}

		/// <summary>
		/// Normalizes the endpoints so begin is not greater than end, adds a shape over that box,
		/// then flips it to restore the direction. For example, begin (100,50) and end (20,80) swap
		/// X to 20..100, which gives width 81 and height 31, followed by Flip(true).
		/// </summary>
		internal Shape AddConnectorInternal(Shape shape, double beginX, double beginY, double endX, double endY)
		{
			bool reqFlipX = beginX > endX;
			if (reqFlipX)
				Utils.Swap(ref beginX, ref endX);

			bool reqFlipY = beginY > endY;
			if (reqFlipY)
				Utils.Swap(ref beginY, ref endY);

			// The +1 keeps a purely horizontal or vertical connector at a size of at least 1.
			shape = AddShapeInternal(shape, beginX, beginY, endX - beginX + 1, endY - beginY + 1, true, true);
			if (shape != null)
			{
				if (reqFlipX)
					shape.Flip(true);

				if (reqFlipY)
					shape.Flip(false);
			}
			return shape;
		}

		IShape IShapes.AddConnector(ConnectorType a, double b, double c, double d, double e)
		{
			Worksheet worksheet = WorksheetDrawing.Worksheet;
			// The connector type is cast to AutoShapeType to create the underlying shape.
			var shape = WorksheetDrawing.CreateShapeInternal((AutoShapeType)a, worksheet);
			return AddConnectorInternal(shape, b, c, d, e);
		}

		IShape IShapes.AddConnectorToCell(ConnectorType a, int b, int c, int d, int e)
		{
			return null;
		}

		IShape IShapes.AddPicture(string a, bool b, bool c, double d, double e, double f, double g)
		{
			Worksheet worksheet = WorksheetDrawing.Worksheet;
			// When the ShapeEngine compatibility feature is set, no picture is added.
			if (worksheet._workbook.CompatibleFeatures.ShapeEngine)
				return null;

			var picture = new Picture();

			// A NaN or infinite width requests a resize. f and g are passed by ref to
			// CreateImageBrush and read afterwards as the picture size.
			bool reqResize = CoreRT.IsInfinityOrNaN(f);
			var imageBrush = WorksheetDrawing.CreateImageBrush(a, b, c, ref f, ref g);

			// 図形をシートに入りきらないサイズの配置
			var sheetBounds = WorksheetDrawing.GetRectangle(null, this, 1d, 1d, true);
			if (reqResize)
			{
				// Caps the size while keeping the aspect ratio. For example, a 1000x500 image on
				// an 800-wide sheet with d = 40 gives f = min(1000, 720 - 40) = 680 and g =
				// min(340, sheet height - 40).
				double aspect = f / g;
				f = Math.Min(f, sheetBounds.Width * 0.9 - d);
				g = Math.Min(f / aspect, sheetBounds.Height - d);
			}

			// PlaceShape fails when anchor points cannot be computed. The brush is attached only
			// after placement succeeds.
			if (!PlaceShape(picture, d, e, f, g))
				return null;

			picture.PictureBrush = imageBrush;
			picture.PictureBrush.RotateWithShape = true;

			picture.NotifyUI(true, true, true);

			var workbookSet = worksheet._workbookSet;
			if (workbookSet._isUIManagerAttached)
				workbookSet._uiManager.OnShapeChanged(worksheet, new ShapeEventArgs(picture, ShapeChangeType.Create));

			return picture;
		}

		IShape IShapes.AddPictureToCell(string a, bool b, bool c, int d, int e, double f, double g)
		{
			return null;
		}

		IShape IShapes.AddShape(AutoShapeType a, double b, double c, double d, double e)
		{
			return CreateAutoShape(a, b, c, d, e);
		}

		IShape IShapes.AddShapeToCell(AutoShapeType a, int b, int c, double d, double e)
		{
			return null;
		}

		IShape IShapes.AddFormControl(FormControl a, double b, double c, double d, double e)
		{
			return null;
		}

		IShape IShapes.AddFormControlToCell(FormControl a, int b, int c, double d, double e)
		{
			return null;
		}

		#region テキスト効果

		/// <summary>
		/// Returns the chart's drawing area at a scale of 1, which is the same rectangle AddPicture
		/// uses for its size limits.
		/// </summary>
		private Rectangle GetDrawingBounds()
		{
			return WorksheetDrawing.GetRectangle(null, this, 1d, 1d, true);
		}

		IShape IShapes.AddTextEffect(PresetTextEffect a, string b, string c, double d, bool e, bool f, double g, double h)
		{
			Worksheet worksheet = WorksheetDrawing.Worksheet;
			if (worksheet._workbook.CompatibleFeatures.ShapeEngine)
				return null;

			// A rectangle shape carries the text effect. Notifications stay suspended while its
			// properties are set and the text is auto-sized.
			var src = new Shape(AutoShapeType.Rectangle);
			src.SuspendNotifying();

			IShape shape = src;
			shape.TextEffect.Text = b;
			shape.TextEffect.PresetTextEffect = a;
			shape.TextEffect.FontName = c;
			shape.TextEffect.FontSize = d;
			shape.TextEffect.FontBold = e;
			shape.TextEffect.FontItalic = f;
			shape.TextFrame.AutoSize = true;
			shape.TextFrame.HorizontalOverflow = true;
			shape.TextFrame.VerticalOverflow = true;

			var bounds = GetDrawingBounds();

			// The space available for auto-sizing runs from the requested left or top edge to the
			// edge of the bounds. The full size is used when no position is given.
			double maxWidth = !CoreRT.IsInfinityOrNaN(g) ? (bounds.Width - g) : bounds.Width;
			double maxHeight = !CoreRT.IsInfinityOrNaN(h) ? (bounds.Height - h) : bounds.Height;

			Size localSize;
			src.AutoSizeText(true, new Size(maxWidth, maxHeight), out localSize, false, WorksheetDrawing, true);

			src.ResumeNotifying();

			// 製図の基準点の補正
			if (CoreRT.IsInfinityOrNaN(g))
			{
				// A missing left edge centers the text. For example, a bounds width of 600 and a
				// text width of 200 give g = 200. Text 700 wide gives g = 0, and its width is
				// clamped to 600.
				if (bounds.Width < localSize.Width)
				{
					g = 0;
					localSize.Width = bounds.Width;
				}
				else
				{
					g = (bounds.Width - localSize.Width) / 2;
				}
			}

			if (CoreRT.IsInfinityOrNaN(h))
			{
				if (bounds.Height < localSize.Height)
				{
					h = 0;
					localSize.Height = bounds.Height;
				}
				else
				{
					h = (bounds.Height - localSize.Height) / 2;
				}
			}

			double left, top, right, bottom;
			// When the box overflows, it is shifted back inside while its size is kept, with the
			// left or top edge clamped at 0. For example, g = 500 and width 200 in 600 give right
			// 600 and left 400.
			right = g + localSize.Width;
			bottom = h + localSize.Height;

			// シート内に図形が入る様に配置する
			if (right > bounds.Width)
			{
				right = bounds.Width;
				left = right - localSize.Width;
				if (left < 0)
					left = 0;
			}
			else
				left = g;

			if (bottom > bounds.Height)
			{
				bottom = bounds.Height;
				top = bottom - localSize.Height;
				if (top < 0)
					top = 0;
			}
			else
				top = h;

			// Unlike AddPicture, no OnShapeChanged event is raised here; only NotifyUI is called.
			if (!PlaceShape(src, left, top, right - left, bottom - top))
				return null;

			src.NotifyUI(true, true, true);
			return src;
		}

		IShape IShapes.AddTextEffectToCell(PresetTextEffect a, string b, string c, double d, bool e, bool f, int g, int h)
		{
			return null;
		}
		#endregion

		/// <summary>
		/// Calls Select(false) on each user shape in list order.
		/// </summary>
		void IShapes.SelectAll()
		{
			for (int i = 0; i < _userShapes._size; ++i)
			{
				var shape = _userShapes._innerArray[i];
				shape.Select(false);
			}
		}

		/// <summary>
		/// Builds a range over every user shape currently held by the chart.
		/// </summary>
		IShapeRange IShapes.Range()
		{
			return new ShapeRangeImpl(WorksheetDrawing, 0, _userShapes.ToArray());
		}

		/// <summary>
		/// A null argument yields an empty range. Integers index _userShapes directly, and an empty
		/// array returns null.
		/// </summary>
		IShapeRange IShapes.Range(params int[] shapeNames)
		{
			if (shapeNames != null)
			{
				var shapeRanges = new DynamicArray<Shape>(0);
				for (int i = 0; i < shapeNames.Length; i++)
					shapeRanges.Add(_userShapes._innerArray[shapeNames[i]]);
				if (shapeRanges._size != 0)
					return new ShapeRangeImpl(WorksheetDrawing, 0, shapeRanges.ToArray());
				return null;
			}
			return new ShapeRangeImpl(WorksheetDrawing, 0, Array.Empty<Shape>());
		}

		/// <summary>
		/// Names that are not found are skipped. If no name matches, the result is null rather than
		/// an empty range.
		/// </summary>
		IShapeRange IShapes.Range(params string[] shapeNames)
		{
			if (shapeNames != null)
			{
				var shapeRanges = new DynamicArray<Shape>(0);
				for (int i = 0; i < shapeNames.Length; i++)
				{
					var ds = FindShape(shapeNames[i]);
					if (ds != null)
						shapeRanges.Add(ds);
				}
				if (shapeRanges._size != 0)
					return new ShapeRangeImpl(WorksheetDrawing, 0, shapeRanges.ToArray());
				return null;
			}
			return new ShapeRangeImpl(WorksheetDrawing, 0, Array.Empty<Shape>());
		}

		/// <summary>
		/// Strings are looked up by name, Shape instances are added as they are, slicers contribute
		/// their parent frame, and integers index _userShapes. Values of any other type are
		/// ignored.
		/// </summary>
		IShapeRange IShapes.Range(params object[] shapeNames)
		{
			if (shapeNames != null)
			{
				var shapeRanges = new DynamicArray<Shape>(0);
				for (int i = 0; i < shapeNames.Length; i++)
				{
					var obj = shapeNames[i];
					if (obj is string sName)
					{
						var ds = FindShape(sName);
						if (ds != null)
							shapeRanges.Add(ds);
					}
					else if (obj is Shape shape)
						shapeRanges.Add(shape);
					else if (obj is Slicer slicer)
						shapeRanges.Add((Shape)(slicer._parent as GraphicFrame));
					else if (obj is int iName)
						shapeRanges.Add(_userShapes._innerArray[iName]);
				}
				if (shapeRanges._size != 0)
					return new ShapeRangeImpl(WorksheetDrawing, 0, shapeRanges.ToArray());
				return null;
			}
			return new ShapeRangeImpl(WorksheetDrawing, 0, Array.Empty<Shape>());
		}

		/// <inheritdoc />
		void IShapes.Delete()
		{
			// Any node editing or cropping in progress is stopped before shapes are removed.
			int count = _userShapes._size;
			if (count > 0)
			{
				var shapes = _userShapes._innerArray;

				if (WorksheetDrawing.ShapeEditingData != null)
				{
					if (WorksheetDrawing.ShapeEditingData.EditingType == ShapeEditingData.ShapeEditingType.ShapeNodes)
						WorksheetDrawing.StopEditingShape();
					else
						// for crop
						WorksheetDrawing.StopCropping(true);
				}

				// Walks backward, so entries not yet visited keep their positions if Remove
				// compacts the list.
				for (int i = count - 1; i >= 0; i--)
				{
					var shape = shapes[i];
					shape.NotifyUI(false, true, true);
					Remove(shape);
				}

				var worksheet = WorksheetDrawing.Worksheet;
				var workbookSet = worksheet._workbookSet;
				if (workbookSet._isUIManagerAttached)
				{
					// A single Delete event reports the removed shapes, using the count captured
					// before the loop.
					var args = new ShapeEventArgs(shapes, count, ShapeChangeType.Delete);
					workbookSet._uiManager.OnShapeChanged(worksheet, args);
				}
			}
		}

		IFreeFormBuilder IShapes.BuildFreeform(EditingType edittingType, double x, double y)
		{
			Worksheet worksheet = WorksheetDrawing.Worksheet;
			var ws = worksheet._workbookSet;
			// Returns null when the workbook set does not support shapes. Otherwise the workbook
			// set's factory creates a builder that has this chart as its owner.
			if (ws.IsSupported(SupportedFeatures.Shape))
			{
				var factory = ws._factory;
				var builder = factory.CreateFreeFormBuilder(this, edittingType, x, y);
				return builder;
			}
			else
				return null;
		}

		#region 簡易インデックス

		/// <summary>
		/// Returns null both for an unknown name and for an entry that is not a Shape.
		/// </summary>
		internal Shape FindShape(string shapeName)
		{
			if(!shapesByName.TryGetValue(shapeName, out var shape))
				return null;

			return shape as Shape;
		}

		internal Shape FindShape(uint id)
		{
			if (!shapesById.TryGetValue(id, out var shape))
				return null;

			return shape as Shape;
		}
		#endregion

		/// <summary>
		/// The rectangle arguments passed here are the left, top, right and bottom edges, that is
		/// x+width and y+height. The method returns null when anchor points cannot be computed.
		/// Otherwise it inserts the shape with index -1 and notifies the UI and fires the event
		/// only when a UI manager is attached.
		/// </summary>
		internal Shape AddShapeInternal(Shape shape, double x, double y, double width, double height, bool fireEvent = true, bool fitbounds = true)
		{
			Worksheet worksheet = WorksheetDrawing.Worksheet;
			shape._placement = Placement.MoveAndSize;
			shape._anchor = (Placement)(-1);
			var bounds = new Rectangle(x, y, x + width, y + height);
			if (!UpdateDrawingObjectAnchorPoints(shape, ref bounds, false, fitbounds))
				return null;

			InsertShape(shape, -1);

			var workbookSet = worksheet._workbookSet;
			if (workbookSet._isUIManagerAttached)
			{
				shape.NotifyUI(true, true, true);
				if (fireEvent)
					workbookSet._uiManager.OnShapeChanged(worksheet, new ShapeEventArgs(shape, ShapeChangeType.Create));
			}

			return shape;
		}

		private Shape CreateAutoShape(AutoShapeType shapeType, double x, double y, double width, double height, bool fireEvent = true)
		{
			Worksheet worksheet = WorksheetDrawing.Worksheet;
			// Rejects negative positions or sizes, a zero or Unspecified type, and the ShapeEngine
			// compatibility mode. A size of zero is allowed.
			if (x < 0 || y < 0 || width < 0 || height < 0 || (short)shapeType == 0 || shapeType == AutoShapeType.Unspecified || worksheet._workbook.CompatibleFeatures.ShapeEngine)
				return null;

			Shape shape = WorksheetDrawing.CreateShapeInternal(shapeType, worksheet);
			return AddShapeInternal(shape, x, y, width, height, fireEvent, true);
		}

		/// <summary>
		/// Uses the same anchoring and insertion steps as AddShapeInternal but without
		/// notifications. Callers raise their own notifications.
		/// </summary>
		private bool PlaceShape(Shape shape, double x, double y, double width, double height)
		{
			shape._placement = Placement.MoveAndSize;
			shape._anchor = (Placement)(-1);
			var bounds = new Rectangle(x, y, x + width, y + height);
			if (!UpdateDrawingObjectAnchorPoints(shape, ref bounds, false, true))
				return false;

			InsertShape(shape, -1);
			return true;
		}
		#endregion

		/// <summary>
		/// The chart object is its own IChart.
		/// </summary>
		public IChart Chart
		{
			get
			{
				return this;
			}
		}

		ISeriesCollection IChart.Series
		{
			get
			{
				// Creates a new collection wrapper on each access.
				return new SeriesCollection(this, false, null);
			}
		}

		/// <summary>
		/// Saving a chart as a sheet is not supported, so this returns false.
		/// </summary>
		bool ISheet.SaveAs(string fileName, FileFormat fileFormat, string password, ExportOptions options)
		{
			return false;
		}

		bool ISheet.SaveAs(Stream stream, FileFormat fileFormat, string password, ExportOptions options)
		{
			return false;
		}

		void IChart.SetSourceData(IRange source, RowCol? seriesBy)
		{
			// Wraps the range as a single reference with no validity check, then repaints.
			SetSourceData(new WorksheetReference[] { new WorksheetReference(source.Worksheet, source.Row, source.Column, source.Row2, source.Column2) }, seriesBy);
			Repaint();
		}

		void IChart.SetSourceData(string range, RowCol? seriesBy)
		{
			var worksheet = Worksheet;
			// Parses the text relative to row 0 and column 0, in the reference style reported by
			// the calc engine.
			var references = GrapeCity.Spreadsheet.UI.UIHelper.ParseReferences(worksheet, 0, 0,
				range, worksheet.WorkbookSet._calcEngine.IsA1Reference);
			if (references != null && references.Length != 0)
			{
				// Only the first reference receives the chart's worksheet when it has none.
				if (references[0].WorksheetInternal == null)
					references[0].WorksheetInternal = worksheet;

				// A single cell is expanded to the surrounding data region and whole rows or
				// columns are trimmed to their used extent. Any other plain range and multi-area
				// references are left as they are.
				ChartHelper.DetectChartDataRange(ref references);

				if (references != null && references.Length != 0)
				{
					// A single invalid reference aborts the call without changing the chart's
					// data.
					foreach (var reference in references)
					{
						if (!reference.IsValid(false))
							return;
					}
					SetSourceData(references, seriesBy);
					Repaint();
				}
			}
		}

		void IChart.SetSourceData(WorksheetReference source, RowCol? seriesBy)
		{
			// An invalid reference is ignored silently, with no change and no repaint.
			if (source.IsValid(false))
			{
				SetSourceData(new WorksheetReference[] { source }, seriesBy);
				Repaint();
			}
		}
	}
}
