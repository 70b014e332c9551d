/*
 * Writes an Aggregate's state to JSON in one direction only; reading throws NotSupportedException.
 * A value that is not an Aggregate is written as null. The number of state variants decides the
 * shape: none writes null, one writes a bare value, and more write an array.
 */
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.Aggregates;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using Newtonsoft.Json;

namespace GrapeCity.QuaveRen.Persistence
{
	internal sealed class AggregateConverter : JsonConverter
	{
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			Aggregate aggregate = value as Aggregate;
			if (aggregate == null)
			{
				writer.WriteNull();
				return;
			}

			Variant[] state = aggregate.GetState();
			switch (state.Length)
			{
				case 0:
					writer.WriteNull();
					break;
				case 1:
					writer.WriteValue(state[0].ToObject());
					break;
				// A three-element state is written as [a, b, c], with each Variant converted
				// through ToObject.
				default:
					writer.WriteStartArray();
					foreach (Variant v in state)
						writer.WriteValue(v.ToObject());
					writer.WriteEndArray();
					break;
			}
		}

		public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
		{
			throw new System.NotSupportedException();
		}

		public override bool CanConvert(System.Type objectType)
		{
			return typeof(GrapeCity.Enterprise.Data.DataEngine.Aggregates.Aggregate).IsAssignableFrom(objectType);
		}
	}
}
