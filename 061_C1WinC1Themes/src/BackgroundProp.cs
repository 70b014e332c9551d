/*
 * Holds a theme background value and limits which background kinds it may take. AllowedTypes and
 * the AllowTransparent bit of Flags are per-property attributes. They are reset, read, written
 * only when they differ from the default, and copied by AssignAttrsFrom, alongside the inherited
 * value handling. A value reached through a reference goes through CheckBackgroundType with
 * AllowedTypes before callers see it. A value set directly is not converted here.
 */
using System;
using C1.Win.C1Themes.Serialization;
using C1.Win.C1Themes.Utils;
using System.Resources;
using System.Drawing.Design;
using System.ComponentModel;

namespace C1.Win.C1Themes
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class BackgroundProp : ThemeProp<ThemeBackground>
	{
		private const ThemeBackgroundType c_defAllowedTypes = ThemeBackgroundType.All;
		private const BackgroundFlags c_defFlags = BackgroundFlags.AllowTransparent;
		private const string c_propAllowedTypes = "AllowedTypes";
		private const string c_propAllowTransparent = "AllowTransparent";

		protected override void SerializeReset()
		{
			// Attribute defaults are restored before the base reset, so a property read from
			// storage starts with all types and transparency allowed; attributes missing from
			// storage keep these values.
			AllowedTypes = c_defAllowedTypes;
			Flags = c_defFlags;
			base.SerializeReset();
		}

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
					// Only the AllowTransparent bit is changed; any other bits already in Flags
					// are kept.
					if (serializer.ReadBool())
					{
						Flags = Flags | BackgroundFlags.AllowTransparent;
					}
					else
					{
						Flags = Flags & ~BackgroundFlags.AllowTransparent;
					}
					break;
				default:
					base.SerializeReadProp(serializer, propName, type, objectName);
					break;
			}
		}

		protected override void SerializeWrite(Serializer serializer)
		{
			if (AllowedTypes != c_defAllowedTypes)
				serializer.WriteEnumProp(c_propAllowedTypes, AllowedTypes);
			// Written only when the bit is cleared, so the stored value is always false; a missing
			// entry means transparency stays allowed.
			if ((Flags & BackgroundFlags.AllowTransparent) != BackgroundFlags.AllowTransparent)
				serializer.WriteBoolProp(c_propAllowTransparent, (Flags & BackgroundFlags.AllowTransparent) != 0);
			if (IsValueConst)
				serializer.WriteObjectProp(c_propValue, m_Value, true);
			base.SerializeWrite(serializer);
		}

		protected override object ConvertReferenceValue(object value)
		{
			// Only values coming from a reference pass through here, so a referenced background of
			// a kind outside AllowedTypes is checked against those types before use.
			return ((ThemeBackground)base.ConvertReferenceValue(value)).CheckBackgroundType(AllowedTypes);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void AssignAttrsFrom(ThemeItem source)
		{
			base.AssignAttrsFrom(source);
			BackgroundProp x = source as BackgroundProp;
			if (x != null)
			{
				AllowedTypes = x.AllowedTypes;
				Flags = x.Flags;
			}
		}

		public override ValueConverter Converter
		{
			get
			{
				return ValueConverter.Background;
			}
		}

		public override bool HasValue
		{
			get
			{
				ThemeBackground value;
				// The value may come from this property, a reference or a default; a resolved
				// background that is null or not Valid still counts as no value.
				if (!TryGetValue(out value))
					return false;
				return value != null && value.Valid;
			}
		}

    public ThemeBackgroundType AllowedTypes { get; set; } = c_defAllowedTypes;

    public BackgroundFlags Flags { get; set; } = c_defFlags;

  }
}
