/*
 * Builds a designer action list with one property item for each shadow descriptor of a composite
 * property, bound to the composite as its component.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;

namespace GrapeCity.QuaveRen.Design
{
    sealed class CompositePropertiesActionList : DesignerActionList
    {
        private CompositeDesignPropertyBase compositeProperty;

        public CompositePropertiesActionList(CompositeDesignPropertyBase compositeProperty)
            : base(compositeProperty as IComponent)
        {
            this.compositeProperty = compositeProperty;
        }

        public override DesignerActionItemCollection GetSortedActionItems()
        {
            DesignerActionItemCollection items = new DesignerActionItemCollection();
            foreach (PropertyDescriptor property in this.compositeProperty.ShadowProperties.PropertyDescriptors)
            {
                // The cast yields null if the composite does not implement IComponent.
                items.Add(new DesignerActionPropertyItem(property, this.compositeProperty as IComponent));
            }
            return items;
        }
    }
}
