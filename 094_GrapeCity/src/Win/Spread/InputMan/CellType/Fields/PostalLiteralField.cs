/*
 * Wraps a GrapeCity.Win.Views.PostalLiteralField so that a fixed postal code literal, such as the
 * prefix or separator, can be edited through Text, which reads and writes the implementation's
 * LiteralText.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Win.Views;
using SR = GrapeCity.Win.SR;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	/// <summary>
	/// マスクのリテラルを表すクラスです。
	/// </summary>
	internal class PostalLiteralField : MaskLiteralField
	{
		// Constructors
		//
		internal PostalLiteralField()
		{
			FieldImp = new GrapeCity.Win.Views.PostalLiteralField();
		}

		internal PostalLiteralField(string literalText)
		{
			// Null becomes String.Empty before the implementation is built.
			if (literalText == null)
				literalText = String.Empty;
			FieldImp = new GrapeCity.Win.Views.PostalLiteralField(literalText);
		}

		// Properties
		//
		internal GrapeCity.Win.Views.PostalLiteralField FieldImp
		{
			// Narrows the inherited implementation with an as cast, which yields null if the base
			// holds some other type.
			get => base.FieldImp as GrapeCity.Win.Views.PostalLiteralField;
			set => base.FieldImp = value;
		}

		/// <summary>
		/// リテラルの文字列を取得または設定します。
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(""), EditorBrowsable(EditorBrowsableState.Always), Browsable(true)]
		public override string Text
		{
			get => FieldImp.LiteralText;
			set => FieldImp.LiteralText = value;
		}
	}
}
