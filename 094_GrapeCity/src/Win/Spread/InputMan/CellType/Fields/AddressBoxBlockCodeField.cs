/*
 * Holds the block-code part of the address box: it builds the view-layer block-code field, starts
 * hidden with MinLength 0, and can take focus only while that view field is visible.
 */
using System.ComponentModel;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	internal class AddressBoxBlockCodeField : MaskPatternField
	{
		internal AddressBoxBlockCodeField()
		{
			this.FieldImp.Visible = false;
			this.MinLength = 0;
		}

		/// <summary>
		/// Redeclared so that the designer default is 0; the value itself stays in the base field.
		/// </summary>
		[DefaultValue(0)]
		public new int MinLength
		{
			get
			{
				return base.MinLength;
			}
			set
			{
				base.MinLength = value;
			}
		}

		internal override bool CanFocus
		{
			get
			{
				return FieldImp.Visible;
			}
		}

		internal override GrapeCity.Win.Views.MaskPatternField CreateFieldImp()
		{
			return new GrapeCity.Win.Views.AddressBoxBlockCodeField();
		}

		/// <summary>
		/// Compares each setting with its default here (MinLength 0, MaxLength 65535, PasswordChar
		/// '\0', empty Pattern, UseSystemPasswordChar false); for example, MaxLength 10 alone makes
		/// this true.
		/// </summary>
		internal override bool ShouldSerializeSelf()
		{
			return base.ShouldSerializeSelf() || ShouldSerializeAutoConvert() || ShouldSerializePromptChar() || MinLength != 0 || MaxLength != ushort.MaxValue || PasswordChar != '\0' || !string.IsNullOrEmpty(Pattern) || UseSystemPasswordChar;
		}
	}
}
