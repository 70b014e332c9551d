/*
 * Bundles nine optional values: a Justify of type VerticalAlignment2, a Format of type
 * TextDecoration, and seven ints. Each property reads and writes only its own field, so setting
 * one never changes another.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
  internal class ParagraphSettings
  {
    /// <summary>
    /// Mode is a bare nullable int, and no enum or range limits what it may hold.
    /// </summary>
    private int? mode;
    private VerticalAlignment2? justify;
    private TextDecoration? format;
    /// <summary>
    /// Start, Stop and Increment are independent of each other; Start 10, Stop 1 and Increment 0
    /// are all kept as given.
    /// </summary>
    private int? start;
    private int? stop;
    private int? increment;
    private int? repeat;
    /// <summary>
    /// Limit and Anchor, like Repeat, accept any int, including negative ones.
    /// </summary>
    private int? limit;
    private int? anchor;

    public int? Mode
    {
      get
      {
        return this.mode;
      }
      set
      {
        this.mode = value;
      }
    }

    public VerticalAlignment2? Justify
    {
      get
      {
        return this.justify;
      }
      set
      {
        this.justify = value;
      }
    }

    public TextDecoration? Format
    {
      get
      {
        return this.format;
      }
      set
      {
        this.format = value;
      }
    }

    public int? Start
    {
      get
      {
        return this.start;
      }
      set
      {
        this.start = value;
      }
    }

    public int? Stop
    {
      get
      {
        return this.stop;
      }
      set
      {
        this.stop = value;
      }
    }

    public int? Increment
    {
      get
      {
        return this.increment;
      }
      set
      {
        this.increment = value;
      }
    }

    public int? Repeat
    {
      get
      {
        return this.repeat;
      }
      set
      {
        this.repeat = value;
      }
    }

    public int? Limit
    {
      get
      {
        return this.limit;
      }
      set
      {
        this.limit = value;
      }
    }

    public int? Anchor
    {
      get
      {
        return this.anchor;
      }
      set
      {
        this.anchor = value;
      }
    }
  }
}
