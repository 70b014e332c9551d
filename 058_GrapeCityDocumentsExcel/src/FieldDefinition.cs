/*
 * Name and kind pair compared by value, so RecordType can compare its field lists position by
 * position.
 */
namespace GrapeCity.Documents.Excel
{
	internal class FieldDefinition
	{
		public string Name;

		public string Kind;

		public FieldDefinition()
		{
		}

		public FieldDefinition(string name, string kind)
		{
			this.Name = name;
			this.Kind = kind;
		}

		public override bool Equals(object obj)
		{
			FieldDefinition other = obj as FieldDefinition;
			return other != null && this.Name == other.Name && this.Kind == other.Kind;
		}

		/// <summary>
		/// Equal Name and Kind give equal hashes; null strings hash as 0, so two fields with null
		/// kinds match.
		/// </summary>
		public override int GetHashCode()
		{
			return (unchecked(-243844509 * -1521134295) + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Name)) * -1521134295 + System.Collections.Generic.EqualityComparer<string>.Default.GetHashCode(this.Kind);
		}
	}
}
