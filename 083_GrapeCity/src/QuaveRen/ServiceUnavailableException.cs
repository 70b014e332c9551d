/*
 * An exception for a service type that could not be supplied, with the type named in its message
 * and a constructor for deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen
{
	[Serializable]
	internal sealed class ServiceUnavailableException : Exception
	{
		public ServiceUnavailableException(Type serviceType) : base("Service '" + serviceType + "' was not available.")
		{
			return;
		}

		public ServiceUnavailableException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
			return;
		}
	}
}
