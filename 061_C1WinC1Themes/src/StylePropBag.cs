/*
 * Defines a general style as named children: font, background, fore and border colors, and a back
 * image with its alignment and scaling. Typed accessors cover four of these. Each looks its child
 * up by name and casts it.
 */
using C1.Framework;
using C1.Win.C1Themes.Serialization;
using C1.Win.C1Themes.Utils;
using System.Resources;
using System.Drawing.Design;
using System.ComponentModel;
using C1.Win.C1Themes;

namespace C1.Win.C1Themes
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class StylePropBag : ThemeItem
	{
		protected override void InitChildren()
		{
			Children.AddInt(new FontProp() { Name = "Font" }); // NOXLATE
			Children.AddInt(new BackgroundProp() { Name = "Background" }); // NOXLATE
			Children.AddInt(new ColorProp() { Name = "ForeColor" }); // NOXLATE
			Children.AddInt(new ColorProp() { Name = "BorderColor" }); // NOXLATE
			Children.AddInt(new ImageProp() { Name = "BackImage" }); // NOXLATE
			Children.AddInt(new EnumProp<ImageAlignment>() { Name = "BackImageAlignment" }); // NOXLATE
			Children.AddInt(new EnumProp<ImageScaling>() { Name = "BackImageScaling" }); // NOXLATE
		}

		public override ThemeItemAttrs Attrs
		{
			get
			{
				return ThemeItemAttrs.InitChildren;
			}
		}

		public FontProp Font
		{
			get
			{
				// The key must match the name given in InitChildren, so the two must change
				// together.
				return (FontProp)Children["Font"]; // NOXLATE
			}
		}

		public BackgroundProp Background
		{
			get
			{
				return (BackgroundProp)Children["Background"]; // NOXLATE
			}
		}

		public ColorProp ForeColor
		{
			get
			{
				return (ColorProp)Children["ForeColor"]; // NOXLATE
			}
		}

		public ColorProp BorderColor
		{
			get
			{
				return (ColorProp)Children["BorderColor"]; // NOXLATE
			}
		}

	}
}
