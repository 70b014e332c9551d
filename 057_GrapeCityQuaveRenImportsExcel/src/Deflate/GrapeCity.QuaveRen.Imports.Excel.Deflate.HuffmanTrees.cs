/*
 * Bundles the literal/length and distance trees returned by DeflateTables.BuildTrees.
 */
using GrapeCity.QuaveRen.Imports.Excel;

namespace GrapeCity.QuaveRen.Imports.Excel.Deflate
{
	internal sealed class HuffmanTrees
	{
		internal TreeNode LiteralTree;
		internal TreeNode DistanceTree;
	}
}
