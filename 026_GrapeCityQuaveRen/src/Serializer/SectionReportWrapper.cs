/*
 * Reads and writes a few properties of a report object through reflection, working on any object
 * whose public properties have these names. The PropertyInfo objects are looked up once, in the
 * constructor. When IsSerializing or MasterReport is absent, its getter returns false and the
 * setter does nothing.
 */
using System.Reflection;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Serializer;

namespace GrapeCity.QuaveRen.Serializer
{
  internal class SectionReportWrapper
  {
    private readonly object _original;

    private PropertyInfo _isSerializingProperty;
    private PropertyInfo _masterReportProp;
    private PropertyInfo _nameProp;

    public SectionReportWrapper(object original)
    {
      _original = original;
      _isSerializingProperty = original.GetType().GetProperty("IsSerializing");
      _masterReportProp = original.GetType().GetProperty("MasterReport");
      _nameProp = original.GetType().GetProperty("Name");
    }

    public bool IsSerializing
    {
      get
      {
        return (bool?)_isSerializingProperty?.GetValue(_original, null) ?? false;
      }
      set
      {
        _isSerializingProperty?.SetValue(_original, value, null);
      }
    }

    public bool MasterReport
    {
      get
      {
        return (bool?)_masterReportProp?.GetValue(_original, null) ?? false;
      }
    }

    public string Name
    {
      get
      {
        // Unlike the other properties, Name has no null check, so an object without a public Name
        // property makes this getter throw.
        return (string) _nameProp.GetValue(_original, null);
      }
    }

    public static SectionReportWrapper FromObject(object value)
    {
      return new SectionReportWrapper(value);
    }
  }
}
