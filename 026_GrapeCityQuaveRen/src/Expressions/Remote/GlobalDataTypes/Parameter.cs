using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// Represents a single report parameter.
	/// </summary>
	[Serializable]
	public class Parameter
	{
		private string _label;

		/// <summary>
		/// Please do not use this method. It is for internal use only.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public Parameter()
		{
		}

		/// <summary>
		/// Gets or sets the current value of the report parameter.
		/// </summary>
		[DataMember]
		virtual public Object Value
		{
			get;
			set;
		}

		/// <summary>
		/// Represents the report parameter's name as it is defined in the report. If you refer to the parameter name use the property as shown in the following code: 
		/// <code>
		/// =Parameters!ParameterName.Value 
		/// </code>
		/// </summary>
		[DataMember]
		public string Name
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the prompt for the report parameter.
		/// </summary>
		[DataMember]
		public string Prompt
		{
			get;
			set;
		}

		/// <summary>
		/// Represents the current label. For a multi-value parameter returns all labels. If you refer to the parameter label use the following code:
		/// <code>
		/// =Parameters!ParameterName.Label 
		/// </code>
		/// </summary>
		[DataMember]
		virtual public Object Label
		{
			get
			{
				// When no explicit label is set, the label falls back to the value's text, and a
				// null or DBNull value yields an empty string. For example, a value of 5 with no
				// label gives "5".
				return _label ?? (Value == null || Value == DBNull.Value ? string.Empty : Value.ToString());
			}
			set
			{
				// Any object is stored as its ToString text, and assigning null clears the label
				// so the fallback to the value applies again.
				_label = value != null ? value.ToString() : null;
			}
		}

		/// <summary>
		/// Represents the number of values in the parameter. For a single value parameter, returns 1.
		/// </summary>
		virtual public int Count
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// For a single value parameter returns false. For a multi-value parameter returns true if MultiValue property is set to true in the report.
		/// </summary>
		virtual public bool IsMultiValue
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the specified parameter property.
		/// </summary>
		/// <param name="name">Parameter property can be 'Value', 'Count', 'Name', 'Label', 'Prompt' or 'IsMultiValue'</param>
		/// <returns>Specified property.</returns>
		[System.Runtime.CompilerServices.IndexerName("Properties")]
		public object this[string name] => "Value".Equals(name, StringComparison.OrdinalIgnoreCase)   ? Value		: 
		"Name".Equals(name, StringComparison.OrdinalIgnoreCase)    ? Name		:
		"Label".Equals(name, StringComparison.OrdinalIgnoreCase)   ? Label		:
		"Count".Equals(name, StringComparison.OrdinalIgnoreCase)   ? Count		:
		"Prompt".Equals(name, StringComparison.OrdinalIgnoreCase)  ? Prompt		:
		"IsMultiValue".Equals(name, StringComparison.OrdinalIgnoreCase) ? IsMultiValue	: 
		(object)null;
	}
}
