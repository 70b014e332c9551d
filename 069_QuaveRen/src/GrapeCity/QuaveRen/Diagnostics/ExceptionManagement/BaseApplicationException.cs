using System;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.Diagnostics.ExceptionManagement
{
	/// <summary>
	/// Base of the exceptions the report engine raises and publishes through <see cref="ExceptionManager"/>.
	/// </summary>
	[Serializable]
	internal class BaseApplicationException : ApplicationException
	{
		public BaseApplicationException()
		{
		}

		public BaseApplicationException(string message) : base(message)
		{
		}

		public BaseApplicationException(string message, Exception inner) : base(message, inner)
		{
		}

		protected BaseApplicationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
