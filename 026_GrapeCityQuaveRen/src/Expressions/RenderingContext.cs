using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Layout;
using System;

namespace GrapeCity.QuaveRen.Expressions
{
    /// <summary>Represents the context of report rendering.</summary>
    public sealed class RenderingContext
	{
        /// <summary>Initializes a new instance of the <see cref="RenderingContext"/> class.</summary>
        /// <param name="pageInfo">The report pages information.</param>
        /// <param name="themeIndex">The index of report theme.</param>
        /// <param name="layoutArea">The current layout area if any.</param>
        public RenderingContext(IPageInformationService pageInfo, int themeIndex, ILayoutArea layoutArea = null)
		{
			// A negative index is rejected; the upper bound is not checked here.
			if (themeIndex < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(themeIndex));
			}

			// Page information is required; the layout area may be null.
			PageInfo = pageInfo ?? throw new ArgumentNullException(nameof(pageInfo));
			ThemeIndex = themeIndex;
			LayoutArea = layoutArea;
		}

		/// <summary>
		/// Gets the total pages count, current page index, etc.
		/// </summary>
		public IPageInformationService PageInfo { get; }

		/// <summary>
		/// Gets the index of report theme.
		/// </summary>
		public int ThemeIndex { get; }

		/// <summary>
		/// Gets the current layout area, or null if rendering happens outside one.
		/// </summary>
		public ILayoutArea LayoutArea { get; }
	}
}
