/*
 * Holds the nine sub-fields of an address box: four region fields (Prefecture, City, Town, Area),
 * the BlockCode field, and four separators (CitySeparator, TownSeparator, AreaSeparator,
 * BlockCodeSeparator). The constructor creates each one once, and a get-only property returns it.
 * Content serialization visibility makes the designer write each sub-field's own settings into the
 * existing object instead of assigning a new one. Each ShouldSerialize method passes the decision
 * to that sub-field's ShouldSerializeSelf, so a sub-field is written only when it differs from its
 * defaults.
 */
using System.ComponentModel;
using GrapeCity.Win.Spread.InputMan.CellType.Design;

namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	/// <summary>
	/// AddressBox フィールドセットを管理します。
	/// </summary>
	[TypeConverter(typeof(AddressBoxFieldsTypeConverter))]
	internal sealed class AddressBoxFields
	{
		#region Fileds

		/// <summary>
		/// These are assigned only in the constructor, and since there are no setters, each
		/// property returns the same instance for the object's whole lifetime.
		/// </summary>
		private AddressBoxRegionInfoField _prefectureField;
		private AddressBoxSeparatorField _citySeparatorField;
		private AddressBoxRegionInfoField _cityField;
		private AddressBoxSeparatorField _townSeparatorField;
		private AddressBoxRegionInfoField _townField;
		private AddressBoxSeparatorField _areaSeparatorField;
		private AddressBoxRegionInfoField _areaField;
		private AddressBoxSeparatorField _blockcodeSeparatorField;
		private AddressBoxBlockCodeField _blockCodeField;

		#endregion

		#region Constructor

		/// <summary>
		/// Creating every sub-field here means no getter returns null; each sub-field's own
		/// constructor leaves its view field hidden.
		/// </summary>
		internal AddressBoxFields()
		{
			_prefectureField = new AddressBoxRegionInfoField();
			_cityField = new AddressBoxRegionInfoField();
			_townField = new AddressBoxRegionInfoField();
			_areaField = new AddressBoxRegionInfoField();
			_blockCodeField = new AddressBoxBlockCodeField();
			_citySeparatorField = new AddressBoxSeparatorField();
			_townSeparatorField = new AddressBoxSeparatorField();
			_areaSeparatorField = new AddressBoxSeparatorField();
			_blockcodeSeparatorField = new AddressBoxSeparatorField();
		}

		#endregion

		/// <summary>
		/// 都道府県フィールドを取得します。
		/// </summary>
		[SRDescription("AddressBoxFields.Prefecture")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public AddressBoxRegionInfoField Prefecture
		{
			// Returns the live sub-field, so the property grid edits it in place.
			get
			{
				return _prefectureField;
			}
		}

		/// <summary>
		/// Found through the ShouldSerialize-plus-property-name convention of
		/// System.ComponentModel; false keeps Prefecture out of generated designer code and shows
		/// it as unmodified.
		/// </summary>
		internal bool ShouldSerializePrefecture()
		{
			return _prefectureField.ShouldSerializeSelf();
		}

		///<summary>
		/// 市区町村セパレータフィールドを取得します。
		///</summary>
		[SRDescription("AddressBoxFields.CitySeparator")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public AddressBoxSeparatorField CitySeparator
		{
			get
			{
				return _citySeparatorField;
			}
		}

		/// <summary>
		/// A separator is written when its text is non-empty or a base setting has changed,
		/// following AddressBoxSeparatorField.ShouldSerializeSelf.
		/// </summary>
		internal bool ShouldSerializeCitySeparator()
		{
			return _citySeparatorField.ShouldSerializeSelf();
		}

		/// <summary>
		/// 市区町村フィールドを取得します。
		/// </summary>
		[SRDescription("AddressBoxFields.City")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public AddressBoxRegionInfoField City
		{
			get
			{
				return _cityField;
			}
		}

		/// <summary>
		/// City follows the region-field rule: ReadOnly true, AutoDropDown or DropDownEnabled
		/// false, or a read-only non-empty Text each make it serialized.
		/// </summary>
		internal bool ShouldSerializeCity()
		{
			return _cityField.ShouldSerializeSelf();
		}

		///<summary>
		/// 町域セパレータフィールドを取得します。
		///</summary>
		[SRDescription("AddressBoxFields.TownSeparator")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public AddressBoxSeparatorField TownSeparator
		{
			get
			{
				return _townSeparatorField;
			}
		}

		/// <summary>
		/// TownSeparator uses the same separator rule as CitySeparator.
		/// </summary>
		internal bool ShouldSerializeTownSeparator()
		{
			return _townSeparatorField.ShouldSerializeSelf();
		}

		/// <summary>
		/// 町域フィールドを取得します。
		/// </summary>
		[SRDescription("AddressBoxFields.Town")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public AddressBoxRegionInfoField Town
		{
			get
			{
				return _townField;
			}
		}

		/// <summary>
		/// Town is judged on its own settings only, apart from the other region fields.
		/// </summary>
		internal bool ShouldSerializeTown()
		{
			return _townField.ShouldSerializeSelf();
		}

		///<summary>
		/// 丁目セパレータフィールドを取得します。
		///</summary>
		[SRDescription("AddressBoxFields.AreaSeparator")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public AddressBoxSeparatorField AreaSeparator
		{
			get
			{
				return _areaSeparatorField;
			}
		}

		/// <summary>
		/// AreaSeparator uses the same separator rule.
		/// </summary>
		internal bool ShouldSerializeAreaSeparator()
		{
			return _areaSeparatorField.ShouldSerializeSelf();
		}

		/// <summary>
		/// 丁目フィールドを取得します。
		/// </summary>
		[SRDescription("AddressBoxFields.Area")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public AddressBoxRegionInfoField Area
		{
			get
			{
				return _areaField;
			}
		}

		/// <summary>
		/// Area follows the same region-field rule as City.
		/// </summary>
		internal bool ShouldSerializeArea()
		{
			return _areaField.ShouldSerializeSelf();
		}

		///<summary>
		/// ブロックコードセパレータフィールドを取得します。
		///</summary>
		[SRDescription("AddressBoxFields.BlockCodeSeparator")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public AddressBoxSeparatorField BlockCodeSeparator
		{
			get
			{
				return _blockcodeSeparatorField;
			}
		}

		/// <summary>
		/// BlockCodeSeparator uses the same separator rule.
		/// </summary>
		internal bool ShouldSerializeBlockCodeSeparator()
		{
			return _blockcodeSeparatorField.ShouldSerializeSelf();
		}

		///<summary>
		/// ブロックコードフィールドを取得します。
		///</summary>
		[SRDescription("AddressBoxFields.BlockCode")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[NotifyParentProperty(true)]
		public AddressBoxBlockCodeField BlockCode
		{
			get
			{
				return _blockCodeField;
			}
		}

		/// <summary>
		/// BlockCode is serialized when any mask setting leaves the defaults checked in
		/// AddressBoxBlockCodeField.ShouldSerializeSelf, such as a MinLength other than 0.
		/// </summary>
		internal bool ShouldSerializeBlockCode()
		{
			return _blockCodeField.ShouldSerializeSelf();
		}
	}
}
