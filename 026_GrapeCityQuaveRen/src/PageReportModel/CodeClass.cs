using System;
using System.Collections;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{

  /// <summary>
  /// Models a compiled instance of a class that can be called
  /// duirng an event handler within the report.
  /// </summary>
  [Serializable]
  public sealed class CodeClass : IValidateable
  {
    string _className = "";
    /// <summary>
    /// Class name
    /// </summary>
    public string ClassName
    {
      get { return _className; }
      set
      {
        if (value == null)
          value = "";
        _className = value;
      }
    }
    string _instanceName = "";
    /// <summary>
    /// Class instance name used in the compiled code
    /// </summary>
    public string InstanceName
    {
      get { return _instanceName; }
      set
      {
        if (value == null)
          value = "";
        _instanceName = value;
      }
    }

    #region IValidateable Members

    public ValidationEntry[] Validate(ValidationContext context)
    {
      if (context == null)
        throw new ArgumentNullException("context");

      ArrayList entries = new ArrayList();

      // Both required fields are checked, so one call can return two errors.
      if (ClassName.Length == 0)
      {
        string s = string.Format(Resources.MissingRequiredElement, "CodeClass", "ClassName");
        entries.Add(new ValidationEntry(Severity.Error, s,
          new InvalidOperationException(s), this));
      }
      // must have instance name
      if (InstanceName.Length == 0)
      {
        string s = string.Format(Resources.MissingRequiredElement, "CodeClass", "InstanceName");
        entries.Add(new ValidationEntry(Severity.Error, s,
          new InvalidOperationException(s), this));
      }

      return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
    }
    #endregion
  }
}
