/*
 * Wraps a drawing canvas and forwards each call to it when it also implements the report or
 * accessibility interfaces. Alongside that, it routes bookmarks, links, toggles, sorting and chart
 * data-point actions to an optional actions renderer, and deferred text to an optional
 * delayed-content renderer. PreRender sets the clip bounds that later DrawStringWithDelayedContent
 * calls pass on, so it has to run before text is drawn in an area. PostRender records the area's
 * bookmark and interactive regions once the area is drawn. Action rectangles go through the
 * wrapped canvas's current transform before being passed on.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using IAccessibleCanvas = GrapeCity.QuaveRen.Rendering.GraphicalRenderers.IAccessibleCanvas;
using IReportDrawingCanvas = GrapeCity.QuaveRen.Rendering.GraphicalRenderers.IReportDrawingCanvas;

namespace GrapeCity.QuaveRen.Rendering.Export
{
	internal sealed class GraphicsCanvas : DrawingCanvasBase, IReportDrawingCanvas, IInteractiveAreaRenderer, IAccessibleCanvas
	{
		/// <summary>
		/// Every drawing call is forwarded to this canvas, and its Transform is the matrix applied
		/// to action bounds and captured with delayed content.
		/// </summary>
		private readonly IDrawingCanvas _graphics;
		/// <summary>
		/// When null, IsDrawStringWithDelayedContentSupported reports false.
		/// </summary>
		private readonly DelayedContentRenderer _delayedContentRenderer;
		/// <summary>
		/// When null, PostRender and RenderAction add no bookmarks, links, toggles or sorting.
		/// </summary>
		private readonly IActionsRenderer _actionRenderer;
		/// <summary>
		/// The clip rectangle of the current text area, set by PreRender and passed with each
		/// delayed string; it is Empty when the area has no text content range.
		/// </summary>
		private RectangleF _clipBounds;

		public GraphicsCanvas(IDrawingCanvas graphics, DelayedContentRenderer delayedContentRenderer = null, IActionsRenderer actionsRenderer = null): base(graphics)
		{
			_graphics = graphics;
			_delayedContentRenderer = delayedContentRenderer;
			_actionRenderer = actionsRenderer;
		}

	    public bool PreRender(ILayoutArea layoutArea)
	    {
		    var location = layoutArea?.ContentRange as ITextContentRange;
		    // Only the left edge moves by the horizontal offset and the width is kept: Left 10,
		    // Top 20, Width 100, Height 30 with offset 5 gives (15, 20, 100, 30).
		    _clipBounds = location != null
					? new RectangleF(layoutArea.Left + location.HorizontalOffset, layoutArea.Top, layoutArea.Width, layoutArea.Height)
					: RectangleF.Empty;
		    // Returns true when the wrapped canvas is not a report canvas; otherwise that canvas's
		    // answer decides.
		    return !(_graphics is IReportDrawingCanvas reporting) || reporting.PreRender(layoutArea);
	    }

	    public void PostRender(ILayoutArea layoutArea)
		{	
			(_graphics as IReportDrawingCanvas)?.PostRender(layoutArea);
			// The wrapped canvas has already been told; everything after this needs a page number,
			// so areas without a page stop here.
			if (layoutArea.Page == null)
			{
				return;
			}

			int pageNumber = layoutArea.Page.PageNumber;
			// This rectangle is the untransformed area, unlike the bounds RenderAction sends,
			// which go through the current transform.
			var location = new RectangleF(layoutArea.Left, layoutArea.Top, layoutArea.Width, layoutArea.Height);

			if (_actionRenderer is IBookmarkRenderer bookmarkRenderer)
			{
				if (!string.IsNullOrEmpty(layoutArea.ReportItem?.Bookmark))
				{
					bookmarkRenderer.AddBookmark(layoutArea.ReportItem.Bookmark, pageNumber, location);
				}
			}

			// Render chart actions, if they are present
			if (_actionRenderer != null)
			{
				// Chart data points go through this canvas's own RenderAction so they are
				// transformed like other actions; FinishLinks follows once per paged area.
				RenderChartActions(this, layoutArea);
				_actionRenderer.FinishLinks();

				if (layoutArea.ReportItem is IToggleController toggleController && !string.IsNullOrEmpty(toggleController.ActionKey))
				{
					_actionRenderer.AddToggle(toggleController.ActionKey, pageNumber, location);
				}

				if (layoutArea.ReportItem is ISortingController sortingController && !string.IsNullOrEmpty(sortingController.ActionKey))
				{
					_actionRenderer.AddSorting(sortingController.ActionKey, pageNumber, location);
				}
			}
		}

		public void DrawStringWithDelayedContent(FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
		{
			(_graphics as IReportDrawingCanvas)?.DrawStringWithDelayedContent(font, brush, layoutRectangle, format, textBox);
			// The transform current at this moment is captured with the text, together with the
			// clip bounds from the last PreRender.
			_delayedContentRenderer.AddDelayedContent(this, _graphics.Transform, font, brush, layoutRectangle, format, textBox, _clipBounds);
		}

		public void DrawDelayedString(string value, FontInfo font, BrushEx brush, RectangleF layoutRectangle, StringFormatEx format, ITextItem textBox)
		{
			if (_graphics is IReportDrawingCanvas graphics)
			{
				graphics.DrawDelayedString(value, font, brush, layoutRectangle, format, textBox);
			}
			else
			{
				// Canvases without report support simply draw the resolved string.
				_graphics.DrawString(value, font, brush, layoutRectangle, format);
			}
		}

		public bool IsDrawStringWithDelayedContentSupported
		{
			get
			{
				if (_graphics is IReportDrawingCanvas reporting && !reporting.IsDrawStringWithDelayedContentSupported)
				{
					return false;
				}

				// True only when a delayed-content renderer exists and the wrapped canvas, if it
				// is a report canvas, also supports delayed content.
				return _delayedContentRenderer != null;
			}
		}

		public void RenderAction(IAction action, RectangleF area, int pageNumber)
		{
			((_graphics as IReportDrawingCanvas))?.RenderAction(action, area, pageNumber);
			if (_actionRenderer == null)
			{
				return;
			}

			// The area is mapped through the current transform, and the same matrix is passed
			// along for bookmark targets.
			var rect = _graphics.Transform.Apply(area);
			_actionRenderer.AddAction((ActionBase) action, rect, pageNumber, _graphics.Transform);
		}

		public void RenderInteractiveArea(InteractiveArea area)
		{
			if (_graphics is IInteractiveAreaRenderer renderer)
			{
				renderer.RenderInteractiveArea(area);
			}

			if (_actionRenderer is IInteractiveAreaRenderer areaRenderer)
			{
				areaRenderer.RenderInteractiveArea(area);
			}
			else if (_graphics is GraphicsCanvas || !(_graphics is IInteractiveAreaRenderer))
			{
				RenderAction(area.Action, area.Region.GetBounds(), area.PageNumber);
			}
		}

		private static void RenderChartActions(IReportDrawingCanvas canvas, ILayoutArea layoutArea)
		{
			if (layoutArea.ReportItem is IChart chartRenderer && layoutArea.Page != null)
			{
				int seriesCount = chartRenderer.DataPointCollection.SeriesCount;
				int categoryCount = chartRenderer.DataPointCollection.CategoryCount;

				// Iterate through all data points.
				for (int series = 0; series < seriesCount; series++)
				{
					// Categories are visited from last to first within each series.
					for (int category = categoryCount - 1; category >= 0; category--)
					{
						var dataPoint = chartRenderer.DataPointCollection[series, category];
						if (dataPoint != null && dataPoint.Action != null && dataPoint.MapAreas != null && dataPoint.MapAreas.Count > 0)
						{
							foreach (var imageMapArea in dataPoint.MapAreas)
							{
								// Find the bounds of the data-point map area.
								float left = imageMapArea.Coordinates[0];
								float top = imageMapArea.Coordinates[1];
								float right = imageMapArea.Coordinates[0];
								float bottom = imageMapArea.Coordinates[1];
								for (int k = 0; k < imageMapArea.Coordinates.Length; k++)
								{
									float x = imageMapArea.Coordinates[k];
									left = Math.Min(left, x);
									right = Math.Max(right, x);
									k++;
									x = imageMapArea.Coordinates[k];
									top = Math.Min(top, x);
									bottom = Math.Max(bottom, x);
								}

								// Map areas with zero width or height produce no action.
								if (left != right && top != bottom)
								{
									canvas.RenderAction(dataPoint.Action, new RectangleF(layoutArea.Left + left, layoutArea.Top + top, right - left, bottom - top), layoutArea.Page.PageNumber);
								}
							}
						}
					}
				}
			}
		}

	    /// <summary>
	    /// Accessibility structure is only forwarded; this class adds nothing to it.
	    /// </summary>
	    void IAccessibleCanvas.StartElement(AccessibleElement element)
	    {
		    (_graphics as IAccessibleCanvas)?.StartElement(element);
	    }

	    void IAccessibleCanvas.EndElement()
	    {
		    (_graphics as IAccessibleCanvas)?.EndElement();
	    }

	}
}
