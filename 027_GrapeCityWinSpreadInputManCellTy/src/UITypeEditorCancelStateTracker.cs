using System.Drawing.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Used when you want to check canceled state of UITypeEditor which was made by you.
	/// </summary>
	internal sealed class UITypeEditorCancelStateTracker
	{
		/// <summary>
		/// Determines whether the specified UI type editor is supported.
		/// </summary>
		/// <param name="uiTypeEditor">The UI type editor.</param>
		/// <returns>
		///   <c>true</c> if the specified UI type editor is supported; otherwise, <c>false</c>.
		/// </returns>
		public bool IsSupported(UITypeEditor uiTypeEditor)
		{
			// Editors that do not implement ITraceEditorCancelState cannot report a cancel.
			return (uiTypeEditor is ITraceEditorCancelState) ? true : false;
		}

		/// <summary>
		/// Gets the state of the editor cancel.
		/// </summary>
		/// <param name="uiTypeEditor">The UI type editor.</param>
		public bool GetEditorCancelState(UITypeEditor uiTypeEditor)
		{
			ITraceEditorCancelState tracker = uiTypeEditor as ITraceEditorCancelState;
			// An unsupported editor is reported as not cancelled.
			return (tracker != null) ? tracker.GetEditorCanceledState() : false;
		}
	}
}
