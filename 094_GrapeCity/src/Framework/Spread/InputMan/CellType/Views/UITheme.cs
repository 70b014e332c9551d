/*
 * Maps a theme choice to a Theme object for an element. CreateTheme calls the subclass factory and
 * falls back to Theme.Default when that returns null or an unsupported theme. The classic variant
 * always builds a ClassicTheme. The flat and popup variants build a colour scheme from the back
 * and fore colours the element inherits and wrap it in their own theme.
 */
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.ComponentModel;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;

[TypeConverter(typeof(UIThemeTypeConverter))]
internal abstract class UITheme
{
	/// <summary>Create and returns a theme object that represents the class theme.</summary>
	/// <param name="element">Specify the <see cref="IElement"/> to create theme.</param>
	/// <returns>A <see cref="Theme"/> instance.</returns>
	protected abstract Theme OnCreateTheme(IElement element);
	/// <summary>Create and returns a theme object that represents the class theme.</summary>
	/// <param name="element">Specify the <see cref="IElement"/> to create theme.</param>
	/// <returns>A <see cref="Theme"/> instance.</returns>
	public Theme CreateTheme(IElement element)
	{
		Theme theme = OnCreateTheme(element);
		// Callers therefore never receive null or an unsupported theme from this method.
		if (theme == null || !theme.IsSupported)
		{
			return Theme.Default;
		}
		return theme;
	}

	///<summary>Represents the default element theme.</summary>
	public static readonly UITheme Default = new DefaultUITheme();
}

internal class ClassicUITheme : UITheme
{
	///<inheritdoc/>
	protected override Theme OnCreateTheme(IElement element)
	{
		return new ClassicTheme();
	}
}

internal class FlatUITheme : ClassicUITheme
{
	///<inheritdoc/>
	protected override Theme OnCreateTheme(IElement element)
	{
		ParentDependencyElementVariableGetter getter = new ParentDependencyElementVariableGetter();
		// Colours are looked up through the element's parent dependencies, and the pair selects a
		// system colour scheme.
		Color backColor = getter.Get<Color>(element, ElementEnvironment.Variables.BackColor);
		Color foreColor = getter.Get<Color>(element, ElementEnvironment.Variables.ForeColor);
		ColorScheme scheme = ColorScheme.Systems[backColor, foreColor];
		// For flat buttons, appearance values override scheme colours only when ShouldSerialize
		// reports they were explicitly set.
		if (element is Controls.ButtonBase)
		{
			Controls.ButtonBase button = element as Controls.ButtonBase;
			if (button.FlatButtonAppearance != null)
			{
				if (button.FlatButtonAppearance.ShouldSerializeBorderColor())
				{
					scheme.Frame = button.FlatButtonAppearance.BorderColor;
				}
				if (button.FlatButtonAppearance.ShouldSerializeMouseDownBackColor())
				{
					scheme.DimLight = button.FlatButtonAppearance.MouseDownBackColor;
				}
				if (button.FlatButtonAppearance.ShouldSerializeMouseOverBackColor())
				{
					scheme.DimBackground = button.FlatButtonAppearance.MouseOverBackColor;
				}
				// A border size other than 1 is passed to the theme; otherwise the theme is built
				// without one.
				if (button.FlatButtonAppearance.BorderSize != 1)
				{
					return new FlatTheme(scheme, button.FlatButtonAppearance.BorderSize);
				}
			}
		}
		return new FlatTheme(scheme);
	}
}

internal class PopupUITheme : ClassicUITheme
{
	///<inheritdoc/>
	protected override Theme OnCreateTheme(IElement element)
	{
		ParentDependencyElementVariableGetter getter = new ParentDependencyElementVariableGetter();
		Color backColor = getter.Get<Color>(element, ElementEnvironment.Variables.BackColor);
		Color foreColor = getter.Get<Color>(element, ElementEnvironment.Variables.ForeColor);
		// Popup takes the inherited-colour scheme as is, with no button overrides.
		return new PopupTheme(ColorScheme.Systems[backColor, foreColor]);
	}
}
