using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation.Eval;
using System;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

namespace GrapeCity.Enterprise.Data.DataEngine.DataProcessing
{
	/// <summary>
	/// Provides a context acting on data records info.
	/// </summary>
	public sealed class ReportContext
	{
		/// <summary>
		/// DataSet provider
		/// </summary>
		public readonly RecordSetProvider DataSets;

		/// <summary>
		/// User expression context
		/// </summary>
		public readonly IExpressionContext ExpressionContext;
		/// <summary>
		/// The expression context may be null when none is supplied.
		/// </summary>
		public ReportContext(RecordSetProvider dataSets, IExpressionContext expressionContext = null)
		{
			DataSets = dataSets;
			ExpressionContext = expressionContext;
		}
	}

	/// <summary>
	/// A pair of name and value
	/// </summary>
	public struct DataParameter: IEquatable<DataParameter>
	{
		/// <summary>
		/// Initialize instance with name and value which are specified
		/// </summary>
		/// <param name="name">Task parameter name</param>
		/// <param name="value">Task parameter value</param>
		public DataParameter(string name, object value)
		{
			// Null and empty names are both rejected, each with ArgumentNullException.
			if(string.IsNullOrEmpty(name))
				throw new ArgumentNullException("name");

			this.Name = name;
			this.Value = value;
		}

		/// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
		/// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
		/// <param name="other">An object to compare with this object.</param>
		public bool Equals(DataParameter other)
		{
			// Equality covers both Name and Value; Value is compared with object.Equals, so two
			// null values count as equal.
			return object.Equals(Name, other.Name) && object.Equals(Value, other.Value);
		}

		/// <summary>Determines whether the specified object is equal to the current object.</summary>
		/// <returns>true if the specified object is equal to the current object; otherwise, false.</returns>
		/// <param name="obj">The object to compare with the current object.</param>
		public override bool Equals(object obj)
		{
			return obj is DataParameter && Equals((DataParameter) obj);
		}

		/// <summary>Serves as the default hash function. </summary>
		/// <returns>A hash code for the current object.</returns>
		public override int GetHashCode()
		{
			// A null Value adds 0 to the hash. Name is never null here, because the constructor
			// rejects it, unless the struct was default-initialized.
			return Name.GetHashCode() ^ (Value != null ? Value.GetHashCode() : 0);
		}

		/// <summary>
		/// Source name
		/// </summary>
		public readonly string Name;

		/// <summary>
		/// Source value
		/// </summary>
		public readonly object Value;
	}
}
