/*
 * Pairs a grouping with an optional nested member, forming a chain of groupings.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
  public sealed class MapMember
  {
    public MapMember ()
    {
    }

    public Grouping Group { get; set; }

    public MapMember ChildMember { get; set; }
  }
}
