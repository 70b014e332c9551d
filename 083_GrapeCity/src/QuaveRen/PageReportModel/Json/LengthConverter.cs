using System;
using System.Collections.Generic;
using System.Globalization;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GrapeCity.QuaveRen.PageReportModel.Json
{
	/// <summary>
	/// Converter for <see cref="Length"/>.
	/// </summary>
	internal sealed class LengthConverter : JsonConverter
	{
		/// <summary>
		/// Writes <see cref="Length"/> into JSON as object with '_value' property (float value) and '_unit' property (string value). If false, writes as parsable string.
		/// </summary>
		public const bool AsObject = false;
		/// <summary>
		/// Dictionary that maps <see cref="Length.Unit"/> to a name.
		/// </summary>
		public static readonly IDictionary<string, Length.Unit> Units = new Dictionary<string, Length.Unit>(StringComparer.OrdinalIgnoreCase)
		{
			{"in", Length.Unit.Inch },
			{"cm", Length.Unit.Cm },
			{"mm", Length.Unit.Mm },
			{"pt", Length.Unit.Pt },
			{"pc", Length.Unit.Pica }
		};
	
		/// <inheritdoc/>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			// see also ReadJson()
			var length = Length.Zero;
	
			// Handles both Length and a boxed Length?; null is written as Length.Zero, not as JSON
			// null.
			if (value is Length length1)
				length = length1;
			else if (value is Length?)
				length = ((Length?)value) ?? Length.Zero;
	
			// Always writes a string, so the object form read below is only for input.
			writer.WriteValue(length.ToString(CultureInfo.InvariantCulture));
		}
	
		/// <inheritdoc/>
		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.String)
			{
				// see WriteJson()
				var value = (string)reader.Value;
				// An unparsable string gives Length.Empty instead of throwing.
				return Length.TryParse(value, out var length) ? length : Length.Empty;
			}
	
			if (reader.TokenType == JsonToken.Null)
				return null;
	
			var obj = JObject.Load(reader);
			// Object form must contain both _value and _unit; a missing one fails here, and an
			// unknown unit name gives Length.Empty.
			var val = obj["_value"].ToObject<double>();
			var unitName = obj["_unit"].ToObject<string>();
	
			if (Units.TryGetValue(unitName, out Length.Unit unit))
				return new Length(val, unit);
	
			return Length.Empty;
		}
	
		/// <inheritdoc/>
		public override bool CanConvert(Type objectType) => typeof(Length) == objectType || typeof(Length?) == objectType;
	}
}
