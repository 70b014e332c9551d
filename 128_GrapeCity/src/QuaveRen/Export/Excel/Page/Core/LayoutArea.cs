/*
 * Wraps a single report item as an ILayoutArea. Its size is taken from the item in twips, and its
 * content range is either the item itself or a thin wrapper that points back to it. All properties
 * have private setters, and the constructor assigns only the content range, Width and Height.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Page.Core
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using Extensibility.Layout;
	using Extensibility.Rendering.Components;
	using Rendering.Components;

	internal sealed class LayoutArea : ILayoutArea
	{
		private class ReportItemContentRange : IContentRange
		{
			public ReportItemContentRange(IReportItem item)
			{
				this.Owner = item;
			}
			public IReportItem Owner { get; private set; }
		}

		public LayoutArea(IReportItem item)
		{
			// If the item already implements IContentRange it is used directly. Otherwise a
			// wrapper records the item as Owner, so ReportItem can always recover the item.
			ContentRange = item as IContentRange ?? new ReportItemContentRange(item);

			Width = item.Width.ToTwips();
			Height = item.Height.ToTwips();
		}

		public float Left { get; private set; }
		public float Top { get; private set; }
		public float Width { get; private set; }
		public float Height { get; private set; }

		public IContentRange ContentRange { get; private set; }

		#region ILayoutArea implementation

		public IReportItem ReportItem
		{
			// Reverses the constructor's choice: it returns the content range itself when it is a
			// report item, and otherwise the wrapper's Owner.
			get { return ContentRange as IReportItem ?? ContentRange.Owner; }
		}

		public bool IsFirstHorizontally { get; private set; }
		public bool IsLastHorizontally { get; private set; }

		public bool IsFirstVertically { get; private set; }
		public bool IsLastVertically { get; private set; }

		public IMetadataDictionary MetadataDictionary { get; private set; }

		/// <summary>
		/// Hit testing is not supported on this area and always throws.
		/// </summary>
		public HitTestInfo HitTest(PointF point)
		{
			throw new NotSupportedException();
		}

		public IReadOnlyList<ILayoutArea> Children { get; private set; }

		public ILayoutPage Page { get; private set; }

		public ILayoutArea Parent { get; private set; }

		public string Name { get; private set; }

		#endregion
		
		/// <summary>
		/// Some interactivity areas of the item's layout
		/// </summary>
		public IList<InteractiveArea> InteractivityAreas { get; private set; }
	}
}
