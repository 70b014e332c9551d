using System.ComponentModel;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    // The types ObjectTreeBrowser names, written from it.

    /// <summary>Decides which objects ObjectTreeBrowser lists: false leaves the object (and, in the tree, its children) out.</summary>
    internal interface IObjectTreeFilter
    {
        bool Filter(object instance);
    }

    /// <summary>How ObjectTreeBrowser shows the controls: as the tree under RootObject, as a flat list of AllControls, or grouped by type.</summary>
    internal enum FieldsEditorControlCategory
    {
        ByControlTree,
        ByList,
        ByType,
    }

    /// <summary>Shows ObjectTreeBrowser.RootObject in a property grid by the name of a component of the design surface, and lists those components to choose from.</summary>
    internal class SelectedObjectConverter : ReferenceConverter
    {
        public SelectedObjectConverter()
            : base(typeof(IComponent))
        {
        }
    }
}
