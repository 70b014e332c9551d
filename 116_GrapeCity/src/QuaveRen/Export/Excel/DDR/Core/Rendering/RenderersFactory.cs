/*
 * Picks the Excel renderer for a layout area. An area without a report item gets the container
 * renderer if it is a section and a stub otherwise. An item not visible on the configured target
 * device gets the invisible renderer. Every other item gets a built-in renderer chosen by its
 * interface, then an image-based renderer if the report's renderer factory supplies an image
 * renderer for it, and finally the stub. Renderer instances are static and shared by every factory
 * and every area.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using TargetDeviceKind = GrapeCity.QuaveRen.PageReportModel.TargetDeviceKind;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Table;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Rendering
{
	internal class RenderersFactory : IExcelRenderersFactory
	{
		/// <summary>
		/// These instances are shared by all RenderersFactory objects and all calls, so none of
		/// them may keep per-area state between calls.
		/// </summary>
		private static readonly IExcelRenderer _invisibleRenderer = new InvisibleReportItemExcelRenderer();
		private static readonly IExcelRenderer _stubRenderer = new StubExcelRenderer();
		private static readonly IExcelRenderer _lineRenderer = new LineExcelRenderer();
		private static readonly IExcelRenderer _textRenderer = new TextItemExcelRenderer();
		private static readonly IExcelRenderer _imageRenderer = new ImageExcelRenderer();
		private static readonly IExcelRenderer _containerRenderer = new ContainerExcelRenderer();
		private static readonly IExcelRenderer _imageRenderableRenderer = new ReportItemToImageExcelRenderer();

		/// <summary>
		/// Consulted only for report items that no built-in renderer handles.
		/// </summary>
		private readonly IRenderersFactory _renderersFactory;
		private readonly TargetDeviceKind _settingsTarget;

		public RenderersFactory(IRenderersFactory renderersFactory, TargetDeviceKind settingsTarget)
		{
			_renderersFactory = renderersFactory;
			_settingsTarget = settingsTarget;
		}

		public IExcelRenderer GetRenderer(ILayoutArea area)
		{
			return GetRenderer(area, _renderersFactory, _settingsTarget);
		}

		private class ReferenceEqualityComparer<T> : IEqualityComparer<T> where T : class
		{
			public bool Equals(T x, T y) => ReferenceEquals(x, y);

			public int GetHashCode(T obj) => RuntimeHelpers.GetHashCode(obj);
		}
		
		private IExcelRenderer GetRenderer(
			ILayoutArea area,
			IRenderersFactory renderersFactory,
			TargetDeviceKind target)
		{
			IExcelRenderer result;
			var reportItem = area.ReportItem;

			if (reportItem == null)
			{
				// A layout area with no report item still gets background and borders when it is
				// an ILayoutSection; any other such area gets the stub.
				result = 
					area is ILayoutSection
						? _containerRenderer
						: _stubRenderer;
			}
			else if (!LayersUtils.IsVisible((Extensibility.Rendering.Components.TargetDeviceKind)reportItem.TargetDevice, (Extensibility.Rendering.Components.TargetDeviceKind)target))
			{
				// Reached when LayersUtils reports the item hidden for this target. The casts
				// above convert between the two TargetDeviceKind enums by numeric value, so their
				// members must keep the same values.
				result = _invisibleRenderer;
			}
			else
			{
				// Built-in types are checked first. An ITextItem, for example, keeps the text
				// renderer even if the custom factory also offers an image renderer for it.
				result = GetIntrinsicRenderer(reportItem)
					?? ResolveCustomReportItemRenderer(reportItem, renderersFactory)
					?? _stubRenderer;
			}

			return result;
		}

		private IExcelRenderer GetIntrinsicRenderer(IReportItem reportItem)
		{
			IExcelRenderer result = null;

			// For an item that implements several interfaces, the order of these checks decides
			// the renderer: text wins over line, line over image, and image over the container
			// group.
			if (reportItem is ITextItem)
				result = _textRenderer;
			else if (reportItem is ILine)
				result = _lineRenderer;
			else if (reportItem is IImage)
				result = _imageRenderer;
			else if (reportItem is IReportItemContainer
					 || reportItem is IFixedPage
					 || reportItem is ITable
					 || reportItem is IList
					 || reportItem is IMatrix
					 || reportItem is IBandedList
					 || reportItem is ISubreport
					 || reportItem is IShape
					 || reportItem is ITablix)
			{
				result = _containerRenderer;
			}

			return result;
		}

		private IExcelRenderer ResolveCustomReportItemRenderer(IReportItem reportItem, IRenderersFactory renderersFactory)
		{
			if (reportItem != null)
			{
				// Only whether an IImageRenderer exists matters. The returned renderer is not
				// kept; the shared image-renderable renderer is returned instead.
				var imageRenderer = renderersFactory.GetRenderer<IImageRenderer>(reportItem);

				if (imageRenderer != null)
					return _imageRenderableRenderer;
			}
			return null;
		}
	}
}
