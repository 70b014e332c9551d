/*
 * Holds one GroupFormat2; ShapeContainer creates this wrapper on first assignment to Group.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class GroupWrapper
{
  private GroupFormat2 group;

  public GroupFormat2 Group
  {
    get => this.group;
    set => this.group = value;
  }
}
