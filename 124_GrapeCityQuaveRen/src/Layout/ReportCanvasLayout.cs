/*
 * Turns report items into a canvas layout. Each child gets its bounds and its own layout from
 * ComposeLayout, and the list goes to L2.Canvas with the sizing flags held in CanvasConfig. The
 * two shorter overloads build that config from a container or a bare item list, with AutoSize on
 * under automatic height or galley mode.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class ReportCanvasLayout
	{
		public static LFunc<LFunc<IFragment>> Canvas(this IReportItemContainer container, LayoutScope context, int width, int height, bool canShrink=true, bool canGrow=true, bool consumeWhiteSpace = false)
			=> Canvas(container.ReportItems, context,
				new CanvasConfig(container)
				{
					Width = width, 
					Height = height, 
					CanGrow = canGrow, 
					CanShrink = canShrink, 
					ConsumeWhiteSpace = consumeWhiteSpace,
					AutoSize = context.AutoHeight || context.GalleyMode,
				});

		public static LFunc<LFunc<IFragment>> Canvas(this IEnumerable<IReportItem> items, LayoutScope context, object item, int width, int height) 
			=> Canvas(items, context, 
				new CanvasConfig(item)
				{
					AutoSize = context.AutoHeight || context.GalleyMode,
					Width = width,
					Height = height,
				});

		/// <summary>
		/// The constructor sets Width and Height to zero, CanGrow and CanShrink to true and the
		/// other flags to false, so initializers only set what differs.
		/// </summary>
		public struct CanvasConfig
		{
			public CanvasConfig(object item) 
			{
				ConsumeWhiteSpace = false;
				AutoSize = false;
				Item = item;
				Width = 0;
				Height = 0;
				CanGrow = true;
				CanShrink = true;
			}

			public bool AutoSize;
			public object Item;
			public int Width;
			public int Height;
			public bool CanGrow;
			public bool CanShrink;
			public bool ConsumeWhiteSpace;
		}

		public static LFunc<LFunc<IFragment>> Canvas(this IEnumerable<IReportItem> items, LayoutScope context, CanvasConfig config)
		{
			// A null item list gives an empty canvas instead of failing in the Select below.
			if (items == null)
			{
				items = Enumerable.Empty<IReportItem>();
			}

			return
				L2.Canvas(
					items.Select(
						child =>
							L2.Item(GetBounds(context, child),
								context.ComposeLayout(child, null, null),
								false)),
					config.AutoSize,
					config.Item,
					config.Width, config.Height, config.CanShrink, config.CanGrow, config.ConsumeWhiteSpace);
		}

		/// <summary>
		/// A fixed page keeps its own location but takes its size from the scope rather than from
		/// its own bounds.
		/// </summary>
		private static Rect<int> GetBounds(LayoutScope context, IReportItem reportItem)
		{
			if (reportItem is IFixedPage fixedPage)
			{
				var location = fixedPage.Location();
				var fixedPageSize = context.GetSize(fixedPage);

				return new Rect<int>(location, fixedPageSize);
			}

			return reportItem.GetBounds();
		}
	}
}
