/*
 * Per-render state the tokens share: the string stack, the current index and the reference style.
 */
using System.Collections;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal sealed class EvaluationContext
	{
		public IList Tokens;
		public Stack Stack = new Stack();
		public int CurrentToken = -1;
		public ReferenceStyle ReferenceStyle;
	}
}
