/*
 * Represents a chart's walls, with a border and an interior created on first access.
 */
namespace GrapeCity.SharpCells.Implementation.Charts
{
	internal class Walls
	{
		private WorkbookData workbook;

		internal IBorders border;
		internal IInterior interior;

		internal Walls(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		public IBorders Border
		{
			get
			{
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
				return "Walls";
			}
		}

		/// <summary>
		/// Replaces both objects with new defaults, so previously returned Border and Interior
		/// references no longer affect the walls.
		/// </summary>
		public void ClearFormats()
		{
			border = new Border(this.workbook);
			interior = new InteriorImplementation(this.workbook);
		}
	}
}
