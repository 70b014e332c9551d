/*
 * Wraps tablix members and per-level sizes into item collections for the extensibility interface.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Tablix
{
	internal sealed class TablixHierarchy : ITablixHierarchy
	{
		public TablixHierarchy(IEnumerable<ITablixMember> members, IList<int> levelSizes)
		{
			// Members go through ToLazyItemCollection while level sizes use ToItemCollection; both
			// properties are set only here, since their setters are private.
			MemberCollection = members.ToLazyItemCollection();
			LevelSizes = levelSizes.ToItemCollection();
		}

		public IItemCollection<ITablixMember> MemberCollection { get; private set; }
		public IItemCollection<int> LevelSizes { get; private set; }
	}
}
