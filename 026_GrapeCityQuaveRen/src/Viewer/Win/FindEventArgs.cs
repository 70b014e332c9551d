using System;

namespace GrapeCity.QuaveRen.Viewer.Win
{
	/// <summary>
	/// Provides data for the Find method's result <see cref="Viewer.FindCompleted"/>.
	/// </summary>
	public sealed class FindEventArgs : EventArgs
	{
		/// <summary>Initializes a new instance of the FindEventArgs class.</summary>
		/// <param name="found">If pattern was found.</param>
		/// <param name="pageIndex">Page with pattern.</param>
		public FindEventArgs(bool found, int pageIndex)
		{
			// The private setters keep these values fixed after construction.
			Found = found;
			PageIndex = pageIndex;
		}
		/// <summary>Initializes a new instance of the FindEventArgs class.</summary>
		public FindEventArgs()
		{
		}

		/// <summary>Gets a value indicating whether the search by pagenumber and/or pattern returned any results.</summary>
		/// <returns>
		/// true if found value matches the pattern specified; otherwise, false.
		/// </returns>
		public bool Found { get; private set; }

		/// <summary>Gets index of the page where pattern is found.</summary>
		/// <returns>
		/// Page index.
		/// </returns>
		public int PageIndex { get; private set; }
	}

}
