using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.PageReportModel
{   
  /// <summary>
  /// A report is made of one or more ReportComponents. Some ReportComponents are IReportComponentContainers.
  /// </summary>
  /// <remarks>
  /// An example of a ReportComponent that is also a container is Report.
  /// </remarks>
  [Serializable]
  public abstract class ReportComponent : Component, IReportComponent
  {
    /// <summary>
    /// The stored parent can be overridden; Report, for example, ignores it.
    /// </summary>
    IReportComponentContainer _parent;

    #region IReportComponentImplementation
    /// <summary>
    /// The belonging container.  Could be more than
    /// one.  (Such as a report item that is  
    /// in both the body and a group.)
    /// </summary>
    public virtual IReportComponentContainer Parent
    {
      get { return _parent; }
      set { _parent = value; }
    }
    #endregion
  }  // end ReportComponent
}  // end of Namespace
