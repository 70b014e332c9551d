/*
 * Nested types TablixImpl uses for tablix members: a kind code, and a group that splits members
 * into header, collection and footer parts with repeat flags.
 */
using System.Collections.Generic;

using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Tablix;

namespace GrapeCity.QuaveRen.Layout
{
	internal sealed partial class TablixImpl
	{
		private enum MemberKind
		{
			Quit = -1,
			Member,
			Header,
			Collection,
			Footer
		}

		internal struct MembersGroup
		{
			public IList<ITablixMember> Members;

			public IList<ITablixMember> Header;

			public bool RepeatHeader;

			public bool RepeatFooter;

			public ITablixMember Collection;

			public IList<ITablixMember> Footer;
		}
	}
}
