/*
 * Resolves the renderer for a report item. GetRenderer first unwraps proxies, adapters and
 * wrappers by recursing on the wrapped item. It then lets an item that supplies its own renderers
 * answer, and otherwise maps graphics-renderer requests by item type to shared static renderers.
 * Text-renderer requests get TextRenderer for any item, and anything else yields null. The private
 * constructor leaves Instance as the only object.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Bullet;
using GrapeCity.QuaveRen.Rendering.Components.Sparkline;
using GrapeCity.QuaveRen.Rendering.Components.Table;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Rendering.Charts;

namespace GrapeCity.QuaveRen.Rendering.Tools
{
	public sealed class RenderersFactory : IRenderersFactory
	{
		private RenderersFactory() { }

		public T GetRenderer<T>(IReportItem item) where T : class, IRenderer
		{
			switch (item)
			{
				case TextboxProxy textboxProxy:
					return GetRenderer<T>(textboxProxy.Prototype);
				case CustomReportItemAdapter adapter:
					return GetRenderer<T>(adapter.OriginalReportItem);
				case TextBoxWrapper wrapper:
					return GetRenderer<T>(wrapper.Original);
				// A null answer from the item's own factory falls through to the built-in mapping
				// below.
				case IReportItemRenderersFactory itemRenderersFactory:
					var renderer = itemRenderersFactory.GetRenderer<T>();
					if (renderer != null)
						return renderer;
					break;
			}

			if (typeof(T) == typeof(IGraphicsRenderer))
			{
				// Cases are tested top to bottom, so an item matching several types gets the
				// renderer of the first match.
				switch (item)
				{
					case FormattedTextReportItem _:
						// The cast through object is needed because a concrete renderer can't be
						// converted to T directly; it relies on T having just been checked to be
						// IGraphicsRenderer.
						return (T)(object)FormattedTextRenderer2.Instance;
					case Components.Barcode.Barcode _:
						return (T)(object)BarcodeGraphicalRenderer.Instance;
					case IMap _:
						return (T)(object)MapAreaRenderer.Instance;
					case IBulletChart _:
						return (T)(object)BulletGraphicalRenderer;
					case ISparklineChart _:
						return (T)(object)SparklineGraphicalRenderer;
					case InputFieldBase _:
						return (T)(object)GraphicalRenderers.InputField.InputFieldRenderer.Instance;
					case Components.BandedList.Band _:
					case Components.BandedList.BandedList _:
					case CheckBox _:
					case GrapeCity.QuaveRen.Rendering.Components.TextBox _:
					case ContentPlaceHolder _:
					case GrapeCity.QuaveRen.Rendering.Components.Image _:
					case Tablix _:
					case Rendering.Components.Table.Table _:
					case Components.Matrix.Matrix _:
					case GrapeCity.QuaveRen.Rendering.Components.List _:
					case ListContent _:
					case IChart _:
					case GrapeCity.QuaveRen.Extensibility.Rendering.Components.DV.IChart _:
					case ITocList _:
					case Line _:
					case FixedPage _:
					case ShapeComponentBase _:
					case Subreport _:
					case MemoryImage _:
					case IRectangle _:
						// All listed types share the single general GraphicalRenderer.
						return (T)(object)GraphicalRenderer.Instance;
				}
			}
			else if (typeof(T) == typeof(ITextRenderer))
			{
				return (T)(object)TextRenderer.Instance;
			}

			// Items with no matching case, and any other renderer type, give null.
			return null;
		}

		public static readonly RenderersFactory Instance = new RenderersFactory();
		private static readonly IGraphicsRenderer BulletGraphicalRenderer = new DelegatingGraphicsRenderer(() => new BulletChartRenderer());
		private static readonly IGraphicsRenderer SparklineGraphicalRenderer = new DelegatingGraphicsRenderer(() => new SparklineChartRenderer());
	}
}
