using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Expressions.ExpressionObjectModel
{
	/// <summary>
	/// Exception thrown for report Parameter class.
	/// </summary>
	[Serializable]
	public class ReportParameterException : ReportException
	{
		/// <summary>
		/// Constructors are internal, so only this assembly creates the exception; the protected
		/// constructor lets it be deserialized across serialization boundaries.
		/// </summary>
		internal ReportParameterException(string message) :
			base(message)
		{
		}

		internal ReportParameterException(string message, Exception innerException) :
			base(message, innerException)
		{ }

		/// <summary>
		/// Standard serializable constructor
		/// </summary>
		protected ReportParameterException(
			SerializationInfo info,
			StreamingContext context) : base(info, context)
		{
		}
	}
}
