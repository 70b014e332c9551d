/*
 * Hides the Name extender property for the root component and for components that are not
 * inherited, and offers it on inherited ones. GetName and SetName reuse the base logic unchanged
 * but are marked read-only, so the designer shows inherited names without allowing edits.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    internal class InheritedNameExtenderProvider : NameExtenderProvider
    {
        internal InheritedNameExtenderProvider(DesignerHost host)
            : base(host)
        {
        }

        public override bool CanExtend(object o)
        {
            if (o == (object)Host.RootComponent)
            {
                return false;
            }

            // This is the reverse of the base test. Any inheritance level other than NotInherited,
            // such as Inherited or InheritedReadOnly, qualifies.
            if (!TypeDescriptor.GetAttributes(o)[typeof(InheritanceAttribute)].Equals(InheritanceAttribute.NotInherited))
            {
                return true;
            }
            return false;
        }

        [ReadOnly(true)]
        public override string GetName(IComponent comp)
        {
            return base.GetName(comp);
        }

        [ReadOnly(true)]
        public override void SetName(IComponent comp, string newName)
        {
            base.SetName(comp, newName);
        }
    }

}
