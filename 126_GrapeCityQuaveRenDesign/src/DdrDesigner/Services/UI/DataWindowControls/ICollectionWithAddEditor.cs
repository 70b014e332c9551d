/*
 * Lets a collection editor add a new item on request.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls
{
	internal interface ICollectionWithAddEditor
	{
		void AddItem();
	}
}
