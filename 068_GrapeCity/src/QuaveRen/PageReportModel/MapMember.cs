/*
 * Pairs a grouping with a nested child member, so members can form a chain.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    public sealed class MapMember
    {
        public MapMember()
        {

        }

        public Grouping Group { get; set; }

        public MapMember ChildMember { get; set; }
    }

}
