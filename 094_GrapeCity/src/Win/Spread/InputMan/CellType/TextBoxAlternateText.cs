using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	// Kept apart from the other alternate texts (AlternateText.cs): it is built on the text box editor view.
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class TextBoxAlternateText
	{
		private AlternateText _null;
		private AlternateText _displayNull;

		/// <summary>
		/// Unlike the other alternate-text classes, this one wraps texts the view already owns and
		/// registers nothing, and it does not check owner for null.
		/// </summary>
		internal TextBoxAlternateText(EditorView owner)
		{
			this._null = new AlternateText(owner.NullAlternateText);
			this._displayNull = new AlternateText(owner.NullDisplayAlternateText);
		}

		[SRDescription("TextBoxAlternateText.Null")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[NotifyParentProperty(true)]
		public AlternateText Null
		{
			get
			{
				return this._null;
			}
		}
		[SRDescription("TextBoxAlternateText.DisplayNull")]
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
