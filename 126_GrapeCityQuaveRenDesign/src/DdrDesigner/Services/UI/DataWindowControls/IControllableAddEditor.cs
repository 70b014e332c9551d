namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls
{
	internal interface IControllableAddEditor
	{
		/// <summary>
		/// Whether adding is currently allowed.
		/// </summary>
		bool CanAdd();
	}

	/// <summary>
	/// A sortable collection editor whose Add button is offered only while CanAdd allows it.
	/// </summary>
	internal interface ISortableCollectionWithControllableAddEditor : ISortableCollectionWithAddEditor, IControllableAddEditor
	{
	}
}
