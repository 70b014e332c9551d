/*
 * Exception that carries only a message and an optional inner exception, plus the serialization
 * constructor needed to rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable()]
	public class InvalidBooleanExpressionException : Exception
	{
		public InvalidBooleanExpressionException() { }

		public InvalidBooleanExpressionException(string message) : base(message) { }
		public InvalidBooleanExpressionException(string message, Exception innerException) : base(message, innerException) { }

		protected InvalidBooleanExpressionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
