/*
 * Makes every enum serialize as its name through one shared JsonStringEnumConverter, except
 * ConnectionTester.ResultCodes, which keeps System.Text.Json's default numeric form.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Aspnetcore.Designer.Licensing
{
	internal class EnumStringConverterFactory : JsonConverterFactory
	{
		/// <summary>
		/// Types in this set are refused by CanConvert, so they fall through to the serializer's
		/// built-in enum handling.
		/// </summary>
		readonly System.Collections.Generic.HashSet<System.Type> noAttrType = new System.Collections.Generic.HashSet<System.Type> { typeof(ConnectionTester.ResultCodes) };
		readonly JsonStringEnumConverter jsonStringEnumConverter = new JsonStringEnumConverter();

		public override bool CanConvert(System.Type typeToConvert) => !noAttrType.Contains(typeToConvert) && typeToConvert.IsEnum;

		public override JsonConverter CreateConverter(
			System.Type typeToConvert,
			JsonSerializerOptions options) => jsonStringEnumConverter.CreateConverter(typeToConvert, options);
	}
}
