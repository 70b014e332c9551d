/*
 * Immutable run of cells given by its first index and its count.
 */
namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	public struct CellSpan
	{
		#region Fields
		private readonly int start;
		private readonly int span;
		#endregion

		#region Constructors

		public CellSpan(int start, int span)
		{
			this.start = start;
			this.span = span;
		}
		#endregion

		#region Properties

		public int Start
		{
			get
			{
				return start;
			}
		}

		public int End
		{
			get
			{
				// End is inclusive: start 2 with span 3 covers 2, 3 and 4, giving 4; a span of 0
				// yields start minus 1.
				return start + span - 1;
			}
		}

		public int Span
		{
			get
			{
				return span;
			}
		}
		#endregion
	}
}
