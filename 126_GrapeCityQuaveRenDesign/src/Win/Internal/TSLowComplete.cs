/*
 * Passes its case-sensitivity flag and syntax tree unchanged to the base completion class, adding
 * nothing.
 */
using VelneNo.Syntax;
using VelneNo.Syntax.Parsers;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class TSLowComplete : AbstractDotNetComplete
	{
		public TSLowComplete(bool caseSensitive, TSLowSyntaxTree syntaxTree)
			: base(caseSensitive, syntaxTree)
		{
		}
	}	
}
