/*
 * Represents a chart's up bars, with a border and an interior each created on first access.
 */
namespace GrapeCity.SharpCells.Implementation.Charts
{
	internal class UpBars
	{
		private WorkbookData workbook;

		internal IBorders border;
		internal IInterior interior;

		public UpBars(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public IBorders Border
		{
			get
			{
				// Created once and reused on later calls.
				if (border == null)
				{
					border = new Border(this.workbook);
				}
				return border;
			}
		}

		public IInterior Interior
		{
			get
			{
				if (interior == null)
				{
					interior = new InteriorImplementation(this.workbook);
				}
				return interior;
			}
		}
		
		public string Name 
		{
			get 
			{
				return "UpBars";
			}
		}
	}
}
