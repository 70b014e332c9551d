using System;
using System.CodeDom;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;

using GrapeCity.QuaveRen.Common;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Serialization;
using GrapeCity.QuaveRen.Web.Design;

namespace GrapeCity.QuaveRen.SectionReportModel
{
  /// <summary>
  /// Renders a sub-report.
  /// </summary>
  [ToolboxBitmap(typeof(Resources), "Resources.SubReport.bmp")]
  [DefaultProperty("ReportName")]
  [DefaultSize(3f, 1f)]
  [ToolboxItem(false)]
  [DescriptionRes("Desc_SubReport")]
  [DisplayNameFromResource("SubReportDisplayName")]
  public sealed class SubReport : ARControl, IControlInternal
  {
    private RectangleF _cachedBounds;
    private bool _closeBorder;
    private bool _canGrow = true;
    private bool _canShrink = true;
    private bool _disposed;
    private SectionReport _report;
    private string _reportName;
    private object _delayedBindingObject;

    /// <summary>
    /// Initializes a new instance of the <see cref="SubReport"/> class.
    /// </summary>
    public SubReport()
    {
      // Design size of 3 by 1 matches the DefaultSize attribute.
      this.m_size = SizeF.Empty;
      this.m_size.Width = 3f;
      this.m_size.Height = 1f;
    }

    /// <summary>
    /// Gets or sets a value that determines if the sub report can grow.
    /// </summary>
    /// <value>True if the sub report can grow; otherwise, false.</value>
    [DefaultValue(true)]
    [DescriptionRes("Desc_SubReport_CanGrow")]
    [Category("Behavior")]
    public bool CanGrow
    {
      get { return _canGrow; }
      set { _canGrow = value; }
    }

    /// <summary>
    /// Gets or sets a value that determines if the sub report can shrink.
    /// </summary>
    /// <value>True if the sub report can shrink; otherwise, false.</value>
    [DefaultValue(true)]
    [DescriptionRes("Desc_SubReport_CanShrink")]
    [Category("Behavior")]
    public bool CanShrink
    {
      get { return _canShrink; }
      set { _canShrink = value; }
    }

    /// <summary>
    /// Gets or sets the name of the report.
    /// </summary>
    /// <value>The name of the report.</value>
    [DefaultValue((string)null)]
    [DescriptionRes("Desc_SubReport_ReportName")]
    [Category("Data")]
    [Localizable(true)]
    public string ReportName
    {
      get { return _reportName; }
      set
      {
        _reportName = value;
      }
    }

    /// <summary>
    /// Gets or sets the sub report object.
    /// </summary>
    /// <value>The SectionReport object.</value>
    /// <seealso cref="GrapeCity.QuaveRen.SectionReport">SectionReport</seealso>
    [Browsable(false)]
    [DescriptionRes("Desc_SubReport_Report")]
    [Category("Data")]
    public SectionReport Report
    {
      get { return _report; }
      set
      {
        _report = value;
        // XML data assigned before the report existed is applied here, once both are present; a
        // non-XML pending object is dropped without binding.
        if (_delayedBindingObject != null && _report != null)
        {
          if (_delayedBindingObject is XmlNodeList)
          {
            // An XMLDataSource is created only if the report has no data source; an existing
            // source of another type would fail the cast below.
            if (_report.DataSource == null)
              _report.DataSource = new XMLDataSource();
            ((XMLDataSource)_report.DataSource).NodeList = (XmlNodeList)_delayedBindingObject;
          }
          // Cleared so the same node list is not rebound when Report is set again.
          _delayedBindingObject = null;
        }
      }
    }

    [Browsable(false)]
    public bool CloseBorder
    {
      set { _closeBorder = value; }
      get { return _closeBorder; }
    }

    public override string DataField
    {
      get
      {
        return base.DataField;
      }
      set
      {
        base.DataField = value;
      }
    }

    internal object DelayedBindingObject
    {
      get { return _delayedBindingObject; }
      set { _delayedBindingObject = value; }
    }

    /// <summary>
    /// Gets the type of the control.
    /// </summary>
    /// <value>The type of the control.</value>
    protected override GrapeCity.QuaveRen.Document.Section.ControlType ControlType
    {
      get { return GrapeCity.QuaveRen.Document.Section.ControlType.SubReport; }
    }

    /// <summary>
    /// Releases the unmanaged resources used by the <see cref="SubReport"/> and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        if (disposing)
        {
          // The control owns its report and disposes it along with itself.
          if (_report != null)
          {
            ((IDisposable)_report).Dispose();
            _report = null;
          }
        }
        base.Dispose(disposing);
        // Set after base disposal so repeated Dispose calls do nothing.
        _disposed = true;
      }
    }

    /// <inheritdoc/>
    protected override bool WriteXml(XmlElement controlNode)
    {
      // The type attribute is written before the base data so it is present even if the base write
      // fails.
      ARUtils.WriteStringAttr(controlNode, "Type", "AR.Subreport");
      if (!base.WriteXml(controlNode))
        return false;

      // Only non-default values are written; true and null are the defaults restored on read.
      if (!_canGrow)
        ARUtils.WriteBoolAttr(controlNode, "CanGrow", false);
      if (!_canShrink)
        ARUtils.WriteBoolAttr(controlNode, "CanShrink", false);
      if (_reportName != null)
        ARUtils.WriteStringAttr(controlNode, "ReportName", _reportName);
      return true;
    }

    /// <inheritdoc/>
    protected override bool ReadXml(XmlNode controlNode)
    {
      // Change notification is raised even when the base read fails.
      if (!base.ReadXml(controlNode))
      {
        RaiseOnComponentChanged();
        return false;
      }
      // Fields are reset to defaults before reading, because missing attributes leave the ref
      // values untouched.
      _canGrow = true;
      XmlNames.ReadBool(controlNode, "CanGrow", ref _canGrow);
      _canShrink = true;
      XmlNames.ReadBool(controlNode, "CanShrink", ref _canShrink);
      _reportName = null;
      XmlNames.ReadString(controlNode, "ReportName", ref _reportName);
      RaiseOnComponentChanged();
      return true;
    }

    /// <summary>
    /// Stores the current bounds so the original height stays available after the control is
    /// resized.
    /// </summary>
    internal void CacheBounds()
    {
      _cachedBounds = GetBounds();
    }

    internal float GetOrigHeight()
    {
      return _cachedBounds.Height;
    }
  }
}
