/*
 * Exception with message and inner-exception constructors and the serialization constructor needed
 * to rebuild it.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable()]
	public class InvalidLengthException : Exception
	{
		public InvalidLengthException() { }

		public InvalidLengthException(string message) : base(message) { }
		public InvalidLengthException(string message, Exception innerException) : base(message, innerException) { }

		protected InvalidLengthException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
