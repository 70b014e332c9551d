/*
 * Makes each combo list entry a VbNetListMember over this provider, cast to ListMemberCollection,
 * with a false flag.
 */
using VelneNo.Syntax;
using VelneNo.Syntax.Parsers;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class VbNetListDataProvider : ComboListProvider
	{
		public override IListMember CreateListMember()
		{
			return new VbNetListMember((ListMemberCollection)this, false);
		}
	}
}
