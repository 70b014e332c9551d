/*
 * Defines BackgroundProp, a theme property holding a ThemeBackground together with an
 * allowed-types filter and flags, plus property bags: ThemeItem subclasses whose InitChildren
 * builds a fixed set of named child props through Children.AddInt. StylePropBag's accessors fetch
 * children by the same names used in InitChildren and cast them, so the name strings in both
 * places must stay in step. The element-style bags nest StateElementStylePropBag children, one per
 * visual state, each holding Background, BorderColor and ForeColor.
 */
#region Using
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Themes.Serialization;
using System.ComponentModel;
#endregion

namespace C1.Win.Themes
{
	#region BackgroundProp
	/// <summary>
	/// Background prop with an AllowedTypes filter and a Flags set, both written only when they
	/// differ from their defaults.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class BackgroundProp : ThemeProp<ThemeBackground>
	{
		/// <summary>
		/// Restores AllowedTypes to All and Flags to AllowTransparent alone before the base reset.
		/// </summary>
		protected override void SerializeReset()
		{
			AllowedTypes = THEME_BACKGROUND_ALLOWED_TYPES_DEFAULT;
			Flags = THEME_BACKGROUND_FLAGS_DEFAULT;
			base.SerializeReset();
		}

		private const string c_propAllowedTypes = "AllowedTypes";
		private const string c_propAllowTransparent = "AllowTransparent";

        /// <summary>
        /// AllowTransparent is a bool in the stream but a single bit in Flags: true sets it, false
        /// clears it, and other bits are untouched.
        /// </summary>
        protected override void SerializeReadProp(Serializer serializer, string propName, Type type, string objectName)
		{
			switch (propName)
			{
				case c_propValue:
					Value = (ThemeBackground)serializer.ReadObject();
					break;
				case c_propAllowedTypes:
					AllowedTypes = (ThemeBackgroundType)serializer.ReadEnum(typeof(ThemeBackgroundType));
					break;
				case c_propAllowTransparent:
					if (serializer.ReadBool())
						Flags |= BackgroundFlags.AllowTransparent;
					else
						Flags &= ~BackgroundFlags.AllowTransparent;
					break;
				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

        /// <summary>
        /// AllowTransparent is written only when the bit is clear, so its value is always false,
        /// e.g. with Flags None; the value is written after the attributes, unlike the other props.
        /// </summary>
        protected override void SerializeWrite(Serializer serializer)
		{
			if (AllowedTypes != THEME_BACKGROUND_ALLOWED_TYPES_DEFAULT)
				serializer.WriteEnumProp(c_propAllowedTypes, AllowedTypes);
			if ((Flags & BackgroundFlags.AllowTransparent) != BackgroundFlags.AllowTransparent)
				serializer.WriteBoolProp(c_propAllowTransparent, (Flags & BackgroundFlags.AllowTransparent) != 0);
			if (IsValueConst)
				serializer.WriteObjectProp(c_propValue, m_Value, true);
			base.SerializeWrite(serializer);
		}

		/// <summary>
		/// A value produced by the base conversion is cast to ThemeBackground and then filtered
		/// through CheckBackgroundType with AllowedTypes.
		/// </summary>
		protected override object ConvertReferenceValue(object value)
		{
			return ((ThemeBackground)base.ConvertReferenceValue(value)).CheckBackgroundType(AllowedTypes);
		}

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void AssignAttrsFrom(ThemeItem source)
		{
			base.AssignAttrsFrom(source);
			BackgroundProp other = source as BackgroundProp;
			if (other != null)
			{
				AllowedTypes = other.AllowedTypes;
				Flags = other.Flags;
			}
		}

		private const ThemeBackgroundType THEME_BACKGROUND_ALLOWED_TYPES_DEFAULT = ThemeBackgroundType.All;
		private const BackgroundFlags THEME_BACKGROUND_FLAGS_DEFAULT = BackgroundFlags.AllowTransparent;
		
		public override ValueConverter Converter { get { return ValueConverter.Background; } }

		/// <summary>
		/// True only when a value can be fetched, is non-null and reports Valid, so a background
		/// that exists but is not Valid counts as no value.
		/// </summary>
		public override bool HasValue
		{
			get
			{
				ThemeBackground value;
				return
					TryGetValue(out value) &&
					value != null &&
					value.Valid;
			}
		}

		public ThemeBackgroundType AllowedTypes { get; set; } = THEME_BACKGROUND_ALLOWED_TYPES_DEFAULT;

		public BackgroundFlags Flags { get; set; } = THEME_BACKGROUND_FLAGS_DEFAULT;
	}
	#endregion

	#region ThemeSectionPropertiesBag
	/// <summary>
	/// Abstract base for section bags; it adds no members to ThemeItem.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	abstract class ThemeSectionPropBag : ThemeItem
	{
	}
	#endregion

	#region BaseThemePropertiesPropBag
	[EditorBrowsable(EditorBrowsableState.Never)]
	class BaseThemePropertiesPropBag : ThemeSectionPropBag
	{
	}
	#endregion

	#region ProductPropertiesPropBag
	/// <summary>
	/// Product bags report FixedTree as their item attributes.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	class ProductPropBag : ThemeSectionPropBag
	{
		public override ThemeItemAttrs Attrs { get { return ThemeItemAttrs.FixedTree; } }
	}
	#endregion

	#region StylePropertiesBag
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class StylePropBag : ThemeItem
	{
		/// <summary>
		/// Adds seven named children; the typed accessors below expose four of them.
		/// </summary>
		protected override void InitChildren()
		{
			Children.AddInt(new FontProp { Name = "Font" });
			Children.AddInt(new BackgroundProp { Name = "Background" });
			Children.AddInt(new ColorProp { Name = "ForeColor" });
			Children.AddInt(new ColorProp { Name = "BorderColor" });
			Children.AddInt(new ImageProp { Name = "BackImage" });
			Children.AddInt(new EnumProp<ImageAlignment> { Name = "BackImageAlignment" });
			Children.AddInt(new EnumProp<ImageScaling> { Name = "BackImageScaling" });
		}
		public override ThemeItemAttrs Attrs { get { return ThemeItemAttrs.InitChildren; } }
		/// <summary>
		/// Indexes Children by the name given in InitChildren and casts to the type created there.
		/// </summary>
		public FontProp Font { get { return (FontProp)Children["Font"]; } }
		public BackgroundProp Background { get { return (BackgroundProp)Children["Background"]; } }
		public ColorProp ForeColor { get { return (ColorProp)Children["ForeColor"]; } }
		public ColorProp BorderColor { get { return (ColorProp)Children["BorderColor"]; } }
	}
	#endregion

	#region ClickableElementStylePropertiesBag
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class ClickableElementStylePropBag : ThemeItem
	{
		/// <summary>
		/// Shared font, thickness and corner props come first, then one state bag each for Default,
		/// Hot, Pressed, HotPressed and Disabled.
		/// </summary>
		protected override void InitChildren()
		{
			Children.AddInt(new FontProp { Name = "Font" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new ThicknessProp { Name = "Border" });
			Children.AddInt(new IntProp { Name = "Corners" });
			Children.AddInt(new StateElementStylePropBag { Name ="Default" });
			Children.AddInt(new StateElementStylePropBag { Name = "Hot" });
			Children.AddInt(new StateElementStylePropBag { Name = "Pressed" });
			Children.AddInt(new StateElementStylePropBag { Name = "HotPressed" });
			Children.AddInt(new StateElementStylePropBag { Name = "Disabled" });
		}
		public override ThemeItemAttrs Attrs { get { return ThemeItemAttrs.InitChildren; } }
	}
	#endregion

	#region TextBoxElementStylePropertiesBag
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class TextBoxElementStylePropBag : ThemeItem
	{
		/// <summary>
		/// Same layout as the clickable bag, with Selected and HotSelected in place of Pressed and
		/// HotPressed.
		/// </summary>
		protected override void InitChildren()
		{
			Children.AddInt(new FontProp { Name = "Font" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new ThicknessProp { Name = "Border" });
			Children.AddInt(new IntProp { Name = "Corners" });
			Children.AddInt(new StateElementStylePropBag { Name = "Default" });
			Children.AddInt(new StateElementStylePropBag { Name = "Hot" });
			Children.AddInt(new StateElementStylePropBag { Name = "Selected" });
			Children.AddInt(new StateElementStylePropBag { Name = "HotSelected" });
			Children.AddInt(new StateElementStylePropBag { Name = "Disabled" });
		}
		public override ThemeItemAttrs Attrs { get { return ThemeItemAttrs.InitChildren; } }
	}
	#endregion

	#region TextElementStylePropertiesBag
	/// <summary>
	/// Inherits the state bag's InitChildren attribute and its three colour and background
	/// children.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class TextElementStylePropBag : StateElementStylePropBag
	{
		protected override void InitChildren()
		{
			// Runs first so the state children precede the font and layout props in Children.
			base.InitChildren();
			Children.AddInt(new FontProp { Name = "Font" });
			Children.AddInt(new ThicknessProp { Name = "Padding" });
			Children.AddInt(new ThicknessProp { Name = "Margins" });
			Children.AddInt(new ThicknessProp { Name = "Border" });
			Children.AddInt(new IntProp { Name = "Corners" });
		}
	}
	#endregion

	#region StateElementStylePropertiesBag
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class StateElementStylePropBag : ThemeItem
	{
		/// <summary>
		/// Every visual state gets the same three props: Background, BorderColor and ForeColor.
		/// </summary>
		protected override void InitChildren()
		{
			Children.AddInt(new BackgroundProp { Name = "Background" });
			Children.AddInt(new ColorProp { Name = "BorderColor" });
			Children.AddInt(new ColorProp { Name = "ForeColor" });
		}
		public override ThemeItemAttrs Attrs { get { return ThemeItemAttrs.InitChildren; } }
	}
	#endregion
}
