/*
 * Edits a data source's shared reference through one TypedValueEditor bound to its
 * DataSourceReference property, with update notifications tied to the report's DataSources
 * property. Layout results are cached. OnLayout clears the cache and recomputes it, and
 * GetDesiredSize returns the cached size, computing it only once initialization has finished.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
  using System;
  using System.ComponentModel;
  using System.ComponentModel.Design;
  using System.Drawing;
  using System.Windows.Forms;
  using DdrDesigner.Tools;
  using Extensions;
  using GrapeCity.QuaveRen.PageReportModel;
  using Resources;
  using Services.UI.DesignerActionUI.Controls;
  using UITypeEditors;

  internal sealed class DataSourceSharedReferenceEditor : DesignerActionContainer
  {
    private DataSource _dataSource;
    private TypedValueEditor _typedValueSharedReference;


    /// <summary>
    /// Stays false during InitializeComponent, so layout passes triggered while controls are being
    /// added neither compute nor cache a size.
    /// </summary>
    private bool _isInitialized;
    private System.ComponentModel.PropertyDescriptor _propertyDescriptor;
    private Size _cachedLayoutSize = Size.Empty;


    public DataSourceSharedReferenceEditor(IServiceProvider serviceProvider, DataSource dataSource)
      : base(serviceProvider, false)
    {
      this._dataSource = dataSource;
      InitializeComponent();
    }

    /// <summary>
    /// Builds the editor with its label above the value, then sets this control's height to the
    /// editor's bottom edge.
    /// </summary>
    private void InitializeComponent()
    {
      _isInitialized = false;
      this.SuspendLayout();

      var dataSourceReferenceInfo = ComponentProperty.Create(_dataSource, "DataSourceReference", typeof(DataSourceReferenceTypeEditor));
      dataSourceReferenceInfo.AddComponentUpdateNotification(this.GetReport(), this.DataSourcesDescriptor);

      _typedValueSharedReference = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DataSourceSmartPanel.Reference, dataSourceReferenceInfo);
      _typedValueSharedReference.ValueChanged += this.OnSharedReferenceValueChanged;

      this.Controls.Add(_typedValueSharedReference);

      this.Height = _typedValueSharedReference.Bottom;

      this.ResumeLayout(false);
      _isInitialized = true;
    }

    /// <summary>
    /// Detaches the value-change handler whatever the value of isDisposing.
    /// </summary>
    protected override void Dispose(bool isDisposing)
    {
      if(_typedValueSharedReference != null)
        _typedValueSharedReference.ValueChanged -= OnSharedReferenceValueChanged;
      base.Dispose(isDisposing);
    }

    /// <summary>
    /// Copies a non-null property value back into the editor as a string; a null value leaves the
    /// editor unchanged.
    /// </summary>
    private void OnSharedReferenceValueChanged(object sender, EventArgs e)
    {
      var obj = _typedValueSharedReference.ComponentProperty.GetValue();
      if (obj != null)
      {
        var fileName = (string)obj;
        SetDataSourceName(fileName);
      }
    }

    /// <summary>
    /// Converts the editor's current value to text with StringExpressionInfoConverter.
    /// </summary>
    public string GetSharedRefrenceValue()
    {
      var converter = new StringExpressionInfoConverter();
      return converter.ConvertToString(_typedValueSharedReference.Value);
    }

    private void SetDataSourceName(string fileName)
    {
      _typedValueSharedReference.Value = fileName;
    }

    /// <summary>
    /// Looked up once from the Report type and cached for later calls.
    /// </summary>
    private PropertyDescriptor DataSourcesDescriptor
    {
      get
      {
        if (this._propertyDescriptor == null)
        {
          this._propertyDescriptor = TypeDescriptor.GetProperties(typeof(GrapeCity.QuaveRen.PageReportModel.Report))["DataSources"];
        }
        return _propertyDescriptor;
      }
    }

    /// <summary>
    /// Returns null when the designer's root component is not a PageReport.
    /// </summary>
    private Report GetReport()
    {
      var pageReport = this.ServiceProvider.GetService<IDesignerHost>().RootComponent as PageReport;
      return pageReport == null ? null :  pageReport.Report;
    }

    protected override void OnLayout(LayoutEventArgs levent)
    {
      base.OnLayout(levent);

      this._cachedLayoutSize = System.Drawing.Size.Empty;
      DoLayout();
    }

    /// <summary>
    /// Height is left out of the bounds, so the editor keeps its own height, and its width fills
    /// the client area minus the indention. The cached size is this control's width by the editor's
    /// bottom edge.
    /// </summary>
    private Size DoLayout()
    {
      if (_isInitialized && _cachedLayoutSize.IsEmpty)
      {
        using (new Design.Controls.SuspendLayoutTransaction(this, true))
        {
          BoundsSpecified toSet  = BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width;
          int y = 0;

          int indention = Design.Controls.LayoutUtils.GetIndention(this.ControlRendering, this._typedValueSharedReference);
          this._typedValueSharedReference.SetBounds(indention, y, this.ClientSize.Width - indention, 0, toSet);
          y = this._typedValueSharedReference.Bottom;

          this._cachedLayoutSize = new Size(this.Width, y);
        }
      }

      return _cachedLayoutSize;
    }

    public override Size GetDesiredSize(Size availableSize)
    {
      return DoLayout();
    }
  }
}
