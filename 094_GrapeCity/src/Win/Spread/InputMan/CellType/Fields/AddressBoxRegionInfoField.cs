/*
 * Holds the drop-down region part of the address box, used for prefecture, city, town and area. It
 * installs its own view-layer region field, starts hidden with auto drop-down and drop-down
 * enabled, and passes ReadOnly and DropDownEnabled straight to that view field. Text is
 * serialized, or cleared by Reset, only while the field is read-only.
 */
using System.ComponentModel;
using GrapeCity.Win.Views;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	internal class AddressBoxRegionInfoField : MaskEnumerationField
	{
		internal AddressBoxRegionInfoField()
		{
			// FieldImp is replaced before anything else touches it, so the setters below act on
			// this new, hidden view field.
			FieldImp = CreateFieldImp() as GrapeCity.Win.Views.AddressBoxRegionInfoField;
			FieldImp.Visible = false;
			this.AutoDropDown = true;
			this.DropDownEnabled = true;
		}

		[SRDescription("AddressBoxRegionInfoField.ReadOnly")]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get
			{
				return this.FieldImp.ReadOnly;
			}
			set
			{
				this.FieldImp.ReadOnly = value;
			}
		}

		[DefaultValue(true)]
		public bool AutoDropDown
		{
			get
			{
				return base.AutoDropDown;
			}
			set
			{
				base.AutoDropDown = value;
			}
		}

		[DefaultValue(true)]
		public bool DropDownEnabled
		{
			get
			{
				return FieldImp.DropDownEnabled;
			}
			set
			{
				FieldImp.DropDownEnabled = value;
			}
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				// Null is turned into an empty string, so the base setter never receives null from
				// here.
				if (value == null)
					value = string.Empty;
				base.Text = value;
			}
		}

		private bool ShouldSeralizeText()
		{
			// Used by ShouldSerializeSelf: text counts only for a read-only field that holds some
			// text.
			return ReadOnly && !string.IsNullOrEmpty(Text);
		}

		internal void Reset()
		{
			if (ReadOnly)
				this.Text = string.Empty;
		}
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] Items
		{
			get
			{
				return base.Items;
			}
		}

		/// <summary>
		/// Hides the base property with the region-field type; the as cast yields null if the base
		/// holds any other field type.
		/// </summary>
		internal new GrapeCity.Win.Views.AddressBoxRegionInfoField FieldImp
		{
			get
			{
				return base.FieldImp as GrapeCity.Win.Views.AddressBoxRegionInfoField;
			}
			set
			{
				base.FieldImp = value;
			}
		}

		internal override bool CanFocus
		{
			get
			{
				return FieldImp.Visible;
			}
		}

		internal override GrapeCity.Win.Views.MaskEnumerationField CreateFieldImp()
		{
			return new GrapeCity.Win.Views.AddressBoxRegionInfoField();
		}

		/// <summary>
		/// Becomes true as soon as one setting leaves its default; for example, AutoDropDown set to
		/// false is enough on its own.
		/// </summary>
		internal override bool ShouldSerializeSelf()
		{
			return base.ShouldSerializeSelf() || ShouldSerializeAutoConvert() || ShouldSerializePromptChar() || ShouldSerializeSpinIncrement() || this.ReadOnly || !this.AutoDropDown || !this.DropDownEnabled || this.ShouldSeralizeText();
		}
	}
}
