/*
 * Holds one grouping and an optional child member, so members can nest into a chain.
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
