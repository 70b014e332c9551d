using System;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// The LayoutContext defines the context for layout
	/// Contentrange - the content range to start at
	/// LayoutDirection - the direction to layout (across/down or both
	/// AvailableSize - The available size for layout
	///
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	public struct LayoutContext
	{
		public LayoutContext(IContentRange contentRange, LayoutDirection direction, SizeFEx availableSize)
			: this()
		{
			ContentRange = contentRange;
			LayoutDirection = direction;
			AvailableSize = availableSize;
		}

		/// <summary>
		/// The form the 026 layout calls (custom report item layout): with the text metrics provider the
		/// layout managers measure with.
		/// </summary>
		public LayoutContext(GrapeCity.QuaveRen.Drawing.ITextMetricsProvider metricsProvider, IContentRange contentRange, LayoutDirection direction, System.Drawing.SizeF availableSize)
			: this(contentRange, direction, new SizeFEx(availableSize.Width, availableSize.Height))
		{
			MetricsProvider = metricsProvider;
		}

		public GrapeCity.QuaveRen.Drawing.ITextMetricsProvider MetricsProvider
		{
			get;
			private set;
		}

		public IContentRange ContentRange
		{
			get;
			private set;
		}

		public LayoutDirection LayoutDirection
		{
			get;
			private set;
		}

		public SizeFEx AvailableSize
		{
		    get;
		    private set;
		}

	    /// <summary>
		/// Increments the layout context
		/// </summary>
		/// <param name="result">Result of the previous layout operation</param>
		/// <returns>The incremented layout context</returns>
		public LayoutContext AdjustFromResult(LayoutResult result)
		{
				// The new available size is the smaller of what was used and what was offered, so
				// it never grows; e.g. used 80x300 against offered 100x200 gives 80x200.
				return new LayoutContext(result.ContentRange,
					LayoutDirection,
					new SizeFEx(
					Math.Min(result.ActualSize.Width, AvailableSize.Width),
					Math.Min(result.ActualSize.Height, AvailableSize.Height)
					)
					) { MetricsProvider = MetricsProvider };
		}

		/// <summary>
		/// Returns true if the layout direction is horizontal
		/// </summary>
		public bool HorizontalLayout
		{
			get
			{
				// Direction is a flags value, so both this and VerticalLayout can be true
				// together.
				return ((LayoutDirection & LayoutDirection.Horizontal) == LayoutDirection.Horizontal);
			}
		}

		/// <summary>
		/// Returns true if the layout direction is vertical
		/// </summary>
		public bool VerticalLayout
		{
			get
			{
				return ((LayoutDirection & LayoutDirection.Vertical) == LayoutDirection.Vertical);
			}
		}

		/// <summary>
		/// Creates a new LayoutContext with a new AvailableSize
		/// </summary>
		/// <param name="availableSize">The new available size</param>
		/// <returns>A new LayoutContext</returns>
		public LayoutContext SetAvailableSize(SizeFEx availableSize)
		{
			return new LayoutContext(ContentRange, LayoutDirection, availableSize) { MetricsProvider = MetricsProvider };
		}
	}
}
