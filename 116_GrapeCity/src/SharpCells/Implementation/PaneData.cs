/*
 * Plain holder for pane split settings: the X and Y split values, the first visible row of the
 * bottom pane, the first visible column of the right pane, and the active pane. No value is
 * checked.
 */
namespace GrapeCity.SharpCells.Implementation
{
	internal class PaneData
	{
		public PaneData()
		{

		}

		private int x;

		private int y;

		private int topVisibleRowInBottomPane;

		/// <summary>
		/// Backs LeftVisibleColumnInRightPane.
		/// </summary>
		private int leftVisibleRowInRightPane;

		private ActivePane activePane;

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
				return leftVisibleRowInRightPane;
			}
			set 
			{
				leftVisibleRowInRightPane = value;
			}
		}

		public ActivePane ActivePane 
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
