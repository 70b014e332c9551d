/*
 * Represents one digit group of a postal code as a mask pattern field whose pattern and length
 * limits come from its constructor. It hides the inherited MaxLength, MinLength and Pattern with
 * same-named members that only add attributes keeping them out of the property grid, designer
 * serialization and IntelliSense.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Win.Views;
using SR = GrapeCity.Win.SR;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	/// <summary>
	/// マスクの入力フィールドを表すクラスです。
	/// </summary>
	internal class PostalCodeField : MaskPatternField
	{
		// Constructor
		//
		internal PostalCodeField(string pattern, int minLength, int maxLength) : base(pattern, minLength, maxLength)
		{
		}

		/// <summary>
		/// このフィールドの入力可能な最大長を表す整数を取得します。
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public int MaxLength => base.MaxLength;

		/// <summary>
		/// このフィールドの入力可能な最小長を表す整数を取得します。
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public int MinLength => base.MinLength;

		/// <summary>
		/// 入力規則を表現した正規表現を取得または設定します。
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), EditorBrowsable(EditorBrowsableState.Never)]
		public string Pattern
		{
			get => base.Pattern;
			// Only code in this assembly can replace the pattern after construction.
			internal set => base.Pattern = value;
		}
	}
}
