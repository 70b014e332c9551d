using System;
using System.ComponentModel;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// GcMaskedComboBox's alternate texts, as MaskAlternateText is GcMask's: Null and DisplayNull,
	/// made on the masked combo's own null texts (which show nothing while the editor takes no
	/// editing or shows only an image).
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class MaskedComboAlternateText
	{
		private AlternateText _null;
		private AlternateText _displayNull;

		internal MaskedComboAlternateText(MaskedComboBoxEditor owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			this._null = new AlternateText(new MaskedComboNullAlternateText(owner));
			owner.AlternateTextManager.AlternateTexts.Add(this._null.AlternateTextImp as GrapeCity.Win.Views.AlternateText);
			this._displayNull = new AlternateText(new MaskedComboNullDisplayAlternateText(owner));
			owner.DisplayAlternateTextManager.AlternateTexts.Add(this._displayNull.AlternateTextImp as GrapeCity.Win.Views.DisplayAlternateText);
		}

		[SRDescription("MaskAlternateText.Null")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText Null
		{
			get { return this._null; }
		}

		[SRDescription("MaskAlternateText.DisplayNull")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText DisplayNull
		{
			get { return this._displayNull; }
		}

		internal bool ShouldSerializeNull()
		{
			return this.Null.ShouldSerializeText() || this.Null.ShouldSerializeForeColor();
		}

		internal bool ShouldSerializeDisplayNull()
		{
			return this.DisplayNull.ShouldSerializeText() || this.DisplayNull.ShouldSerializeForeColor();
		}
	}
}
