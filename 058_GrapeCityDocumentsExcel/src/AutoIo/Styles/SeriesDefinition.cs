/*
 * Describes one series by name, title, optional position, two optional flags and a read-only list
 * of SeriesItem entries, all held as plain stored properties.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class SeriesDefinition
  {
    private string name;
    /// <summary>
    /// Entries keeps the list reference it is given without copying it, so the caller's collection
    /// stays linked to this object.
    /// </summary>
    private IReadOnlyList<SeriesItem> entries;
    private string title;
    private int? position;
    /// <summary>
    /// Hidden and Enabled are separate nullable flags, and nothing stops both from being true at
    /// once.
    /// </summary>
    private bool? hidden;
    private bool? enabled;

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

    public IReadOnlyList<SeriesItem> Entries
    {
      get
      {
        return this.entries;
      }
      set
      {
        this.entries = value;
      }
    }

    public string Title
    {
      get
      {
        return this.title;
      }
      set
      {
        this.title = value;
      }
    }

    public int? Position
    {
      get
      {
        return this.position;
      }
      set
      {
        this.position = value;
      }
    }

    public bool? Hidden
    {
      get
      {
        return this.hidden;
      }
      set
      {
        this.hidden = value;
      }
    }

    public bool? Enabled
    {
      get
      {
        return this.enabled;
      }
      set
      {
        this.enabled = value;
      }
    }
  }
}
