/*
 * Groups the four parts of a postal code entry and builds them once in the constructor: a leading
 * literal, a three-digit group, a separator literal and a four-digit group. The parts are exposed
 * through read-only properties, so the set of parts cannot be swapped. The designer serializes the
 * contents of each part, and the property grid shows each one as expandable and reports its
 * changes to the parent.
 */
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Win.Views;
using SR = GrapeCity.Win.SR;


namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	/// <summary>
	/// The group as a whole is converted for the property grid by PostalFieldsTypeConverter.
	/// </summary>
	[TypeConverter(typeof(GrapeCity.Win.Spread.InputMan.CellType.Design.PostalFieldsTypeConverter))]
	internal sealed class PostalFields
	{
		// Fields
		//
		private PostalLiteralField _zipCodePrefix;
		private PostalCodeField _zipCode3Digits;
		private PostalLiteralField _zipCodeSeparator;
		private PostalCodeField _zipCode4Digits;

		// Constructor
		//
		/// <summary>
		/// GrapeCity.Win.Spread.InputMan.CellType.Fields.PostalFields クラスの新しいインスタンスを初期化します。
		/// </summary>
		internal PostalFields()
		{
			// The prefix starts empty and the separator starts as "-"; both stay editable through
			// their Text.
			_zipCodePrefix = new PostalLiteralField("");
			// Both digit groups use the same pattern string with equal minimum and maximum
			// lengths, 3 here and 4 below, so each group has an exact length.
			_zipCode3Digits = new PostalCodeField(@"\D", 3, 3);
			_zipCodeSeparator = new PostalLiteralField("-");
			_zipCode4Digits = new PostalCodeField(@"\D", 4, 4);
		}

		// Properties
		//
		/// <summary>
		/// 郵便番号の「〒」マークを表しているリテラルを取得します。
		/// </summary>
		[SRDescription("PostalFields.ZipCodePrefix")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter)), NotifyParentProperty(true)]
		public PostalLiteralField ZipCodePrefix => _zipCodePrefix;

		/// <summary>
		/// 郵便番号の「3桁」を表すフィールドを取得します。
		/// </summary>
		[SRDescription("PostalFields.ZipCode3Digits")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter)), NotifyParentProperty(true)]
		public PostalCodeField ZipCode3Digits => _zipCode3Digits;

		/// <summary>
		/// 郵便番号の上３桁と下４桁の間にある「-（ハイフン）」を表すフィールドを取得します。
		/// </summary>
		[SRDescription("PostalFields.ZipCodeSeparator")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter)), NotifyParentProperty(true)]
		public PostalLiteralField ZipCodeSeparator => _zipCodeSeparator;

		/// <summary>
		/// 郵便番号の「４桁」を表すフィールドを取得します。
		/// </summary>
		[SRDescription("PostalFields.ZipCode4Digits")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content), TypeConverter(typeof(ExpandableObjectConverter)), NotifyParentProperty(true)]
		public PostalCodeField ZipCode4Digits => _zipCode4Digits;
	}
}
