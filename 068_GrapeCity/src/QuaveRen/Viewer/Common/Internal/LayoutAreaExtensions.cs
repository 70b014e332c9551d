/*
 * Gives layout areas flat views of their geometry and contents: rectangles in raw units or inches,
 * detached snapshots, and the leaf areas of a page. GetAllAreas gathers the header, body and
 * footer children of a page in that order, and Recursive walks them depth-first. Detach copies an
 * area into a private LayoutArea that keeps only position, size, content range and name.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Viewer.Common;

namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
	public static class LayoutAreaExtensions
	{
		/// <summary>
		/// Divisor used by GetRectIn to turn twip coordinates into inches.
		/// </summary>
		public const double TwipsPerInch = 1440.0;

		/// <summary>
		/// Returns a snapshot that keeps the copied values even if the source area is later changed
		/// or released, but has no links to parent, page or children.
		/// </summary>
		public static ILayoutArea Detach(this ILayoutArea area)
		{
			return new LayoutArea(area);
		}

		/// <summary>
		/// Immutable copy of an area: every navigation property returns null and every first/last
		/// flag returns false, whatever the source held.
		/// </summary>
		private sealed class LayoutArea : ILayoutArea
		{
			public LayoutArea(ILayoutArea area)
			{
				Left = area.Left;
				Top = area.Top;
				Width = area.Width;
				Height = area.Height;
				ContentRange = area.ContentRange;
				Name = area.Name;
			}

			public float Left { get; }

			public float Top { get; }

			public float Width { get; }

			public float Height { get; }

			public IContentRange ContentRange { get; }

			public bool IsFirstHorizontally => false;

			public bool IsLastHorizontally => false;

			public bool IsFirstVertically => false;

			public bool IsLastVertically => false;

			public IReadOnlyList<ILayoutArea> Children => null;

			public ILayoutPage Page => null;

			public ILayoutArea Parent => null;

			public string Name { get; }

			/// <summary>
			/// Throws on read, so callers of a detached area must reach the report item through
			/// ContentRange instead.
			/// </summary>
			public IReportItem ReportItem => throw new System.Exception("Use ContentRange.ReportItem");

			public IList<InteractiveArea> InteractivityAreas => null;
		}

		public static RectangleF GetRectangleF(this ILayoutArea area)
		{
			return new RectangleF(area.Left, area.Top, area.Width, area.Height);
		}

		public static Rect GetRect(this ILayoutArea area)
		{
			return new Rect(area.Left, area.Top, area.Width, area.Height);
		}

		/// <summary>
		/// Scales by 1/1440, so an area with Left 2880 and Width 720 twips comes out as 2 and 0.5
		/// inches.
		/// </summary>
		public static Rect GetRectIn(this ILayoutArea area)
		{
			return area.GetRect().Scale(1 / TwipsPerInch);
		}

		/// <summary>
		/// Sections that are null, or whose child list is null, are skipped. An empty page yields
		/// an empty sequence. Concat and the iterator are lazy, so the page is read only when the
		/// result is enumerated.
		/// </summary>
		public static IEnumerable<ILayoutArea> GetAllAreas(this ILayoutPage layoutPage)
		{
			IEnumerable<ILayoutArea> children = Enumerable.Empty<ILayoutArea>();
			if (layoutPage.Header != null && layoutPage.Header.Children != null)
			{
				var headerChildren = layoutPage.Header.Children;
				children = children.Concat(headerChildren);
			}
			if (layoutPage.BodyArea != null && layoutPage.BodyArea.Children != null)
			{
				var bodyChildren = layoutPage.BodyArea.Children;
				children = children.Concat(bodyChildren);
			}
			if (layoutPage.Footer != null && layoutPage.Footer.Children != null)
			{
				var footerChildren = layoutPage.Footer.Children;
				children = children.Concat(footerChildren);
			}
			return Recursive(children);
		}

		/// <summary>
		/// Yields only leaves: an area with a non-empty child list is replaced by its descendants,
		/// while an area with a null or empty list is yielded itself. For A{B, C{D}}, the result is
		/// B, D.
		/// </summary>
		private static IEnumerable<ILayoutArea> Recursive(IEnumerable<ILayoutArea> children)
		{
			foreach (ILayoutArea c in children)
			{
				if (c.Children != null && c.Children.Any())
				{
					foreach (ILayoutArea r in Recursive(c.Children))
					{
						yield return r;
					}
				}
				else
				{
					yield return c;
				}
			}
		}
	}
}
