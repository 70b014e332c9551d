/*
 * Adds a design-time Name property to non-inherited components, reading the name from the
 * component's site and validating renames through the host's INameCreationService.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using GrapeCity.QuaveRen.Design.DesignerHost;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
    [ProvideProperty("Name", typeof(IComponent))]
    internal class DesignerNameExtenderProvider : IExtenderProvider
    {
        IDesignerHost host;

        internal DesignerNameExtenderProvider(IDesignerHost host)
        {
            this.host = host;
        }

        public virtual bool CanExtend(object o)
        {
            // Extends only when the object's InheritanceAttribute equals NotInherited, so
            // inherited components get no editable Name.
            return TypeDescriptor.GetAttributes(o)[typeof(InheritanceAttribute)].Equals(InheritanceAttribute.NotInherited);
        }

        public IDesignerHost Host => host;

        [DescriptionRes("Desc_NameExtenderProvider_GetName"), Category("Design"), DesignerName(true),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), ParenthesizePropertyName(true),
         MergableProperty(false)]
        public virtual string GetName(IComponent comp)
        {
            var site = comp.Site;
            return site?.Name;
        }

        public virtual void SetName(IComponent comp, string newName)
        {
            // Surrounding spaces are dropped first, so " Label1 " equals an existing "Label1" and
            // returns early.
            newName = newName.Trim();
            var site = comp.Site;
            if (newName.Equals(site.Name))
                return;

            INameCreationService nameCreator = host.GetService(typeof(INameCreationService)) as INameCreationService;
            // Validation runs only when the names differ beyond letter case: renaming "label1" to
            // "Label1" skips ValidateName and just sets the site name.
            if (String.Compare(newName, site.Name, true) != 0)
                nameCreator.ValidateName(newName);
            site.Name = newName;
        }

        private static Attribute[] designerNameAttribute = { new DesignerNameAttribute(true) };
    }
}
