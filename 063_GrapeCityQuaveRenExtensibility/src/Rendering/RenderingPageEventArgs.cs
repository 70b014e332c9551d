using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Event parameters when rendering a page.
	/// </summary>
	public sealed class RenderingPageEventArgs : EventArgs
	{
		/// <summary>
		/// Initializes an instance of the <see cref="RenderingPageEventArgs"/> class.
		/// </summary>
		/// <param name="currentPage">The current index of the page to render.</param>
		public RenderingPageEventArgs(int currentPage)
		{
			// The value is not range-checked; -1 signals that no further pages remain.
			this.CurrentPage = currentPage;
		}

		/// <summary>
		/// Gets a value indicating the index of the current page being rendered.
		/// </summary>
		/// <remarks>
		/// 0 or greater - the current page being processed.
		/// -1 - meaning the renderer determined no more pages are available for processing.
		/// </remarks>
		public int CurrentPage { get; }

		/// <summary>
		/// Force the page to not be used any more.
		/// </summary>
		/// <remarks>
		/// If Cancel is set, the page won't be added to the Page Collection, nor rendered. Further processing on
		/// this page will not occur.
		/// </remarks>
		public bool Cancel { get; set; }
	}
}
