/*
 * Declares the design-time contract reached through IRibbonControl.ClientDesigner. It gives access
 * to the component change, designer host and selection services, plus ribbon hooks for clearing
 * tabs, groups and tab groups, selecting components and registering the elements that own a
 * floatie. Changing and Changed take the same component and PropertyDescriptor arguments as the
 * change notifications of IComponentChangeService.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IRibbonClientDesigner
    {
        bool Initialized { get; }
        bool UndoInProgress { get; }

        IComponentChangeService ChangeService { get; }
        IDesignerHost DesignerHost { get; }
        ISelectionService SelectionService { get; }
        bool Changing(Component component, PropertyDescriptor pd);
        void Changed(Component component, PropertyDescriptor pd);
        // code behavior
        void ResetGlyphsIfNotHovered();
        void DeselectQatItem(object item);
        void SmartClear(RibbonGroup2 group);
        void SmartClear(RibbonTabItem tab);
        void SmartClear(ContextualTabGroup tabGroup);
        void ClearFloatieOwners();
        void AddQatFloatieOwner(RibbonQat2 qat);
        void AddTopToolBarFloatieOwner(TopToolBarItem topToolBar);
        void AddBottomToolBarFloatieOwner(BottomToolBarControl bottomToolBar);
        void AddConfigToolBarFloatieOwner(ConfigToolBarControl configToolBar);
        void AddAppMenuFloatieOwner(ApplicationMenuHandle appMenu);
        void AddStatusBarPaneFloatieOwner(bool isRightPane);
        void AddTabGroupFloatieOwner(ContextualTabGroup tabGroup);
        void AddTabFloatieOwner(RibbonTabItem tab);
        void AddGroupFloatieOwner(RibbonGroup2 group);
        void AddItemFloatieOwner(RibbonItem2 item);
        /// <summary>
        /// Takes object, so this one method accepts any of the element kinds that the Add methods
        /// register.
        /// </summary>
        void RemoveFloatieOwner(object element);
        void SelectComponent(Component component);
    }
}
