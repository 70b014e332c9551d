/*
 * Holds read and write types plus optional converter delegates; a bare Type converts implicitly,
 * setting both types to it.
 */
using System;

namespace GrapeCity.QuaveRen.Rdl.Json.Converters
{
	public class TypeInfo
	{
		public Type ReadType;
		public Type WriteType;

		public Func<object, object> WriteConverter;
		public Func<object, object> ReadConverter;

		public static implicit operator TypeInfo(Type type)
		{
			return new TypeInfo
			{
				ReadType = type,
				WriteType = type
			};
		}
	}
}
