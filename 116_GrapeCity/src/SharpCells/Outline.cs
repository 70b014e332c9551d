/*
 * Wraps a WsBoolData record and turns its flags into enums: ColSummaryRight maps to SummaryColumn
 * OnRight or OnLeft, RowSummaryBelow to SummaryRow Below or Above, and ApplyAutoStyles passes
 * through.
 */
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.SharpCells
{
	internal class Outline
	{
		private readonly WsBoolData impl;

		internal Outline(WsBoolData impl)
		{
			this.impl = impl;
		}

		public SummaryColumn SummaryColumn
		{
			get
			{
				if (this.impl.ColSummaryRight)
					return SummaryColumn.OnRight;
				return SummaryColumn.OnLeft;
			}
			set
			{
				// Any value other than OnRight clears the flag, so it reads back as OnLeft.
				if (value == SummaryColumn.OnRight)
					this.impl.ColSummaryRight = true;
				else
					this.impl.ColSummaryRight = false;
			}
		}

		public SummaryRow SummaryRow
		{
			get
			{
				if (this.impl.RowSummaryBelow)
					return SummaryRow.Below;
				return SummaryRow.Above;
			}
			set
			{
				// Any value other than Below clears the flag, so it reads back as Above.
				if (value == SummaryRow.Below)
					this.impl.RowSummaryBelow = true;
				else
					this.impl.RowSummaryBelow = false;
			}
		}

		public bool AutomaticStyles
		{
			get { return impl.ApplyAutoStyles; }
			set { impl.ApplyAutoStyles = value; }
		}
	}
}
