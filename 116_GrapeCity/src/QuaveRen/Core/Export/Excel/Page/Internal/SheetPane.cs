/*
 * Plain holder for a sheet's pane layout: X and Y positions, the top row visible in the bottom
 * pane, the left column visible in the right pane and the active pane. Setters store values
 * unchecked, and a new instance holds 0 everywhere.
 */
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class SheetPane
	{
		int x;
		int y;
		int topVisibleRowInBottomPane;
		int leftVisibleColumnInRightPane;
		SharpCells.Implementation.ActivePane activePane;

		public SheetPane(){}

		public int X
		{
			get
			{
				return x;
			}
			set
			{
				x = value;
			}
		}

		public int Y
		{
			get
			{
				return y;
			}
			set
			{
				y = value;
			}
		}

		public int TopVisibleRowInBottomPane
		{
			get
			{
				return topVisibleRowInBottomPane;
			}
			set
			{
				topVisibleRowInBottomPane = value;
			}
		}

		public int LeftVisibleColumnInRightPane
		{
			get
			{
				return leftVisibleColumnInRightPane;
			}
			set
			{
				leftVisibleColumnInRightPane = value;
			}
		}

		public SharpCells.Implementation.ActivePane ActivePane
		{
			get
			{
				return activePane;
			}
			set
			{
				activePane = value;
			}
		}
	}
}
