using System;
using System.Collections.Generic;

// Types of the theme model that its files use and no part declares, written from their callers.
namespace C1.Win.C1Themes
{
	/// <summary>
	/// Kinds of theme background. A gradient is one colour kind (two colours or a colour blend) combined with one mode kind
	/// (linear or radial); GradientColor and GradientMode mask the two halves.
	/// </summary>
	[Flags]
	public enum ThemeBackgroundType
	{
		None = 0,
		Solid = 0x01,
		TwoColorGradient = 0x02,
		MultiColorGradient = 0x04,
		LinearGradient = 0x08,
		RadialGradient = 0x10,
		Image = 0x20,
		Hatch = 0x40,
		GradientColor = TwoColorGradient | MultiColorGradient,
		GradientMode = LinearGradient | RadialGradient,
		TwoColorLinear = TwoColorGradient | LinearGradient,
		TwoColorRadial = TwoColorGradient | RadialGradient,
		MultiColorLinear = MultiColorGradient | LinearGradient,
		MultiColorRadial = MultiColorGradient | RadialGradient,
		Gradient = GradientColor | GradientMode,
		/// <summary>The colour-blend (interpolation colours) gradients.</summary>
		Blend = MultiColorGradient,
		ColorBlend = MultiColorGradient,
		/// <summary>Backgrounds drawn from a picture rather than from colours.</summary>
		Graphics = Image | Hatch,
		All = Solid | Gradient | Graphics,
	}

	/// <summary>Options of a background property.</summary>
	[Flags]
	public enum BackgroundFlags
	{
		None = 0,
		AllowTransparent = 1,
	}

	/// <summary>Direction of a linear gradient; the values are those of C1.Framework.GradientMode.</summary>
	public enum LinearGradientMode
	{
		Horizontal = 1,
		Vertical = 2,
		DiagonalDown = 3,
		DiagonalUp = 4,
	}

	/// <summary>Format of a theme file.</summary>
	public enum C1ThemeFormat
	{
		Xml = 0,
		Compressed = 1,
	}

	/// <summary>How a theme property refers to another item.</summary>
	public enum RefType
	{
		None = 0,
		Ref = 1,
		ParentRef = 2,
	}

	/// <summary>A theme value that holds references to theme items.</summary>
	public interface IThemeItemRefOwner
	{
		bool ContainsReference(ThemeItem r);
		void GetReferences(List<ThemeItem> references);
		object ReplaceReference(ThemeItem oldRef, ThemeItem newRef);
		bool IsStateEqual(object obj);
	}

	public delegate void ApplicationThemeEventHandler(ThemeEventArgs e);

	public delegate void ObjectThemeEventHandler(C1ThemeController sender, ObjectThemeEventArgs e);
}

namespace C1.Util.Licensing
{
	/// <summary>Status of a provider licence; the default (NotChecked) means no status has been set yet.</summary>
	internal enum LicenseKind
	{
		NotChecked = 0,
		Valid = 1,
		Invalid = 2,
	}
}

namespace C1.Win.C1Themes
{
	/// <summary>Background image layout of the grid's styles, which the theme serializer maps image alignment and scaling to.</summary>
	public enum Flex_ImageAlignEnum
	{
		LeftTop,
		LeftCenter,
		LeftBottom,
		CenterTop,
		CenterCenter,
		CenterBottom,
		RightTop,
		RightCenter,
		RightBottom,
		Scale,
		Stretch,
		Tile,
		Hide,
		TileStretch,
	}

	/// <summary>Background picture draw mode of the bound grid, which the theme serializer maps image scaling to.</summary>
	public enum BackgroundPictureDrawModeEnum
	{
		Center,
		Stretch,
		Tile,
		Fill,
	}

	/// <summary>An object that takes part in theming: it may refuse a theme change and hears of it before and after.</summary>
	public interface IC1Themeable
	{
		bool AllowThemeChange { get; }
		void OnThemeChanging(string themeName);
		void OnThemeChanged(string themeName);
	}
}
