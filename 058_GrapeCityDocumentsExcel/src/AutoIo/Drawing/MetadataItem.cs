/*
 * Holds five independent strings for one entry of a MetadataGroup: Name, Kind, Source, Target and
 * Note. Each one is null until assigned and is stored as given, with no trimming, no checks and no
 * links to the others.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class MetadataItem
  {
    private string _Name;
    private string _Kind;
    private string _Source;
    private string _Target;
    private string _Note;

    public string Name
    {
      get
      {
        return _Name;
      }
      set
      {
        _Name = value;
      }
    }

    public string Kind
    {
      get
      {
        return _Kind;
      }
      set
      {
        _Kind = value;
      }
    }

    public string Source
    {
      get
      {
        return _Source;
      }
      set
      {
        _Source = value;
      }
    }

    public string Target
    {
      get
      {
        return _Target;
      }
      set
      {
        _Target = value;
      }
    }

    public string Note
    {
      get
      {
        return _Note;
      }
      set
      {
        _Note = value;
      }
    }
  }
}
