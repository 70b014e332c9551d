/*
 * Holds the separator part of the address box: a literal field with empty default text that builds
 * its own view-layer separator and starts hidden.
 */
using System.ComponentModel;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	/// <summary>
	/// AddressBox セパレータフィールド
	/// </summary>
	internal class AddressBoxSeparatorField : MaskLiteralField
	{
		internal AddressBoxSeparatorField()
		{
			this.Text = "";
			FieldImp.Visible = false;
		}

		[DefaultValue("")]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		internal override GrapeCity.Win.Views.MaskLiteralField CreateFieldImp()
		{
			return new GrapeCity.Win.Views.AddressBoxSeparatorField();
		}

		internal override bool ShouldSerializeSelf()
		{
			// Any non-empty text, such as "-", is enough to serialize the separator.
			return base.ShouldSerializeSelf() || this.Text != string.Empty;
		}
	}
}
