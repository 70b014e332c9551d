/*
 * A name and value pair within a license; LicenseRecord and LicenseChecker2 find entries by exact
 * name match against the product code.
 */
namespace GrapeCity.Documents.Excel
{
  internal class LicenseEntry
  {
    private string value;
    private string name;
    public string Value
    {
      get
      {
        return this.value;
      }
      set
      {
        this.value = value;
      }
    }
    public string Name
    {
      get
      {
        return this.name;
      }
      set
      {
        this.name = value;
      }
    }
  }

}
