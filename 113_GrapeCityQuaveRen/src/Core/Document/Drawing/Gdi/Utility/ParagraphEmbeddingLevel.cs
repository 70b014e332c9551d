/*
 * Names a paragraph's text direction as embedding level 0 or 1, or -1 when unknown.
 */
namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Utility
{
	internal enum ParagraphEmbeddingLevel
	{
		Unknown = -1,

		LeftToRight = 0,

		RightToLeft = 1
	}
}
