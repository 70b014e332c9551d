/*
 * Adds up and down reordering to the collection editor, each with its own availability flag.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls
{
	internal interface ISortableCollectionEditor : INonSortableCollectionEditor
	{
		void MoveUp();
		void MoveDown();
		bool CanMoveUp { get; }
		bool CanMoveDown { get; }
	}
}
