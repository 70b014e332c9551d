/*
 * Groups conditional-format rules with the locations they apply to, as two untyped lists created
 * empty on first read; nothing shown links entries between them.
 */
using System.Collections;

namespace GrapeCity.SharpCells.Implementation
{
	internal class FormatConditions
	{
		#region Fields		
		private ArrayList locations;

		private ArrayList conditions;

		#endregion
		public FormatConditions()
		{
			
		}
		public ArrayList Locations 
		{
			get 
			{
				if(locations == null)
					locations = new ArrayList();
				return locations;
			}
			
		}

		public ArrayList Conditions 
		{
			get 
			{
				if(conditions == null)
					conditions = new ArrayList();
				return conditions;
			}
		}
	}
}
