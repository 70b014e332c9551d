using System;
using System.ComponentModel;
using System.Text;

namespace GrapeCity.QuaveRen.BarCodes
{
	/// <summary>
	/// Represents the options for GS1 Composite Barcode in string representation.
	/// </summary>
	/// <remarks>
	/// The options are given as comma-delimited key-value pairs.
	/// <list type="table">
	///		<listheader>
	///			<term>Key</term>
	///			<description>Value</description>
	///		</listheader>
	///		<item>
	///			<term><c>Type</c></term>
	///			<description>
	///			<see cref="GS1CompositeType"/> enumeration value.
	///			Default = None.
	///			</description>
	///		</item>
	///		<item>
	///			<term><c>Value</c></term>
	///			<description>
	///			Value to encode in GS1 Composite barcode. <see cref="JISX0510_Barcode"/>.
	///			Default = <see cref="string.Empty"/>.
	///			</description>
	///		</item>
	/// </list>
	/// </remarks>
	public class GS1CompositeOptions : BarCodeOptionsBase
	{
		private const string Option_Type = "Type";
		private const string Option_Value = "Value";
		private GS1CompositeType _type;
		private string _value = string.Empty;
		internal const char FNC1 = '\u2000';

		/// <summary>
		/// Initializes a new instance of GS1 Composite Barcode options with default settings.
		/// </summary>
		public GS1CompositeOptions() { }

		/// <summary>
		/// Initializes a new instance of GS1 Composite Barcode options from comparable string representation.
		/// </summary>
		/// <param name="str"><c>String</c> representation of the options.</param>
		public GS1CompositeOptions(string str) : this()
		{
			if (string.IsNullOrEmpty(str))
				return;

			string[] strs = str.Split(','); 
			int index;
			foreach (string s in strs)
			{
				// Unlike the other option sets, the key match here is case-sensitive.
				if ((index = s.IndexOf(Option_Type, StringComparison.InvariantCulture)) >= 0)
					_type = (GS1CompositeType)Enum.Parse(typeof(GS1CompositeType), s.Substring(index + Option_Type.Length + 1), true);
				else if ((index = s.IndexOf(Option_Value, StringComparison.InvariantCulture)) >= 0)
					_value = s.Substring(index + Option_Value.Length + 1);
			}
		}

		/// <summary>
		/// Creates an instance of <see cref="GS1CompositeOptions"/>.
		/// </summary>
		/// <param name="type"><see cref="GS1CompositeType"/> value.</param>
		/// <param name="value">
		/// <para>Value to use.</para>
		/// <para>The <paramref name="value"/> will be encoded to <see cref="JISX0510_Barcode"/> unless you call <see cref="GS1Composite_CodeProvider"/> constructor with skipEncoding flag set to true.</para>
		/// <para>If <paramref name="value"/> contains more than 2160 Alphanumeric characters, <see cref="BarCodeException"/> is thrown while encoding with <c><see cref="BarCodeException.ErrorCodes.GS1CompositeInvalidDataForType"/></c> code.</para>
		/// </param>
		public GS1CompositeOptions(GS1CompositeType type, string value) : this()
		{
			_type = type;
			// Null is stored as empty so ToString and Equals never see a null value.
			_value = value ?? string.Empty;
		}

		/// <summary>
		/// The <see cref="GS1CompositeType"/> to encode.
		/// </summary>
		[DefaultValue(GS1CompositeType.None)]
		[NotifyParentProperty(true)]
		public GS1CompositeType Type
		{
			get { return _type; }
			set
			{
				if (_type != value)
				{
					_type = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// <para>Value to use.</para>
		/// <para>The value will be encoded to <see cref="JISX0510_Barcode"/> unless you call <see cref="GS1Composite_CodeProvider"/> constructor with skipEncoding flag set to true while generating barcode.</para>
		/// <para>If value contains more than 2160 Alphanumeric characters, <see cref="BarCodeException"/> is thrown while encoding with <c><see cref="BarCodeException.ErrorCodes.GS1CompositeInvalidDataForType"/></c> code.</para>
		/// </summary>
		[NotifyParentProperty(true)]
		[DefaultValue("")]
		public string Value
		{
			get { return _value; }
			set
			{
				// A null value can be stored through this setter; ToString treats it the same as
				// empty.
				if (_value != value)
				{
					_value = value;
					NotifyChangeValue();
				}
			}
		}

		/// <summary>
		/// Returns comparable string representation of the options.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Type None with no value is the default and writes as an empty string.
			if (_type == GS1CompositeType.None && string.IsNullOrEmpty(_value))
				return string.Empty;

			StringBuilder sb = new StringBuilder();
			if (_type != GS1CompositeType.None)
				sb.AppendFormat(", {0}={1}", Option_Type, _type);
			if (!string.IsNullOrEmpty(_value))
				sb.AppendFormat(", {0}={1}", Option_Value, _value);

			// Strips the leading ", " of the first pair; at least one pair is present at this
			// point.
			return sb.Remove(0, 2).ToString();
		}

		/// <summary>
		/// Determines whether two options are equal in value.
		/// </summary>
		/// <param name="obj">The target to compare.</param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			return obj != null && obj.ToString() == this.ToString();
		}

		/// <summary>
		/// Clones the current instance.
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			return new GS1CompositeOptions() { Type = this.Type, Value = this.Value };
		}
	}
}
