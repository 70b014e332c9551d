/*
 * Converts shapes being moved into a chart's drawing and holds the per-paint state of one chart.
 * EnumerateMovedShapes walks the first count entries of a shape array. It optionally resets name
 * ids and turns each graphic frame into a bitmap picture, both in the array and in the results. It
 * also recurses into groups and leaves out any shape whose conversion fails. ChartPaintingContext
 * keeps measured rectangles, flags, a list of axis layouts filled by Add, the ChartShape set by
 * CreateChartShape and a lazily built 3D geometry. ThreeDGeometryShape reads ChartShape, so
 * CreateChartShape has to run before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Spreadsheet.Data;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing;
using Emf = System.Drawing.Imaging.Metafile;
using GrapeCity.Spreadsheet.Charts.Drawing;
using Chart = GrapeCity.Spreadsheet.Charts.Chart;
using Axis = GrapeCity.Spreadsheet.Charts.Axis;

namespace GrapeCity.Spreadsheet.Charts
{
	public partial class ChartObject : GraphicObject, IChartObject
	{
		/// <summary>
		/// The worksheet whose drawing layer holds the chart, as the painting context reads it.
		/// </summary>
		internal Worksheet Worksheet => WorksheetDrawing.Worksheet;

		/// <summary>
		/// The size of the chart: that of the frame it is drawn in.
		/// </summary>
		internal Size Size => _parent.Bounds.Size;

		#region IShapes.AddXXX methods

		/// <summary>
		/// This is a lazy iterator, so nothing is converted until the caller enumerates it. A shape
		/// reached by continue is not yielded, which lets a caller compare the yielded count with
		/// the input count to detect a failure.
		/// </summary>
		private IEnumerable<Shape> EnumerateMovedShapes(Shape[] array, int count, DrawingObject parent, bool resetNameIds)
		{
			for(int i = 0; i < count; i++)
			{
				var shape = array[i];
				if(resetNameIds) shape.ResetNameId(true);

				// On chart sheets a picture is passed through OnBeforeMoveTo, which may return a
				// different shape object that the rest of the loop then uses.
				if(WorksheetDrawing.Worksheet.Type == _WorksheetType.Chart && shape.Type == ShapeType.Picture)
				{
					// 차트시트에 추가된 GraphicFrame은 상요자가 Chart를 추가한 순간에 생성될 수 있으며
					// Chart.ChartData가 NULL 이면 picture로 대체되어, 여기서 ChartData를 Copy되도록 처리함
					shape = (Shape)shape.OnBeforeMoveTo(WorksheetDrawing);
				}

				if(shape is Picture picture)
				{
					//카메라인 경우 카메라도 복제해 준다.
					if(picture._cameraTool != null)
					{
						// The camera is cloned from the picture's current sheet to this drawing's
						// sheet and then attached to the picture.
						var camera = picture.CloneCameraTool(picture.WorksheetDrawing.Worksheet, WorksheetDrawing.Worksheet);
						picture.Attach(camera);
					}
					
				}
				else if(shape is GraphicFrame gframe)
				{
					if(gframe.GraphicObject is Slicers.Slicer)
					{	//차트에 슬라이서가 추가된 경우 원본 시트 ID를 그대로 설정해 주려면 슬라이서 캐시를 복제해 주어야 한다.
						shape.ResetNameId(false);
						// If CopySlicer fails, the frame is dropped from the results instead of
						// being turned into a picture.
						if(!WorksheetDrawing.CopySlicer(gframe, (Slicers.Slicer)gframe.GraphicObject, WorksheetDrawing)) continue;
					}

					// The frame is rendered to a bitmap and turned into a brush, and the visual is
					// disposed once the brush has been taken.
					IDrawingVisual picFrame = gframe.CopyPicture(CopyPictureFormat.Bitmap, WorksheetDrawing);
					var pictureBrush = picFrame.ToBrush();
					picFrame.Dispose();

					var pic = new Picture();
					gframe.CopyTo(pic, true);
					pic.PictureBrush = pictureBrush;
					pic.ShapeProperties._autoShapeType = AutoShapeType.Rectangle;
					pic._parent = parent;

					// Writing back into the array replaces the frame in the caller's storage, not
					// only in the yielded sequence.
					array[i] = pic;
					shape = pic;
				}
				else if(shape is GroupShape group)
				{
					// Count() forces the recursive iterator so every child is converted with the
					// group as its parent. If any child was skipped, the whole group is skipped
					// too.
					int movedCount = EnumerateMovedShapes(group._childShapes._innerArray, group._childShapes._size, group, false).Count();
					if(movedCount != group._childShapes._size) continue;
				}
				yield return shape;
			}
		}
		#endregion

	}
	
	internal class ChartPaintingContext
	{
		internal ChartObject ChartObject;
		internal Size ChartSize;
		internal Rectangle PlotAreaRect;
		internal Rectangle LegendRect;
		internal Rectangle TitleRect;
		internal Rectangle AutoPlotAreaRect;
		internal bool ValueInReverseOrder;
		/// <summary>
		/// Axis layouts are kept in the order Add was called, and the lookups below return the
		/// first match in that order.
		/// </summary>
		List<ChartAxisLayout> Axes;
		internal bool Measuring = false;
		internal bool SkipPaintingCharts = false;
		internal double MaxBubbleSize = 0;
		internal Rectangle AutoLayoutPlotRect;
		internal bool PaintingInnerLevel = false;
		internal Rectangle NewPlotAreaRect;
		ThreeDGeometryShape _threeDGeometryShape;
		internal bool Date1904 => ChartObject._date1904;
		internal ChartShape ChartShape { get; private set; }

		/// <summary>
		/// The geometry is built on first access and cached until Reset3DChartGeometry is called. A
		/// plot area without a 3D chart returns null without caching, so the check runs again on
		/// every access. The build reads PlotAreaRect, so changing that rectangle needs a reset.
		/// </summary>
		internal ThreeDGeometryShape ThreeDGeometryShape
		{
			get
			{
				if(_threeDGeometryShape == null)
				{
					PlotAreaShape plotAreaShape = ChartShape.PlotAreaShape;
					var base3DChartShape = plotAreaShape.Base3DChartShape;
					if(base3DChartShape == null) return null;
					_threeDGeometryShape = new ThreeDGeometryShape();
					_threeDGeometryShape.AddChild(base3DChartShape.Chart3DGeometryShape, -1);
					var measuringGeometries = base3DChartShape.GetMeasuringGeometries(PlotAreaRect, PlotAreaRect);
					if(measuringGeometries != null)
						_threeDGeometryShape.AddChild(measuringGeometries, -1);
				}
				return _threeDGeometryShape;
			}
		}

		internal void Reset3DChartGeometry()
		{
			_threeDGeometryShape = null;
		}

		public ChartPaintingContext(ChartObject chartObject, Size chartSize)
		{
			ChartObject = chartObject;
			ChartSize = chartSize;
			Axes = new List<ChartAxisLayout>();
		}

		internal Position GetAxisPosition(Axis axis)
		{
			return ChartObject.PlotArea.GetAxisPosition(axis);
		}

		/// <summary>
		/// A custom document is cloned and merged with the format of the default's first entry.
		/// Without one, gridlines get the shared default object uncloned, and other elements get a
		/// clone. Insets left unset are then forced to 0.
		/// </summary>
		internal TextDocument GetDisplayTextFormat(ChartElement element, TextDocument customTxDoc)
		{
			TextDocument defaultStyle = GetDefaultTextFormat(element);
			TextDocument td;

			if(customTxDoc != null)
			{
				td = customTxDoc.CloneDocument(true, true);
				td = td.MergeDefaultFormat(defaultStyle[0].DefaultFormat);
			}
			else
			{
				switch (element)
				{
					case ChartElement.GridlineMajor:
					case ChartElement.GridlineMinor:
						return defaultStyle;
				}

				td = defaultStyle.CloneDocument(true, true);
			}
			
			TextBodyProperties bodyPrs = td.BodyProperties;

			if (bodyPrs != null)
			{
				if (bodyPrs.IsLeftInsetUnset)
					bodyPrs.InsetLeft = 0;
				if (bodyPrs.IsRightInsetUnset)
					bodyPrs.InsetRight = 0;
				if (bodyPrs.IsTopInsetUnset)
					bodyPrs.InsetTop = 0;
				if (bodyPrs.IsBottomInsetUnset)
					bodyPrs.InsetBottom = 0;
			}
			return td;
		}

		private TextDocument GetDefaultTextFormat(ChartElement element)
		{
			Workbook workbook = Worksheet._workbook;
			ChartStyle cs = ChartObject.Style;
			return cs.GetDefaultTextFormat(element, workbook, ChartObject, false);
		}

		internal ShapeProperties GetShapeStyle(ChartElement element, ShapeProperties customSpPr)
		{
			ShapeProperties shapeStyle = ChartObject.Style.GetShapeStyle(element, Worksheet._workbook.Theme, customSpPr);
			return shapeStyle;
		}

		internal bool RequireTextSharpness => !Worksheet._workbook.CompatibleFeatures.IsModernControl;

		internal Worksheet Worksheet => ChartObject.WorksheetDrawing.Worksheet;

		internal void ClearAxisLayouts()
		{
			Axes.Clear();
		}
		internal void Add(ChartAxisLayout axisLayout)
		{
			Axes.Add(axisLayout);
		}

		internal void UpdateCrossPosition()
		{
			List<ChartAxisLayout> axes = Axes;
			for(int i = 0, c = axes.Count; i < c; i++)
			{
				var layout = axes[i];
				layout.CrossPosition = layout.Axis.GetCrossPosition(this);
			}
		}

		internal ChartAxisLayout GetValueAxisLayout()
		{
			foreach(var layout in Axes)
				if(layout.Axis is IValueAxis) return layout;

			return null;
		}

		/// <summary>
		/// With no ICategoryAxis layout, this falls back to the first layout whose axis is the
		/// category axis of its own chart.
		/// </summary>
		internal ChartAxisLayout GetCategoryAxisLayout()
		{
			foreach (var layout in Axes)
				if (layout.Axis is ICategoryAxis) return layout;

			var plotArea = ChartObject.PlotArea;

			foreach (var layout in Axes)
			{
				var chart = plotArea.GetChartFromAxis(layout.Axis);
				if (chart.CategoryAxisId == layout.AxId)
					return layout;
			}
			return null;
		}

		
		/// <summary>
		/// int.MinValue means no axis. For an id missing from the layouts, the axis is looked up in
		/// the plot area and answered with the category or value layout, depending on whether it is
		/// its chart's category axis.
		/// </summary>
		public ChartAxisLayout GetAxisLayout(int axId)
		{
			if (axId == int.MinValue)
				return null;

			var axes = Axes;
			for(int i = 0, c=axes.Count; i<c; i++)
			{
				var layout = axes[i];
				if (layout.AxId == axId)
					return layout;
			}

			//100554, 차트를 hdc에 직접 paint할 때 axis가 직접 반환되지 않아 대신 찾아서 반환해 줌
			PlotArea plotArea = ChartObject.PlotArea;
			Axis axis = plotArea.GetAxis(axId);
			Chart chart = plotArea.GetChartFromAxis(axis);
			return (chart != null && chart.CategoryAxisId == axis.Id) ? GetCategoryAxisLayout() : GetValueAxisLayout();
		}

		/// <summary>
		/// The result is stored in ChartShape, which ThreeDGeometryShape reads.
		/// </summary>
		internal ChartShape CreateChartShape(ChartObject chartObj)
		{
			var chartShape = chartObj.CreateChartShape();
			ChartShape = chartShape;
			return chartShape;
		}
	}
}
