namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// A UI type editor that records whether its last edit was cancelled (BaseUIDialogEditor, BaseCollectionEditor);
	/// UITypeEditorCancelStateTracker reads it.
	/// </summary>
	internal interface ITraceEditorCancelState
	{
		/// <summary>
		/// Whether the last edit was cancelled.
		/// </summary>
		bool GetEditorCanceledState();
	}
}
