/*
 * Holds a set of optional settings: four nullable booleans, a nested FlagSet and a Newtonsoft
 * JObject for extra data. Each member is a plain stored value with no validation, so each one
 * reads null until it is assigned.
 */
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
  internal class ExtensionFlags
  {
    /// <summary>
    /// A bool? has three states: true, false, or null when the value is unset.
    /// </summary>
    private bool? _FlagA;
    private FlagSet _FlagSet;
    private bool? _FlagB;
    private bool? _FlagC;
    /// <summary>
    /// The setter stores the caller's JObject reference as given, so later changes to that object
    /// also show through Extras.
    /// </summary>
    private JObject _Extras;
    private bool? _FlagD;

    public bool? FlagA
    {
      get
      {
        return _FlagA;
      }
      set
      {
        _FlagA = value;
      }
    }

    public FlagSet FlagSet
    {
      get
      {
        return _FlagSet;
      }
      set
      {
        _FlagSet = value;
      }
    }

    public bool? FlagB
    {
      get
      {
        return _FlagB;
      }
      set
      {
        _FlagB = value;
      }
    }

    public bool? FlagC
    {
      get
      {
        return _FlagC;
      }
      set
      {
        _FlagC = value;
      }
    }

      public JObject Extras
      {
          get
          {
              return _Extras;
          }
          set
          {
              _Extras = value;
          }
      }

    public bool? FlagD
    {
      get
      {
        return _FlagD;
      }
      set
      {
        _FlagD = value;
      }
    }
  }
}
