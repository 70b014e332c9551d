/*
 * Converts enums to and from their names as JSON strings, except for types in the exclusion set,
 * which this factory declines. Those fall back to the serializer's default numeric handling.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Aspnet.Designer.Internal
{
	internal class ExcludingEnumConverterFactory : JsonConverterFactory
	{
		private readonly HashSet<Type> _enumsToSerializeAsString = new HashSet<Type> { typeof(ConnectionTester.ResultCodes) };
		private readonly JsonStringEnumConverter _enumConverter = new JsonStringEnumConverter();

		public override bool CanConvert(Type typeToConvert)
		{
			// ConnectionTester.ResultCodes returns false here, so it is written as a number. Every
			// other enum type returns true.
			return !_enumsToSerializeAsString.Contains(typeToConvert)
			  && typeToConvert.IsEnum;
		}

		public override JsonConverter CreateConverter(
		Type typeToConvert, JsonSerializerOptions options) => _enumConverter.CreateConverter(typeToConvert, options);
	}
}
