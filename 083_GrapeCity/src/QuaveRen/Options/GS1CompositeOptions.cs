using System;
using System.Text;
using GrapeCity.QuaveRen.BarCodes;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Options
{
	/// <summary>
	/// Contains options specific to the <see cref="GS1Composite"/> barcode type.
	/// To specify options this object should be assigned to the <see cref="BarCodeBase.BarCodeOptions"/> property.
	/// </summary>
	[TypeConverter(typeof(GS1CompositeOptionsConverter))]
	public class GS1CompositeOptions : BarCodeOptionsBase
	{
		#region private fields

		/// <summary>
		/// Key names used in the string form; renaming one changes the text that gets stored.
		/// </summary>
		private const string Option_Type = "Type";
		private const string Option_Value = "Value";

		internal const char FNC1 = (char)0x2000;

		/// <summary>
		/// None with an empty value is the default state and gives an empty string.
		/// </summary>
		private GS1CompositeType _type = GS1CompositeType.None;
		private string _value = string.Empty;

		public GS1CompositeOptions() { }
		#endregion

		/// <summary>
		/// A null value is stored as an empty string, so ToString and the Value getter do not
		/// return null for objects built here.
		/// </summary>
		internal GS1CompositeOptions(GS1CompositeType type, string value) : this()
		{
			_type = type;
			_value = value ?? String.Empty;
		}

		/// <summary>
		/// Gets or sets the CompositeType for use in the symbol. This must be one of the specified values in the range.
		/// </summary>
		[ResDescription("Desc_GS1Composite_Type")]
		[NotifyParentProperty(true)]
		[DefaultValue(GS1CompositeType.None)]
		public GS1CompositeType Type
		{
			get { return _type; }
			set { if (_type != value) { _type = value; NotifyChangeValue(); } }
		}

		/// <summary>
		/// Gets or sets the 2D data to associate with the symbol.
		/// </summary>
		[ResDescription("Desc_GS1Composite_Value")]
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string Value
		{
			get { return _value; }
			// The setter does not replace null, so null can be stored here even though the
			// internal constructor avoids it.
			set { if (_value != value) { _value = value; NotifyChangeValue(); } }
		}

		/// <summary>
		/// Returns a <see cref="String"/> that represents the current options,
		/// that properly formated can be passed to the constructor.
		/// </summary>
		/// <returns>A <see cref="String"/> that represents the current options.</returns>
		public override string ToString()
		{
			StringBuilder bld = new StringBuilder();
			// Only non-default parts are written, joined with ", "; the leading separator is cut
			// off below. Example: Type set and Value "abc" give "Type=<type>, Value=abc".
			if (_type != GS1CompositeType.None) bld.Append(string.Format(", {0}={1}", Option_Type, this._type));
			if (!string.IsNullOrEmpty(_value)) bld.Append(string.Format(", {0}={1}", Option_Value, this._value));
			if (bld.Length > 2) return bld.ToString().Substring(2);
			return string.Empty;
		}

		/// <summary>
		/// Equality compares string forms, so a null value and an empty value count as equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			return obj.ToString() == this.ToString();
		}
		#region ICloneable Members

		public override object Clone()
		{
			GS1CompositeOptions o = this;
			GS1CompositeOptions copy = new GS1CompositeOptions();
			copy.Type = o.Type;
			copy.Value = o.Value;
			return copy;
		}

		#endregion
	}
}
