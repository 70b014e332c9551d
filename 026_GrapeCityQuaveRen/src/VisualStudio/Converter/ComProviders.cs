/*
 * Two extender providers give designer components a "Name" property backed by their site in the
 * designer host. The base provider applies to every component except the root that is not
 * inherited. The derived provider applies only to inherited non-root components and marks its
 * accessors read-only. Renaming trims the new name and does nothing if it is unchanged. Otherwise
 * the host checks the name, unless only its letter case differs, then the host's Sites entry is
 * re-keyed and the site itself is renamed.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using DesignerHost = GrapeCity.QuaveRen.Design.DesignerHost.DesignerHost;
using DesignSite = GrapeCity.QuaveRen.Design.DesignerHost.DesignSite;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{

	[ProvideProperty("Name", typeof(IComponent))]
	class NameExtenderProvider : IExtenderProvider
	{
		private readonly DesignerHost _host;

		internal NameExtenderProvider(DesignerHost host)
		{
			_host = host;
		}
		public virtual bool CanExtend(object o)
		{
			if (o == Host.RootComponent)
				return false;
			// A component with no InheritanceAttribute counts as not inherited, because the
			// collection's indexer then returns the attribute's default value.
			if (!TypeDescriptor.GetAttributes(o)[typeof(InheritanceAttribute)].Equals(InheritanceAttribute.NotInherited))
				return false;
			return true;
		}

		public DesignerHost Host
		{
			get
			{
				return _host;
			}
		}

		[MergableProperty(false)]
		[ParenthesizePropertyName(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DesignerName(true)]
		[Category("Design")]
		[Description("The name property for the component")]
		public virtual string GetName(IComponent comp)
		{
			var s = comp.Site;
			if (s != null) return s.Name;
			else return null;
		}

		public virtual void SetName(IComponent comp, string newName)
		{
			newName = newName.Trim();
			var ds = comp.Site as DesignSite;
			if (newName.Equals(ds.Name))
				return;
			// The host only checks the name when it differs by more than case, so renaming
			// "button1" to "Button1" skips CheckName.
			if (string.Compare(newName, ds.Name, true) != 0)
				Host.CheckName(newName);
			// The entry under the old name is removed before the site is stored again under the
			// new one, so the host keeps one entry per site.
			Host.Sites.Remove(ds.Name);
			Host.Sites[newName] = ds;
			ds.SetName(newName);
		}
	}

	class InheritedNameExtenderProvider : NameExtenderProvider
	{
		internal InheritedNameExtenderProvider(DesignerHost host)
			: base(host)
		{
		}
		public override bool CanExtend(object o)
		{
			if (o == Host.RootComponent)
				return false;

			if (!TypeDescriptor.GetAttributes(o)[typeof(InheritanceAttribute)].Equals(InheritanceAttribute.NotInherited))
				return true;      // only return inherited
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
