/*
 * Marks the prepended license banner node so that CreateContents can tell it apart from real
 * document map nodes by its type.
 */
#pragma warning disable 1591

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using GrapeCity.QuaveRen.Rendering;
	internal sealed partial class ListRenderComponent
	{
		private class LicenseBannerNode : DocumentMapNode
		{
			public LicenseBannerNode(string label, string bookmark, int[] levels, System.Collections.Generic.IEnumerable<DocumentMapNode> children) : base(label, bookmark, levels, null, children)
			{
			}
		}
	}
}
#pragma warning restore 1591
