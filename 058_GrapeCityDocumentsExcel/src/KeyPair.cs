/*
 * Pairs two BorderEdges2 values into one value compared field by field.
 */
namespace GrapeCity.Documents.Excel
{
	internal struct KeyPair : System.IEquatable<KeyPair>
	{
		public BorderEdges2 First;

		public BorderEdges2 Second;

		public bool Equals(KeyPair other)
		{
			// Order matters: swapped fields are unequal unless both values match.
			if (other.First == this.First)
			{
				return other.Second == this.Second;
			}
			return false;
		}
	}
}
