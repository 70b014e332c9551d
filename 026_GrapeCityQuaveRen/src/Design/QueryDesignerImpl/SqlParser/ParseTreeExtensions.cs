using Irony.Parsing;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser
{
	internal static class ParseTreeExtensions
	{
		/// <summary>
		/// The first node of the list whose grammar term has this name, or null (a dialect's select rule
		/// may leave a part out, such as Oracle's selTopOpt).
		/// </summary>
		public static ParseTreeNode GetNodeByTermName(this ParseTreeNodeList nodes, string termName)
		{
			foreach (var node in nodes)
			{
				if (node.Term.Name == termName)
					return node;
			}
			return null;
		}
	}
}
