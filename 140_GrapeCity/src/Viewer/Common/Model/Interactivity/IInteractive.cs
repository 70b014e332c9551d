namespace GrapeCity.Viewer.Common.Model.Interactivity
{
	/// <summary>
	/// Defines an object that handles processed actions.
	/// </summary>
	public interface IActionHandler
	{
		/// <summary>
		/// Processes an action in easiest way e.g. sends an asynchronous request to server.
		/// </summary>
		/// <param name="action">The action to be processed.</param>
		/// <returns><c>true</c> if the action has been processed and no RDLC changes were made;
		/// <c>false</c> if the action has not been processed or has been processed and RDLC changes were made.</returns>
		bool ProcessAction(IAction action);

		/// <summary>
		/// Processes DrillthroughAction, including synchronous request loading the report.
		/// </summary>
		/// <param name="action">The action to be processed.</param>
		/// <returns>
		/// 	<c>true</c> if the action has been processed; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>
		/// Synchronous behavior is needed for window.location.
		/// </remarks>
		bool Drillthrough(DrillthroughAction action);
	}

	/// <summary>
	/// Defines document that supports interactivity.
	/// </summary>
	public interface IInteractiveDocument
	{
		/// <summary>
		/// Gets the item located at the given point of the page.
		/// </summary>
		HitTestInfoBase HitTest(int pageIndex, float x, float y);

		/// <summary>
		/// Processes a click on the hit item.
		/// </summary>
		ChangeResult ProcessOnClick(HitTestInfoBase hitTest, IErrorHandler errorHandler);

		/// <summary>
		/// Gets the tooltip text of the hit item.
		/// </summary>
		string GetTooltipText(HitTestInfoBase hitTest);
	}
}
