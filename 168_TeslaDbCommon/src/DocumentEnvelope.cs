/*
 * Moves document envelopes between typed values and Json.NET JObjects, copying every metadata
 * field across. AsUntyped serialises the value with JObject.FromObject and As deserialises it with
 * ToObject; both return the envelope itself when the type is already JObject. ToJObject builds on
 * AsUntyped to flatten an envelope into one JSON object, adding the id, version, metadata and
 * effective permissions as extra properties.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TeslaDb.Common
{
	public static class DocumentEnvelope
	{
		public static JObject ToJObject<T>(this IDocumentEnvelope<T> envelope)
		{
			if (envelope == null)
				throw new ArgumentNullException("envelope");

			var doc = envelope.AsUntyped();
			
			// When T is JObject, this is the envelope's own object, so the properties below are
			// added to it in place.
			var json = doc.Value;
			json["_id"] = JToken.FromObject(doc.Id);
			json["_version"] = JToken.FromObject(doc.Version);
			json["$metadata"] = (JToken)JObject.FromObject(new
			{
				doc.CreatedBy, 
				doc.Created, 
				doc.Modified, 
				doc.ModifiedBy, 
				doc.Comment 
			});
			// Written as the enum's name string rather than its number.
			json["$effectivePermissions"] = doc.EffectiveOps.ToString();
			return json;
		}

		public static IDocumentEnvelope<T> As<T>(this IDocumentEnvelope<JObject> envelope)
		{
			if (envelope == null)
				throw new ArgumentNullException("envelope");

			if (typeof(T) == typeof(JObject))
				return (IDocumentEnvelope<T>)envelope;

			// The Attachments array reference is shared with the source envelope, not copied.
			return new DocumentEnvelopeImpl<T>
			{
				Id = envelope.Id,
				Version = envelope.Version,
				Created = envelope.Created,
				CreatedBy = envelope.CreatedBy,
				Modified = envelope.Modified,
				ModifiedBy = envelope.ModifiedBy,
				Comment = envelope.Comment,
				EffectiveOps = envelope.EffectiveOps,
				Attachments = envelope.Attachments,
				Value = envelope.Value.ToObject<T>()
			};
		}

		public static IDocumentEnvelope<JObject> AsUntyped<T>(this IDocumentEnvelope<T> envelope)
		{
			if (envelope == null)
				throw new ArgumentNullException("envelope");

			if (typeof(T) == typeof(JObject))
				return (IDocumentEnvelope<JObject>)envelope;

			return new DocumentEnvelopeImpl<JObject>
			{
				Id = envelope.Id,
				Version = envelope.Version,
				Created = envelope.Created,
				CreatedBy = envelope.CreatedBy,
				Modified = envelope.Modified,
				ModifiedBy = envelope.ModifiedBy,
				Comment = envelope.Comment,
				EffectiveOps = envelope.EffectiveOps,
				Attachments = envelope.Attachments,
				Value = JObject.FromObject(envelope.Value)
			};
		}
		
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Only used for testing.")]
		public static IDocumentEnvelope<T> Wrap<T>(T value)
		{
			// Only Value is set: Id is DocumentId.Null, Version is zero and the dates are
			// DateTime.MinValue.
			return new DocumentEnvelopeImpl<T>() { Value = value };
		}

		#region Private types

		/// <summary>
		/// Settable property bag behind every envelope these methods create.
		/// </summary>
		private sealed class DocumentEnvelopeImpl<T> : IDocumentEnvelope<T>, IDocumentInfo
		{
			#region IDocumentEnvelope<T> Members

			public DocumentId Id { get; set; }
			public int Version { get; set; }
			public DateTime Created { get; set; }
			public string CreatedBy { get; set; }
			public DateTime Modified { get; set; }
			public string ModifiedBy { get; set; }
			public string Comment { get; set; }

			public Operations EffectiveOps { get; set; }

			public T Value { get; set; }
			public int[] Attachments { get; set; }

			#endregion
		}

		#endregion
	}
}
