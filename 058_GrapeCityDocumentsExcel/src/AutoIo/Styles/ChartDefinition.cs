/*
 * Describes one chart by name, title, subtitle, optional position and a read-only list of
 * SeriesDefinition objects, and every property simply stores and returns its backing field.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class ChartDefinition
  {
    private string name;
    /// <summary>
    /// The setter keeps the list reference it is given without copying it, so later changes to that
    /// underlying list show through Series.
    /// </summary>
    private IReadOnlyList<SeriesDefinition> series;
    private string title;
    private string subtitle;
    private int? position;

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

    public IReadOnlyList<SeriesDefinition> Series
    {
      get
      {
        return this.series;
      }
      set
      {
        this.series = value;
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

    public string Subtitle
    {
      get
      {
        return this.subtitle;
      }
      set
      {
        this.subtitle = value;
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
  }
}
