/*
 * Designer page contract: it receives the form, control and collection editor through setters,
 * then handles collection, selection and item-add callbacks; a new item comes back through an out
 * parameter.
 */
using System.Collections;
using GrapeCity.QuaveRen.Chart.Win.Designer;

namespace GrapeCity.QuaveRen.Chart.Win.Support {
    internal interface IDesignerItemHost {
        ChartDesignerForm Form { set; }
        SharpGraph Control { set; }
        CollectionEditor CollMgr { set; }
        void OnCollectionChange(CollectionType type);
        void OnSelectionChange(object selectedItem);
        void OnItemAddEvent(out object newItem);
        bool ActivateItem(ArrayList parentCollection);
    }
}
