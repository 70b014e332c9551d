/*
 * Defines the named tree node for the reports library: every item starts with an empty child list,
 * and the root type adds nothing beyond that.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
	internal abstract class ReportsLibraryItem
	{
		protected ReportsLibraryItem(string name)
		{
			this.Name = name;
			this.Children = new List<ReportsLibraryItem>();
		}

		public string Name { get; private set; }

		public ICollection<ReportsLibraryItem> Children { get; private set; }
	}

	internal class ReportsLibraryRoot : ReportsLibraryItem
	{
		public ReportsLibraryRoot(string name)
			: base(name)
		{
		}
	}
}
