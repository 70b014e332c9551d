using System;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
	/// <summary>
	/// Represents a multi-value report parameter.
	/// </summary>
	[Serializable]
	public sealed class MultiValueParameter : Parameter
	{
		/// <summary>
		/// Labels and values are stored as separate arrays, and nothing here keeps their lengths
		/// equal.
		/// </summary>
		string[] _labels;

		object[] _values;

		/// <summary>
		/// Please do not use this method. It is for internal use only.
		/// </summary>
		[EditorBrowsable( EditorBrowsableState.Never )]
		public MultiValueParameter()
		{
		}

		/// <summary>
		/// Gets the total count of the parameter values.
		/// </summary>
		public override int Count
		{
			get
			{
				// A null value array counts as zero values, not one.
				return _values != null ? _values.Length : 0;
			}
		}

		/// <summary>
		/// Returns true, as it represents a multivalue parameter.
		/// </summary>
		public override bool IsMultiValue
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Gets or sets labels of the multi-value parameter.
		/// </summary>
		[DataMember]
		public override object Label
		{
			get
			{
				return _labels;
			}
			set
			{
				// The cast throws InvalidCastException unless the value is null or a string array;
				// a single string is not wrapped into an array.
				_labels = (string[])value;
			}
		}

		/// <summary>
		/// Gets or sets values of the multi-value parameter.
		/// </summary>
		[DataMember]
		public override Object Value
		{
			get
			{
				return _values;
			}
			set
			{
				// The cast accepts only an object array or null; arrays of other element types,
				// such as int[], throw because array covariance does not cover value types.
				_values = (object[])value;
			}
		}
	}
}
