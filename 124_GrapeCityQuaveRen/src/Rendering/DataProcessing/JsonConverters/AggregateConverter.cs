/*
 * Converts Aggregate values to and from JSON as an object with an optional "aggFunc" name and a
 * "state" array. Write and ReadAggregate use the same two property names, so a written aggregate
 * reads back with the same function and state.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;


namespace GrapeCity.QuaveRen.Rendering.DataProcessing.JsonConverters
{
    internal sealed class AggregateConverter : JsonConverter<Aggregate>
    {
        public override bool CanConvert(Type typeToConvert)
        {
            // Raise on all types that based on given
        	return typeof(Aggregate).IsAssignableFrom(typeToConvert);
        }

        public override Aggregate Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
        	// A JSON null yields an aggregate with no function and an empty state, never a null
        	// reference.
        	if (reader.TokenType == JsonTokenType.Null)
		        return Aggregate.Create(AggregateFunction.None, Array.Empty<Variant>());
			if (reader.TokenType == JsonTokenType.StartObject)
		        return ReadAggregate(ref reader, options);
            // Any other token, such as a bare number or string, is taken as one Variant state
            // value with no function.
            var state = JsonSerializer.Deserialize<Variant>(ref reader, options);
            return Aggregate.Create(AggregateFunction.None, state);
        }

        private Aggregate ReadAggregate(ref Utf8JsonReader reader, JsonSerializerOptions options)
        {
            var aggregateFunction = AggregateFunction.None;
            Aggregate aggregate = null;

			while(reader.Read())
	        {
		        if(reader.TokenType == JsonTokenType.EndObject)
			        break;
		        if(reader.TokenType != JsonTokenType.PropertyName)
			        continue;
		        var str = reader.GetString();
			    reader.Read();
		        switch(str)
		        {
		        case "aggFunc":
			        aggregateFunction = JsonSerializer.Deserialize<AggregateFunction>(ref reader, options);
			        continue;
		        case "state": 
					var state = JsonSerializer.Deserialize<Variant[]>(ref reader, options);
					// The aggregate is built when "state" is reached, using whatever function has
					// been read so far, so "aggFunc" must come first; if it follows "state", the
					// result keeps AggregateFunction.None. With no "state" property the method
					// returns null.
					aggregate = Aggregate.Create(aggregateFunction, state);
		            continue;
		        }
	        }

			return aggregate;
        }

        public override void Write(Utf8JsonWriter writer, Aggregate value, JsonSerializerOptions options)
        {
	        if (value == null)
	        {
		        writer.WriteNullValue();
		        return;
	        }
	        var state = value.GetState();
	        var aggregateFunction = Aggregate.FuncOf(value);
	        writer.WriteStartObject();
	        // None is left out, which Read treats as its default. The function is written as its
	        // enum name, so reading it back relies on the options accepting enum names, for
	        // example through JsonStringEnumConverter.
	        if (aggregateFunction != AggregateFunction.None)
		        writer.WriteString("aggFunc", aggregateFunction.ToString());
	        writer.WritePropertyName("state");
	        writer.WriteStartArray();
			foreach (var v in state)
			{
				// Each element is serialized by its runtime type, so derived values keep their own
				// shape.
				JsonSerializer.Serialize(writer, v, v.GetType(), options);
			}
			writer.WriteEndArray();
	        writer.WriteEndObject();
        }
    }
}
