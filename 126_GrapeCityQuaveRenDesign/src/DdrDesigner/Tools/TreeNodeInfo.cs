/*
 * Pairs a tree node name with its separator string.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal struct TreeNodeInfo
	{
		public string Name;
		public string Separator;
	}
}
