/*
 * Groups a Title and a Code with a read-only list of MetadataItem entries. All three are plain
 * stored references with no validation.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class MetadataGroup
  {
    private string _Title;
    private string _Code;
    /// <summary>
    /// The setter stores the list reference it is given. IReadOnlyList blocks edits through this
    /// property but not through other references to the same list.
    /// </summary>
    private IReadOnlyList<MetadataItem> _Entries;

    public string Title
    {
      get
      {
        return _Title;
      }
      set
      {
        _Title = value;
      }
    }

    public string Code
    {
      get
      {
        return _Code;
      }
      set
      {
        _Code = value;
      }
    }

    public IReadOnlyList<MetadataItem> Entries
    {
      get
      {
        return _Entries;
      }
      set
      {
        _Entries = value;
      }
    }
  }
}
