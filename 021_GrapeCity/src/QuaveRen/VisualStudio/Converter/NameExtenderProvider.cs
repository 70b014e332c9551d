/*
 * Adds a designer-visible "Name" property, through GetName and SetName, to every sited component
 * that is neither the root nor inherited. Renaming goes through the DesignerHost. It validates the
 * new name, moves the site to the new key in the host's site table, and then updates the site
 * itself.
 */
using System;
using System.ComponentModel;
namespace GrapeCity.QuaveRen.VisualStudio.Converter
{

	[System.ComponentModel.ProvideProperty("Name", typeof(IComponent))] 
	internal class NameExtenderProvider : IExtenderProvider
	{
		private readonly DesignerHost _host;

		internal NameExtenderProvider(DesignerHost host)
		{
			_host = host;
		}

		public virtual bool CanExtend(object o)
		{
            if (o == (object)Host.RootComponent)
            {
                return false;
            }

            // Only components marked NotInherited are extended, and InheritedNameExtenderProvider
            // covers the rest.
            if (!(TypeDescriptor.GetAttributes(o)[typeof(InheritanceAttribute)].Equals(InheritanceAttribute.NotInherited)))
            {
                return false;
            }

			return true;
		}

		public DesignerHost Host 
		{ 
			get { return _host; }
		}
			
		[MergableProperty(false)]
        [DesignerNameAttribute(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Design")]
		[ParenthesizePropertyName(true)]
		[Description("The name property for the component")]
        //"name"的get方法。
        public virtual string GetName(IComponent comp)
        {
            ISite site = comp.Site;
            if (site != null)
            {
                return site.Name;
            }
            return null;
        }
        //"name"的set方法。
        public virtual void SetName(IComponent comp, string newName)
        {
            // For example, " button2 " becomes "button2". A null newName throws here, and the site
            // must be a DesignSite.
            newName = newName.Trim();
            DesignSite site = comp.Site as DesignSite;
            if (newName.Equals(site.Name))
            {
                return;
            }
            // CheckName is skipped when the names differ only in case. Renaming "button1" to
            // "Button1" is not checked against the component's own current name.
            if (String.Compare(newName, site.Name, true) != 0)
            {
                Host.CheckName(newName);
            }

            // The old key is removed before the new one is added, and then the site learns its new
            // name. This keeps the table key and Site.Name in step.
            Host.Sites.Remove(site.Name);
            Host.Sites[newName] = site;
            site.SetName(newName);
        }
	}
}
