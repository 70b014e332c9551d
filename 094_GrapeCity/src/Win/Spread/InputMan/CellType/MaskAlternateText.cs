using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class MaskAlternateText
	{
		private AlternateText _null;
		private AlternateText _displayNull;
		internal MaskAlternateText(MaskEditor owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			// Each substitute text wraps an implementation tied to the owner and is added to the
			// owner's manager, so the owner must expose both managers before this constructor
			// runs.
			this._null = new AlternateText(new NullAlternateText(owner));
			owner.AlternateTextManager.AlternateTexts.Add(this._null.AlternateTextImp as GrapeCity.Win.Views.AlternateText);
			this._displayNull = new AlternateText(new NullDisplayAlternateText(owner));
			owner.DisplayAlternateTextManager.AlternateTexts.Add(this._displayNull.AlternateTextImp as GrapeCity.Win.Views.DisplayAlternateText);
		}

		[SRDescription("MaskAlternateText.Null")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText Null
		{
			get
			{
				return this._null;
			}
		}
		[SRDescription("MaskAlternateText.DisplayNull")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText DisplayNull
		{
			get
			{
				return this._displayNull;
			}
		}

		#region ShouldSerialize

		/// <summary>
		/// A substitute text is serialized when either its text or its colour differs from the
		/// default; checking only one would drop the other setting.
		/// </summary>
		internal bool ShouldSerializeNull()
		{
			return this.Null.ShouldSerializeText() || this.Null.ShouldSerializeForeColor();
		}

		internal bool ShouldSerializeDisplayNull()
		{
			return this.DisplayNull.ShouldSerializeText() || this.DisplayNull.ShouldSerializeForeColor();
		}
		#endregion

	}
}
