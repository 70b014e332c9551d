#pragma warning disable 1591


namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	/// <summary>
	/// Represents the structure ZTREE, which contains two huffman tree tables.
	/// </summary>
	internal sealed class CodeTreePair
	{
		/// <summary>
		/// Roots of the literal/length and distance decoding trees, both filled by BuildTreePair.
		/// </summary>
		internal HuffmanNode Literals;
		internal HuffmanNode Distances;
	}
}
