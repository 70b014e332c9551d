/*
 * Describes one named entry through eight plain strings and two nested objects, a LabelPair and an
 * OptionGroup. The OptionGroup leads on to an OptionList, whose Items and Current hold OptionItem
 * objects; each OptionItem has its own OptionValue and OptionDetail. Every property is a plain
 * stored reference with no validation, so any member can be null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class NamedItem
  {
    private string _Name;
    private string _Id;
    private string _Kind;
    private string _Key;
    private string _Value;
    private string _Label;
    private string _Description;
    private string _Note;
    /// <summary>
    /// Pair and Group start null and nothing here creates them. A reader that walks
    /// Group.List.Current.Value must therefore check each step for null.
    /// </summary>
    private LabelPair _Pair;
    private OptionGroup _Group;
   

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

    public string Id
    {
      get
      {
        return _Id;
      }
      set
      {
        _Id = value;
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

    public string Key
    {
      get
      {
        return _Key;
      }
      set
      {
        _Key = value;
      }
    }

    public string Value
    {
      get
      {
        return _Value;
      }
      set
      {
        _Value = value;
      }
    }

    public string Label
    {
      get
      {
        return _Label;
      }
      set
      {
        _Label = value;
      }
    }

    public string Description
    {
      get
      {
        return _Description;
      }
      set
      {
        _Description = value;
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



    public LabelPair Pair
    {
      get
      {
        return _Pair;
      }
      set
      {
        _Pair = value;
      }
    }

    public OptionGroup Group
    {
      get
      {
        return _Group;
      }
      set
      {
        _Group = value;
      }
    }
  }
}
