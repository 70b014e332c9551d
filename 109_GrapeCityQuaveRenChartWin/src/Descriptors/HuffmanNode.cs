#pragma warning disable 1591


namespace GrapeCity.QuaveRen.Chart.Win.Descriptors
{
	/// <summary>
	/// Represents part of the ZTREE structure.
	/// </summary>
	internal sealed class HuffmanNode
	{
		/// <summary>
		/// Symbol is read only when IsLeaf is set. Left follows a 0 bit and Right a 1; either may
		/// be null.
		/// </summary>
		internal bool IsLeaf;
		internal ushort Symbol;
		internal HuffmanNode Left;
		internal HuffmanNode Right;
	}
}
