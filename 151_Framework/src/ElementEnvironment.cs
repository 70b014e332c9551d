using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework;
using GrapeCity.Framework.Views;
using DynamicProperty = GrapeCity.Framework.Spread.InputMan.CellType.Dynamic.DynamicProperty;


internal class ElementEnvironment : GrapeCity.Framework.Views.IElementEnvironment
{
	public virtual object this[EnvironmentVariable variable]
	{
		get
		{
			return values[variable.Id];
		}
		set
		{
			values[variable.Id] = value;
		}
	}
	public virtual void Reset(EnvironmentVariable variable)
	{
		// A null value means "not set", which makes lookups fall through to the parent, the
		// container or the default.
		values[variable.Id] = null;
	}

	private IdIndexedStore values = new IdIndexedStore();

	internal static class StandardVariables
	{
		public static readonly EnvironmentVariable FontVariable = EnvironmentVariable.Define("Font", typeof(System.Drawing.Font), null);
		public static readonly EnvironmentVariable BackColorVariable = EnvironmentVariable.Define("BackColor", typeof(System.Drawing.Color), System.Drawing.Color.Empty);
		public static readonly EnvironmentVariable ForeColorVariable = EnvironmentVariable.Define("ForeColor", typeof(System.Drawing.Color), System.Drawing.Color.Empty);
		public static readonly EnvironmentVariable UiThemeVariable = EnvironmentVariable.Define("UITheme", typeof(ThemeFactory), ThemeFactory.Default);
		public static readonly EnvironmentVariable FlatStyleVariable = EnvironmentVariable.Define("FlatStyle", typeof(System.Windows.Forms.FlatStyle), System.Windows.Forms.FlatStyle.System);
		public static readonly EnvironmentVariable ContextMenuStripVariable = EnvironmentVariable.Define("ContextMenuStrip", typeof(System.Windows.Forms.ContextMenuStrip), null);
		public static readonly EnvironmentVariable EnabledVariable = EnvironmentVariable.Define("Enabled", typeof(bool), true);
		public static readonly EnvironmentVariable CursorVariable = EnvironmentVariable.Define("Cursor", typeof(System.Windows.Forms.Cursor), null);
		public static readonly EnvironmentVariable RightToLeftVariable = EnvironmentVariable.Define("RightToLeft", typeof(System.Windows.Forms.RightToLeft), System.Windows.Forms.RightToLeft.Inherit);
	}
}
internal abstract class ValueLookup
{
	public abstract T Get<T>(GrapeCity.Framework.Views.IElement element, EnvironmentVariable variable);
}
internal sealed class SelfValueLookup : ValueLookup {
    public override T Get<T>(GrapeCity.Framework.Views.IElement element, EnvironmentVariable variable)
	{
		object value = null;
		if (element != null)
		{
			GrapeCity.Framework.Views.IElementEnvironment environment = ((GrapeCity.Framework.Views.IChaos)element).Query<GrapeCity.Framework.Views.IElementEnvironment>();
			if (environment != null)
			{
				value = environment[variable];
			}
		}
		if (value == null)
		{
			return (T)variable.DefaultValue;
		}
		return (T)value;
	}
}
/// <summary>
/// Walks up through the parents until some element has a non-null value; past the root, the
/// variable's default is returned.
/// </summary>
internal sealed class ParentValueLookup : ValueLookup
{
	public override T Get<T>(GrapeCity.Framework.Views.IElement element, EnvironmentVariable variable)
	{
		object value = null;
		if (element != null)
		{
			GrapeCity.Framework.Views.IElementEnvironment environment = ((GrapeCity.Framework.Views.IChaos)element).Query<GrapeCity.Framework.Views.IElementEnvironment>();
			if (environment != null)
			{
				value = environment[variable];
			}
		}
		if (value == null)
		{
			if (element == null)
			{
				return (T)variable.DefaultValue;
			}
			return this.Get<T>(element.Parent, variable);
		}
		return (T)value;
	}
}
internal sealed class ContainerValueLookup : ValueLookup
{
	public override T Get<T>(GrapeCity.Framework.Views.IElement element, EnvironmentVariable variable)
	{
		object value = null;
		if (element != null)
		{
			GrapeCity.Framework.Views.IElementEnvironment environment = ((GrapeCity.Framework.Views.IChaos)element).Query<GrapeCity.Framework.Views.IElementEnvironment>();
			if (environment != null)
			{
				value = environment[variable];
			}
		}
		if (value == null)
		{
			if (element == null)
			{
				return (T)variable.DefaultValue;
			}
			// Follows containers rather than parents, moving up through the container chain until
			// a value is found.
			return this.Get<T>((GrapeCity.Framework.Views.IElement)element.Container, variable);
		}
		return (T)value;
	}
}
internal sealed class NonDefaultValueLookup : ValueLookup
{
	public override T Get<T>(GrapeCity.Framework.Views.IElement element, EnvironmentVariable variable)
	{
		object value = null;
		if (element != null)
		{
			GrapeCity.Framework.Views.IElementEnvironment environment = ((GrapeCity.Framework.Views.IChaos)element).Query<GrapeCity.Framework.Views.IElementEnvironment>();
			if (environment != null)
			{
				value = environment[variable];
			}
		}
		// A value equal to the default counts as not set, so an explicit default never blocks
		// inheritance from a parent.
		if (value == null || object.Equals(value, variable.DefaultValue))
		{
			if (element == null)
			{
				return (T)variable.DefaultValue;
			}
			return this.Get<T>(element.Parent, variable);
		}
		return (T)value;
	}
}
