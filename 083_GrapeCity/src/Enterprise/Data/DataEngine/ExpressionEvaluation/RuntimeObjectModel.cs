using System;

namespace GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation
{
	internal sealed class Fields
	{
		private readonly Record _fields;

		/// <summary>
		/// A null record is replaced by Record.Empty, so lookups return null instead of throwing.
		/// </summary>
		public Fields(Record fields) => _fields = fields ?? Record.Empty;
		
		/// <summary>
		/// Unknown names give null; each successful lookup builds a new Field.
		/// </summary>
		public Field this[string name] => _fields.TryGetValue(name, out var field) ? new Field(name, field.ToObject()) : null;
	}

	// this is what we expose to the user via `Fields` - no Variant, just name and value

	public sealed class Field
	{
		public Field(string name, object value)
		{
			Name = name;
			Value = value;
		}

		public string Name { get; set; }

		public object Value { get; set; }

		/// <summary>
		/// Named "Properties" so that Fields!X.Properties("Value") finds this indexer through the
		/// dispatcher's "Properties" lookup.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Properties")]
		public object this[string property] =>
			string.Equals(property, "Name", StringComparison.OrdinalIgnoreCase) ? Name : // <-- for ROM
			string.Equals(property, "Value", StringComparison.OrdinalIgnoreCase) ? Value : null; // <-- for ROM
	}
}
