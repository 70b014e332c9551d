/*
 * Sealed, serializable exception with the four standard constructors. Each passes its arguments
 * straight to System.Exception, including the serialization constructor.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.BI.Data.DataProviders { 
[System.Serializable] 
public sealed class InvalidFieldNameException : System.Exception { 
	public InvalidFieldNameException() : base() {} 
	public InvalidFieldNameException(string message) : base(message) {} 
	public InvalidFieldNameException(string message, System.Exception innerException) : base(message, innerException) {} 
	public InvalidFieldNameException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {} 
} 

} 
