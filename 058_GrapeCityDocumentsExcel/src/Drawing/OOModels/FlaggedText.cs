/*
 * Holds a name and a Visible flag together with VisibleSet, which records whether Visible was ever
 * assigned.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
  internal class FlaggedText
  {
    #region Fields

    private string name = null;
    private bool visible, visibleSet = false;

    #endregion

    #region Clone

    public FlaggedText Clone()
    {
      return (FlaggedText)MemberwiseClone();
    }

    #endregion

    #region Properties

    public string Name
    {
      get { return name; }
      set { name = value; }
    }

    public bool Visible
    {
      get
      {
        return this.visible;
      }
      // Any assignment, even false, marks the flag as set, so a reader can tell an explicit false
      // from an untouched default; VisibleSet can also be cleared directly.
      set
      {
        this.visible = value;
        this.visibleSet = true;
      }
    }

    public bool VisibleSet
    {
      get { return this.visibleSet; }
      set { this.visibleSet = value; }
    }

    #endregion
  }
}
