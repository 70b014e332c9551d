/*
 * Holds fixed pixel measurements that the tablix designer uses to lay out group bars, lines,
 * header indents and the gaps between them.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal static class TxDesignerSizes
	{
		// sizes in pixels
		public const int BodyGroupHeight = 12;
		public const int BodyGroupOffset = 2;
		public const int LineThickness = 3;
		public const int HeaderGroupsIndent = 2;
		public const int HeaderGroupsInterval = 1;
		public const int HeaderGroupHeight = 2;
		public const int WhiteStuffThickness = 1;
	}
}
