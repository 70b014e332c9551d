/*
 * Converts Aggregate values to and from JSON. Write emits null for a null aggregate or one with
 * empty state. Otherwise it emits an object with an optional "aggFunc" name and a "state" array of
 * Variants. Read accepts that object, a JSON null, or a bare value, and wraps a bare value as a
 * First aggregate with a single state entry.
 */
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
	internal sealed class AggregateJsonConverter : JsonConverter<Aggregate>
	{
		public override bool CanConvert(Type typeToConvert)
		{
			return typeof(Aggregate).IsAssignableFrom(typeToConvert);
		}

		public override Aggregate Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			switch (reader.TokenType)
			{
				// A null token rebuilds the First aggregate with empty state, which matches what
				// Write emits for empty state.
				case JsonTokenType.Null:
				{
					return Aggregate.Create(AggregateFunction.First, new Variant[0]);
				}

				case JsonTokenType.StartObject:
				{
					return this.ReadObject(ref reader, options);
				}
			}
			// Any other token, such as a number or a string, is read as one Variant.
			var variant = JsonSerializer.Deserialize<Variant>(ref reader, options);
			return Aggregate.Create(AggregateFunction.First, new Variant[] { variant });
		}

		private Aggregate ReadObject(ref Utf8JsonReader reader, JsonSerializerOptions options)
		{
			AggregateFunction function = AggregateFunction.First;
			Aggregate aggregate = null;
			// "aggFunc" takes effect only if it comes before "state", because the aggregate is
			// created as soon as "state" is read. If the object has no "state" property, the
			// method returns null.
			while (reader.Read())
			{
				if (reader.TokenType == JsonTokenType.PropertyName)
				{
					string propertyName = reader.GetString();
					reader.Read();
					if (propertyName != null)
					{
						if (propertyName == "aggFunc")
						{
							function = JsonSerializer.Deserialize<AggregateFunction>(ref reader, options);
						}
						else if (propertyName == "state")
						{
							Variant[] variantArray = JsonSerializer.Deserialize<Variant[]>(ref reader, options);
							aggregate = Aggregate.Create(function, variantArray);
						}
					}
				}
				else if (reader.TokenType == JsonTokenType.EndObject)
				{
					break;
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
			Variant[] state = value.GetState();
			if (state.Length == 0)
			{
				writer.WriteNullValue();
				return;
			}
			AggregateFunction aggregateFunction = Aggregate.FuncOf(value);
			writer.WriteStartObject();
			// First is left out because ReadObject falls back to First when "aggFunc" is absent.
			if (aggregateFunction != AggregateFunction.First)
			{
				writer.WriteString("aggFunc", aggregateFunction.ToString());
			}
			writer.WritePropertyName("state");
			writer.WriteStartArray();
			for (int i = 0; i < state.Length; i++)
			{
				Variant variant = state[i];
				// Each variant is serialized by its runtime type rather than by Variant.
				JsonSerializer.Serialize(writer, variant, variant.GetType(), options);
			}
			writer.WriteEndArray();
			writer.WriteEndObject();
		}
	}
}
