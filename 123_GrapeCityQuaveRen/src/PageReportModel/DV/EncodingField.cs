using System;

namespace GrapeCity.QuaveRen.PageReportModel.DV
{
	/// <summary>
	/// Contains information about encoding field.
	/// </summary>
	public abstract class EncodingField
	{
		/// <summary>
		/// Enum containing the types of EncodingField objects supported in V3 API.
		/// </summary>
		public enum FieldType
		{
			/// <summary>
			/// Simple fields.
			/// </summary>
			Simple,
			/// <summary>
			/// Complex percentage fields.
			/// </summary>
			Complex
		}

		/// <summary>
		/// Type of the encoding field.
		/// </summary>
		public abstract FieldType Type { get; }

		/// <summary>
		/// Determines whether the specified object is an encoding field of the same type.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Two fields are equal when their FieldType matches, whatever their other contents.
			return Equals(obj as EncodingField);
		}

		/// <summary>
		/// Determines whether the specified encoding field has the same type.
		/// </summary>
		protected bool Equals(EncodingField other)
		{
			return other != null && Type == other.Type;
		}

		/// <summary>
		/// Returns the hash code based on the field type.
		/// </summary>
		public override int GetHashCode()
		{
			// The hash is the FieldType value, which matches Equals, so all fields of one type
			// share one hash.
			return (int)Type;
		}
	}
}
