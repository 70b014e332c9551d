/*
 * Exception carrying only a message, with no inner exception or serialization constructor.
 */
using System;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class SerializerException : Exception
	{
		public SerializerException(string text)
			: base(text)
		{
		}
	}
}
