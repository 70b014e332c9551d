using System.Collections;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	//***************************************
	//* IDesignerPage Interface
	//***************************************
	internal interface IDesignerPage
	{
		//Designer Form
		ChartDesignerForm	Form {set;}

		//Chart Control
		SharpGraph			Control {set;}

    //Collection Manager
    CollectionEditor CollMgr { set; }

		// called when a collection has changed de to an external action.
		void					OnCollectionChange(CollectionType type);

		//Event Handlers
		void					OnSelectionChange(object selectedItem);
		/// <summary>
		/// newItem is an out parameter, so every implementation has to assign it on every return
		/// path, even when nothing is added.
		/// </summary>
		void					OnItemAddEvent(out object newItem);
		bool					ActivateItem(ArrayList parentCollection);
	}
}
