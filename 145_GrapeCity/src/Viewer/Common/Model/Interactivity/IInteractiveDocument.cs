namespace GrapeCity.Viewer.Common.Model.Interactivity
{
	/// <summary>
	/// Contract for clickable report areas: hit test first, then pass the same returned info to the
	/// click and tooltip methods.
	/// </summary>
	public interface IInteractiveDocument
	{
		/// <summary>
		/// Determines whether the specified coordinates reside in a hot area, that is,
		/// a screen region in which a mouse button click is interpreted as an action activation.
		/// </summary>
		/// <param name="pageIndex">The zero-based page index.</param>
		/// <param name="x">The horizontal coordinate in the device space.</param>
		/// <param name="y">The vertical coordinate in the device space.</param>
		/// <returns>Either a <see cref="HitTestInfoBase"/> if a hot area was found at the specified location, or null.</returns>
		HitTestInfoBase HitTest(int pageIndex, float x, float y);

		/// <summary>
		/// Handles the "click" action identified by the <paramref name="hitTest"/> argument.
		/// </summary>
		/// <param name="hitTest">The hit test info.</param>
		/// <param name="errorHandler">An <see cref="IErrorHandler"/> that is invoked in case of error.</param>
		/// <returns>A <see cref="ChangeResult"/> instance indicating the result of the requested action handling.</returns>
		ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler);

		/// <summary>
		/// Returns a tooltip string for the element identified by the <paramref name="hitTest"/>.
		/// </summary>
		/// <param name="hitTest">The hit test info.</param>
		/// <returns>A string that can be used as a tooltip, or null if no tooltip can be provided for the specified element.</returns>
		string GetTooltipText(HitTestInfoBase hitTest);
	}
}
