/*
 * Is a decoding tree node, and BuildNode puts 0-bit branches in Left and 1-bit branches in Right.
 */
using GrapeCity.QuaveRen.Imports.Excel;

namespace GrapeCity.QuaveRen.Imports.Excel.Deflate
{
	internal sealed class TreeNode
	{
		internal bool IsLeaf;
		internal ushort Symbol;
		internal TreeNode Left;
		internal TreeNode Right;
	}
}
