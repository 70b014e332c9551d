namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls
{
	/// <summary>
	/// A sortable collection editor that can also add members: the collection toolbar shows its
	/// Add button.
	/// </summary>
	internal interface ISortableCollectionWithAddEditor : ISortableCollectionEditor, ICollectionWithAddEditor
	{
	}

	/// <summary>
	/// A collection editor without move support that can add members: the collection toolbar
	/// shows its Add button.
	/// </summary>
	internal interface INonSortableCollectionWithAddEditor : INonSortableCollectionEditor, ICollectionWithAddEditor
	{
	}
}
