/*
 * Expandable converter that wraps each property of the edited value in
 * ChangeNotifyingPropertyDescriptor, so property grid edits are reported against an owning
 * component. The owner is context.Instance unless that is an IGraphItem; then the Parent chain is
 * walked to its root, and only a SharpGraphPropertyHolder root supplies an owner through mOwner.
 * Without an owner, the base properties are returned unwrapped.
 */
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    [Browsable(false)]
    public class TxExpandableObjectConverter : ExpandableObjectConverter
    {
        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, System.Attribute[] attributes)
        {
            object owner = context.Instance is IGraphItem ? null : context.Instance;
            if (owner == null)
            {
                IGraphItem graphItem = (IGraphItem)context.Instance;
                // Walks up to the topmost item, whose holder knows the owning component.
                while (graphItem.Parent != null)
                    graphItem = graphItem.Parent;
                if (graphItem is SharpGraphPropertyHolder)
                    owner = ((SharpGraphPropertyHolder)graphItem).mOwner;
            }

            PropertyDescriptorCollection internalProperties = base.GetProperties(context, value, attributes);

            if (owner != null)
            {
                ArrayList properties = new ArrayList(internalProperties.Count);
                foreach (PropertyDescriptor property in internalProperties)
                    properties.Add(new ChangeNotifyingPropertyDescriptor(property, owner));
                // The wrapped descriptors keep the base collection's order.
                return new PropertyDescriptorCollection((PropertyDescriptor[])properties.ToArray(typeof(PropertyDescriptor)));
            }

            return internalProperties;
        }
    }
}
