/*
 * Reads and writes the IsSerializing, MasterReport and Name properties of a report object through
 * reflection, so the object needs no compile-time type. The constructor looks up each property by
 * name once, and a property the object lacks leaves its PropertyInfo null.
 */
using System.Reflection;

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

	/// <summary>
	/// When the property is absent, reads return false and writes are skipped without error.
	/// </summary>
	public bool IsSerializing { get => (bool?)_isSerializingProperty?.GetValue(_original, null) ?? false; set => _isSerializingProperty?.SetValue(_original, value, null); }

	public bool MasterReport => (bool?)_masterReportProp?.GetValue(_original, null) ?? false;

	public string Name => (string)_nameProp.GetValue(_original, null);

	public static SectionReportWrapper FromObject(object value)
	{
	  return new SectionReportWrapper(value);
	}
  }
}
