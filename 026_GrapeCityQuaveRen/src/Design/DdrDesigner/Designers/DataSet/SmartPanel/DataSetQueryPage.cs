/*
 * Implements the Query page of a data set smart panel, where the user edits the data set's command
 * type, command text and timeout. The command text uses one of two editors. When no data provider
 * matches with a command-text editor type, it is a multiline text box with a toolbar (design,
 * build expression, validate); otherwise it is the provider's custom editor. Whichever editor is
 * in use, GetCurrentCommandText reads it. Validation and the query designers work on a detached
 * copy from GetCurrentDataSetCopy, and results come back to the editor through the _setCommandText
 * delegate. UpdateDataSetCommandTextFromUI writes the text into the real data set, and a validated
 * query refreshes the parameters and fields pages.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using System.Net;
using System.Reflection;
using GrapeCity.QuaveRen.Design.ParameterAdapters;
using JsonQueryDesignerForm = GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.JsonQueryDesignerForm;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Data.SchemaModel;
using GrapeCity.QuaveRen.Extensions;
using DesignerResources = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.BI.Data.DataProviders;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet.SmartPanel
{
	using Action = System.Action;
	using Query = GrapeCity.QuaveRen.PageReportModel.Query;
	using DataSource = GrapeCity.QuaveRen.PageReportModel.DataSource;
  internal sealed class DataSetQueryPage : DataSetBasePageWithSchemaUpdate
  {
    /// <summary>
    /// Multiplies the text box's default single-line height; a 20-pixel box, for example, becomes
    /// 160 pixels tall.
    /// </summary>
    private const int QueryEditorHeightFactor = 8;

    /// <summary>
    /// Always created. Its value decides whether the design button shows and may be forced to Text
    /// by ResetCommandType.
    /// </summary>
    private TypedValueEditor _commandTypeEditor;
    /// <summary>
    /// Created only when the data provider supplies a custom command-text editor type; otherwise it
    /// stays null.
    /// </summary>
    private TypedValueEditor _commandTextEditor;
    /// <summary>
    /// Created only when no custom editor type exists, so exactly one of this field and
    /// _commandTextEditor is non-null.
    /// </summary>
    private TextBoxEx _queryEditor;
    /// <summary>
    /// Exists only together with _queryEditor. Its Validate item doubles as a
    /// changed-since-last-validation flag that ValidateQueryAndGetSchema reads and clears.
    /// </summary>
    private QueryToolbar _queryToolbar;
    private AssociatedControlGroup _queryControlGroup;
    private TypedValueEditor _timeoutEditor;

    private const string CommandTypePropertyName = "CommandType";
    private const string CommandTextPropertyName = "CommandText";
    private const string TimeoutPropertyName = "Timeout";
    /// <summary>
    /// Set at the end of InitializeInitialValues. Until then ValidateQueryAndGetSchema returns
    /// false at once, so validation events raised while the page loads cannot query the schema.
    /// </summary>
    private bool _initialized;

    /// <summary>
    /// Assigned only by the default query designer after its schema check succeeds; it supplies the
    /// dialect used to merge designer parameters.
    /// </summary>
    private IQueryDesignerHostInternal _queryHost;
    /// <summary>
    /// Null when the service provider has no IDataSourceSchemaProvider; ValidateQueryAndGetSchema
    /// then reports the provider as unavailable instead of calling it.
    /// </summary>
    private readonly IDataSourceSchemaProvider _schemaProvider;

    /// <summary>
    /// Converts between editor strings and ExpressionInfo values; it is static and shared by every
    /// instance of the page.
    /// </summary>
    private static readonly StringExpressionInfoConverter ExpressionConverter = new StringExpressionInfoConverter();
    private readonly Report _report;
    /// <summary>
    /// Pushes designer output into whichever editor exists, marshalled to the UI thread with
    /// Invoke. The text-box variant also reloads the parameters page; the custom-editor variant
    /// ignores the parameters and turns null into an empty string.
    /// </summary>
    private Action<string, ICollection<QueryParameter>> _setCommandText;

    private readonly IServiceProvider _serviceProvider;
    /// <summary>
    /// The editor text seen last by TextChanged, compared with the new text to decide whether the
    /// Validate item should be enabled.
    /// </summary>
    private string _oldQueryText;
    private readonly DataSource _dataSource;

    private DataSource DataSource
    {
            get { return _dataSource; }
    }

    /// <summary>
    /// Throws when dataSource is null; report is stored unchecked. The custom editor type comes
    /// from the first available provider whose invariant name matches the connection's provider,
    /// ignoring case, and is null when none matches.
    /// </summary>
    public DataSetQueryPage(IServiceProvider serviceProvider, IDataSet dataSet, DataSource dataSource, Report report)
      : base(serviceProvider, dataSet,"Query_Panel")
    {
      if (dataSource == null) throw new ArgumentNullException(nameof(dataSource));

        _dataSource = dataSource;
      _report = report;

      _schemaProvider = serviceProvider.GetService(typeof(IDataSourceSchemaProvider)) as IDataSourceSchemaProvider;
      _serviceProvider = serviceProvider;
      Type commandTextCustomEditor = SmartPanelDataProviderManager.Create(serviceProvider).AvailableDataProviders
        .Where(dp => string.Equals(dataSource.ConnectionProperties.DataProvider, dp.InvariantName, StringComparison.InvariantCultureIgnoreCase))
        .Select(dp => dp.CommandTextEditorType).FirstOrDefault();
      InitializeComponents(commandTextCustomEditor);
    }

    /// <summary>
    /// Does nothing when no toolbar exists (custom editor) or when the control has no handle or is
    /// disposed.
    /// </summary>
    protected override void OnUpdateStopped()
    {
      if (_queryToolbar == null || !IsHandleCreated || IsDisposed)
      {
        return;
      }
      _queryToolbar.ShowWaitImage(false);
    }

    /// <summary>
    /// Same guards as OnUpdateStopped; shows the toolbar's wait image while an update runs.
    /// </summary>
    protected override void OnUpdateStarted()
    {
      if (_queryToolbar == null || !IsHandleCreated || IsDisposed)
      {
        return;
      }
      _queryToolbar.ShowWaitImage(true);
    }

    /// <summary>
    /// Builds the controls and adds them in display order: command type, then the query editor
    /// group or the custom editor, then timeout. Initial values are loaded last, after every editor
    /// exists.
    /// </summary>
    private void InitializeComponents(Type commandTextCustomEditor)
    {
      _commandTypeEditor = new TypedValueEditor(
        ServiceProvider,
        LayoutStyle.LabelAbove,
        Resources.CommonResources.LabelCommandType,
        DataSet,
        CommandTypePropertyName);
      _commandTypeEditor.ValueChanged += _commandTypeEditor_ValueChanged;

      if (commandTextCustomEditor == null)
      {
        _queryEditor = new TextBoxEx(ServiceProvider, null);
        _queryEditor.Multiline = true;

        _queryEditor.Height *= QueryEditorHeightFactor;
        _queryEditor.ScrollBars = ScrollBars.Vertical;
        _queryEditor.TextChanged += _queryEditor_TextChanged;
        _queryEditor.Validating += _queryEditor_Validating;
        _queryEditor.Validated += _queryEditor_Validated;
        _queryEditor.KeyDown += _queryEditor_KeyDown;

        // The lambda may be called from designer callbacks, so Invoke runs the parameter load and
        // the text assignment on the UI thread, in that order.
        _setCommandText = (text, qParams) => Invoke((MethodInvoker)(() =>
        {
          ParametersPage?.LoadQueryParameters(qParams);
          _queryEditor.Text = text;
        }));
      }
      else
      {
        // Binds the custom editor to the data set's CommandText through a ComponentProperty that
        // carries the provider's editor type.
        ComponentProperty commandText = ComponentProperty.Create(DataSet, DataSetQueryPage.CommandTextPropertyName, commandTextCustomEditor);
        _commandTextEditor = new TypedValueEditor(
          ServiceProvider,
          LayoutStyle.LabelAbove,
          Resources.CommonResources.LabelQueryString,
          commandText);
        // The custom editor uses the same validate-then-commit pattern as the text box: Validating
        // checks the query, and Validated writes the text into the data set.
        _commandTextEditor.Validating += _commandTextEditor_Validating;
        _commandTextEditor.Validated += _commandTextEditor_Validated;

        _setCommandText = (text, _) => Invoke((MethodInvoker)(() =>
        {
          _commandTextEditor.Value = text ?? string.Empty;
        }));
      }

      _timeoutEditor = new TypedValueEditor(
                ServiceProvider,
                LayoutStyle.LabelAbove,
                Resources.CommonResources.LabelTimeout,
                this.DataSet,
                TimeoutPropertyName);

      if (commandTextCustomEditor == null)
      {
        // The toolbar receives whether the data source supports the visual query designer when it
        // is built.
        _queryToolbar = new QueryToolbar(ServiceProvider, DataSource.IsVqdSupported(ServiceProvider));
        _queryToolbar.SetDesignerTooltip(GetDesignerTooltip());
        _queryToolbar.ItemCommand += _queryToolbar_ItemCommand;
        _queryToolbar.Validated += _queryToolbar_Validated;

        // Groups the toolbar with the text box so they are added to the page as one control.
        _queryControlGroup = new AssociatedControlGroup(_queryToolbar, _queryEditor, ServiceProvider);
      }

      Controls.Add(_commandTypeEditor);
      if (_queryControlGroup != null)
      {
        Controls.Add(_queryControlGroup);
      }
      else
      {
        Controls.Add(_commandTextEditor);
      }

      Controls.Add(_timeoutEditor);

      // For JSON sources, moving focus from the editor to the design control does not raise the
      // editor's Validating event. A JSON query is therefore not validated just because the user
      // clicked Design.
      if (string.Equals(_dataSource.ConnectionProperties.DataProvider, "JSON", StringComparison.InvariantCultureIgnoreCase))
      {
        _queryToolbar.DesignItem.Control.CausesValidation = false;
      }

      InitializeInitialValues();
    }

    /// <summary>
    /// Resolves the provider through RefereneDataSourceHelper; a missing connection gives an empty
    /// name and the default tooltip. Matching ignores case, so "json" picks the JSON tip.
    /// </summary>
    private string GetDesignerTooltip()
    {
        var propertyService = ServiceProviderExtension.GetService<ResourceLocator>(ServiceProvider);
        var queryProvider = RefereneDataSourceHelper.GetConnectionProperties(_dataSource, propertyService)?.DataProvider ?? string.Empty;
      if (string.Equals(queryProvider, "JSON", StringComparison.InvariantCultureIgnoreCase))
      {
        return Resources.CommonResources.TipEditWithJsonDesigner;
      }

      if (string.Equals(queryProvider, "XML", StringComparison.InvariantCultureIgnoreCase))
      {
        return Resources.CommonResources.TipEditWithXmlDesigner;
      }

      return Resources.CommonResources.TipEditWithQueryDesigner;
    }

    /// <summary>
    /// The old text is set before the editor text, so the TextChanged this assignment raises sees
    /// no change. The Validate item is then disabled outright, and only after the command type is
    /// normalised is the page marked initialised.
    /// </summary>
    private void InitializeInitialValues()
    {
      if (_queryEditor != null) 
      {
        _oldQueryText = ExpressionConverter.ConvertTo(DataSet.Query.CommandText, typeof(string)) as string;
        _queryEditor.Text = _oldQueryText;
      }
      if (_queryToolbar != null)
      {
        _queryToolbar.ValidateItem.Enabled = false;
      }
      ResetCommandType();
      SetVqdDesignButtonVisibility();
      _initialized = true;
    }

    /// <summary>
    /// Unhooks the editor, custom editor and toolbar handlers that this page attached before the
    /// base class disposes the controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && _queryEditor != null)
      {
        _queryEditor.TextChanged -= _queryEditor_TextChanged;
        _queryEditor.Validating -= _queryEditor_Validating;
        _queryEditor.Validated -= _queryEditor_Validated;
      }
      if (disposing && _commandTextEditor != null)
      {
        _commandTextEditor.Validating -= _commandTextEditor_Validating;
        _commandTextEditor.Validated -= _commandTextEditor_Validated;
      }
      if (disposing && _queryToolbar != null)
      {
        _queryToolbar.ItemCommand -= _queryToolbar_ItemCommand;
        _queryToolbar.Validated -= _queryToolbar_Validated;
      }

      base.Dispose(disposing);
    }

    private void _commandTypeEditor_ValueChanged(object sender, EventArgs e)
    {
      SetVqdDesignButtonVisibility();
    }

    /// <summary>
    /// The design button is shown only for the Text command type; a value of StoredProcedure or
    /// TableDirect hides it.
    /// </summary>
    private void SetVqdDesignButtonVisibility()
    {
      var commandType = (QueryCommandType)_commandTypeEditor.ComponentProperty.GetValue();
      if (_queryToolbar != null)
      {
        _queryToolbar.DesignButtonVisible = (commandType == QueryCommandType.Text);
      }
    }

    /// <summary>
    /// Normalises the command type using exact, case-sensitive provider names. For example,
    /// TableDirect with provider "SQL" becomes Text. JSON and XML always become Text. Writing the
    /// editor's Value raises ValueChanged, which updates the design button.
    /// </summary>
    private void ResetCommandType()
    {
      var commandType = (QueryCommandType)_commandTypeEditor.ComponentProperty.GetValue();

      var dataSource = DataSource;
      var provider = dataSource.ConnectionProperties.DataProvider;
      if (commandType == QueryCommandType.TableDirect && provider != "OLEDB")
      {
        commandType = QueryCommandType.Text;
        _commandTypeEditor.Value = commandType;
      }

      if (provider == "JSON" || provider == "XML")
      {
        commandType = QueryCommandType.Text;
        _commandTypeEditor.Value = commandType;
      }
    }

    /// <summary>
    /// Commits the editor text when the toolbar loses focus after validating.
    /// </summary>
    private void _queryToolbar_Validated(object sender, EventArgs e)
    {
      UpdateDataSetCommandTextFromUI();
    }

    /// <summary>
    /// Dispatches by toolbar item. The designer call runs inside a ComponentUpdate for the report's
    /// ReportParameters property, because the designer can add report parameters.
    /// </summary>
    private void _queryToolbar_ItemCommand(ToolbarEx sender, ToolbarEx.ItemCommandArgs e)
    {
      if (e.Item == _queryToolbar.DesignItem)
      {
        var prop = TypeDescriptor.GetProperties(_report)["ReportParameters"];
        using (new ComponentUpdate(_report, prop))
          OpenQueryDesigner();
      }
      else if (e.Item == _queryToolbar.BuildExpressionItem)
      {
        ShowExpressionBuilderDialog();
      }
      else if (e.Item == _queryToolbar.ValidateItem)
      {
        ValidateQueryAndGetSchema();
      }
    }

    /// <summary>
    /// XML is handled first and on its own path, with its own error handling. For other providers,
    /// any exception thrown before the designer opens is shown in a message box owned by the active
    /// form, or by this page when there is none.
    /// </summary>
    private void OpenQueryDesigner()
    {
      var propertyService = ServiceProviderExtension.GetService<ResourceLocator>(ServiceProvider);
        var queryProvider = RefereneDataSourceHelper.GetConnectionProperties(DataSource, propertyService)?.DataProvider ?? "";
      if (queryProvider == "XML")
      {
        OpenXmlQueryDesigner();
        return;
      }

      var owner = Form.ActiveForm ?? (Control)this;

      try
      {
        // The designers work on a detached copy, so the live data set changes only when
        // UpdateDataSetCommandTextFromUI runs.
        var dataSet = GetCurrentDataSetCopy();
        // Applies the designer's result to the working copy and the UI; an unchanged expression
        // returns early so no renvozoation or property write happens.
        Action<string> setCommandText = s => Invoke((MethodInvoker)(() =>
        {
          // Falls back to ExpressionInfo.FromString when the converter does not produce an
          // ExpressionInfo, so every designer result becomes an expression.
          var expression = ExpressionConverter.ConvertFrom(s) as ExpressionInfo ?? ExpressionInfo.FromString(s);
          if (dataSet.Query.CommandText == expression)
            return;

          dataSet.Query.CommandText = expression;
          _setCommandText(s, dataSet.Query.QueryParameters.Cast<QueryParameter>().ToList());

          // An empty result skips validation but is still committed to the data set by the next
          // call.
          if (!string.IsNullOrEmpty(s))
          {
            ValidateQueryAndGetSchema();
          }
          UpdateDataSetCommandTextFromUI();
        }));

        var credentials = CredentialsResolver.GetCredentials(ServiceProvider, DataSource, this);

        if (queryProvider == "JSON")
        {
          OpenJsonQueryDesigner(dataSet, credentials, setCommandText);
        }
        else
        {
          OpenDefaultQueryDesigner(dataSet, credentials, setCommandText, owner);
        }
      }
      catch (Exception e)
      {
        MessageBox.Show(owner, e.Message);
      }
    }

    /// <summary>
    /// Shows nothing when no IUIService is available. On OK the query is applied first. Each extra
    /// path in Queryes then becomes a separate data set on the same source, but only when the
    /// explorer model is a DdrExplorerModel.
    /// </summary>
    private void OpenJsonQueryDesigner(IDataSet dataSet, Credentials credentials, Action<string> setCommandText)
    {
      var queryForm = new JsonQueryDesignerForm(DataSource, _schemaProvider, credentials, _serviceProvider)
      {
        Text = DesignerResources.GetString(DesignerResources.ResourceKey.QueryDesignerTitleJson),
        Query = (string) dataSet.Query.CommandText,

      };


      queryForm.StartPosition = FormStartPosition.CenterParent;
      if (!(ServiceProvider.GetService(typeof(IUIService)) is IUIService uiService))
      {
        return;
      }

      if (uiService.ShowDialog((Form)queryForm) == DialogResult.OK)
      {
        setCommandText(queryForm.Query);
        if (queryForm.Queryes.Any())
        {
          if (_serviceProvider.GetService(typeof(Design.ReportExplorer.IReportExplorerModel)) is Design.ReportExplorer.DdrExplorerModel reportExplorer)
          {
            foreach (var importedPath in queryForm.Queryes)
            {
              reportExplorer.AddDataSet(DataSource, importedPath, credentials);
            }
          }
        }
      }
    }

    /// <summary>
    /// Hides the design button while the schema loads, so the designer cannot be opened a second
    /// time meanwhile.
    /// </summary>
    private void TurnWaitStateOn()
    {
      Cursor = Cursors.WaitCursor;
      _queryToolbar.ShowWaitImage(true);
      _queryToolbar.DesignButtonVisible = false;
    }

    /// <summary>
    /// Restores the design button as visible whatever its state was before TurnWaitStateOn.
    /// </summary>
    private void TurnWaitStateOff()
    {
      _queryToolbar.ShowWaitImage(false);
      _queryToolbar.DesignButtonVisible = true;
      Cursor = Cursors.Default;
    }

    /// <summary>
    /// Loads the schema on a thread-pool task so the UI stays responsive. The validator returns
    /// null on success or an error string. On an error it shows the string and returns without
    /// building the host or opening the designer.
    /// </summary>
    private async void OpenDefaultQueryDesigner(
      IDataSet dataSet, 
      Credentials credentials, 
      Action<string> setCommandText, 
      Control owner)
    {
      var schemaProvider = ServiceProvider.GetService<IDataSourceSchemaProvider>();
        var hostBuilder = new QueryDesignerHostBuilder(DataSource, credentials, ServiceProvider, null, schemaProvider);

      TurnWaitStateOn();

      var schemaValidationResult = await Task.Run(() => GetSchemaValidator.Validate(() => hostBuilder.ObtainSchema()));

      TurnWaitStateOff();

      if (schemaValidationResult != null)
      {
        MessageBox.Show(
          owner,
          schemaValidationResult,
          DesignerResources.GetString(DesignerResources.ResourceKey.InternalError),
          MessageBoxButtons.OK,
          MessageBoxIcon.Error);
        return;
      }

      // The host is built only after ObtainSchema succeeded inside the validator.
      _queryHost = (IQueryDesignerHostInternal)hostBuilder.Build();

      var qa = typeof(QueryDesignerHttpHandler).Assembly;

      // The dialog starts from the editor's current text, not the stored data set text, together
      // with the copy's query parameters converted to the designer's form.
      var dlg = new QueryDesignerDialog(_queryHost, qa)
      {
        Query = ExpressionConverter.ConvertTo(GetCurrentCommandText(), typeof(string)) as string ?? string.Empty,
        Parameters = dataSet.Query.QueryParameters.ConvertToParametersInfo()
      };

      if (dlg.ShowDialog(owner, true) == DialogResult.OK)
      {
        // Parameters from the designer are merged into the report before the text is set, so the
        // renvozoation that follows sees them.
        var adapter = new PageParametersAdapter(_report, AddParameterToReportMethod);
        // The adapter adds any missing report parameters through AddParameterToReportMethod, using
        // the host's dialect, before setCommandText runs.
        adapter.EnsureParameters(dlg.Parameters, dataSet, _queryHost.Dialect);

        setCommandText(dlg.Query);
      }
    }

    /// <summary>
    /// Returns silently when the connection cannot be resolved or its connect string is an
    /// expression, since the schema is read from a constant connection.
    /// </summary>
    private void OpenXmlQueryDesigner()
    {
      var propertyService = ServiceProviderExtension.GetService<ResourceLocator>(ServiceProvider);
      var connectionProperties = RefereneDataSourceHelper.GetConnectionProperties(DataSource, propertyService);
      if (connectionProperties == null || !connectionProperties.ConnectString.IsConstant)
      {
        return;
      }

      var dataSet = GetCurrentDataSetCopy();
      // Same apply logic as OpenQueryDesigner but without validation inside; validation runs after
      // the dialog closes with OK.
      Action<string> setCommandText = s => Invoke((MethodInvoker) (() =>
      {
          var expression = ExpressionConverter.ConvertFrom(s) as ExpressionInfo ?? ExpressionInfo.FromString(s);
          if (dataSet.Query.CommandText == expression)
            return;

          dataSet.Query.CommandText = expression;
          _setCommandText(s, dataSet.Query.QueryParameters.ToList());

        UpdateDataSetCommandTextFromUI();
      }));

      DataSchema dataSchema;
      try
      {
        // Reads the schema synchronously on the UI thread. The catch blocks go from most to least
        // specific: malformed XML, then web or I/O failures reported as "not accessible", then any
        // other exception with its own message.
        dataSchema = _schemaProvider.GetSchema(DataSource, CredentialsResolver.GetCredentials(ServiceProvider, DataSource, this));
      }
      catch (XmlException)
      {
        ArMessageBox.Show(
          this,
          string.Format(Resources.CommonResources.InvalidXmlAction, DataSource.Name),
          string.Format(Resources.CommonResources.InvalidXmlReason, DataSource.Name),
          Resources.CommonResources.QueryBuilder,
          MessageBoxIcon.Exclamation);
        return;
      }
      catch (WebException)
      {
        ArMessageBox.Show(
          this,
          string.Format(Resources.CommonResources.XmlIsNotAccissibleAction, DataSource.Name),
          string.Format(Resources.CommonResources.XmlIsNotAccessibleReason, DataSource.Name),
          Resources.CommonResources.QueryBuilder,
          MessageBoxIcon.Exclamation);
        return;
      }
      catch (IOException)
      {
        ArMessageBox.Show(
          this,
          string.Format(Resources.CommonResources.XmlIsNotAccissibleAction, DataSource.Name),
          string.Format(Resources.CommonResources.XmlIsNotAccessibleReason, DataSource.Name),
          Resources.CommonResources.QueryBuilder,
          MessageBoxIcon.Exclamation);
        return;
      }
      catch (Exception e)
      {
        ArMessageBox.Show(
          this,
          e.Message,
          Resources.CommonResources.ErrorCaption,
          Resources.CommonResources.ErrorCaption,
          MessageBoxIcon.Error);
        return;
      }

      var queryForm = new XmlQueryDesignerForm(dataSchema)
      {
        Text = DesignerResources.GetString(DesignerResources.ResourceKey.QueryDesignerTitleXml),
        Query = (string) dataSet.Query.CommandText,
      };
      // Shown modally without an explicit owner. On OK the text is applied, then validated, even
      // when it is unchanged.
      if (queryForm.ShowDialog() == DialogResult.OK)
      {
        setCommandText(queryForm.Query);
        ValidateQueryAndGetSchema();
      }
    }

    /// <summary>
    /// Callback for PageParametersAdapter. Off the UI thread it re-posts itself with BeginInvoke,
    /// so the add can finish after EnsureParameters returns. Each add is wrapped in a
    /// ComponentUpdate for ReportParameters.
    /// </summary>
    void AddParameterToReportMethod(Report report, ReportParameter reportParameter)
    {
        if(InvokeRequired)
        {
            BeginInvoke((Action)(() => AddParameterToReportMethod(report, reportParameter)));
            return;
        }
        var prop = TypeDescriptor.GetProperties(report)["ReportParameters"];
        using (new ComponentUpdate(report, prop))
            report.ReportParameters.Add(reportParameter);
    }

    /// <summary>
    /// Requires an IDesignerHost and returns quietly without one. The dialog goes through
    /// IUIService when available and otherwise is owned by this page. Cancelling leaves both
    /// editors and the data set untouched.
    /// </summary>
    private void ShowExpressionBuilderDialog()
    {
      if (!(ServiceProvider.GetService(typeof(IDesignerHost)) is IDesignerHost host))
      {
        return;
      }

      var form = new ExpressionForm(host) {Expression = (string) GetCurrentCommandText(), StartPosition = FormStartPosition.CenterParent};
      var uiService = host.GetService(typeof(IUIService)) as IUIService;
      var dialogResult = uiService != null
        ? uiService.ShowDialog(form)
        : form.ShowDialog(this);
      if (dialogResult != DialogResult.OK)
      {
        return;
      }

      if (_queryEditor != null)
      {
        // Setting Text raises TextChanged, which enables Validate only if the text differs.
        // ValidateQueryAndGetSchema then skips the schema round trip when the expression did not
        // change.
        _queryEditor.Text = form.Expression;
      }
      else
      {
        _commandTextEditor.ValueAsExpression = (ExpressionInfo)form.Expression;
      }

      if (_queryEditor != null && !string.IsNullOrEmpty(_queryEditor.Text))
      {
        ValidateQueryAndGetSchema();
      }
      UpdateDataSetCommandTextFromUI();
    }

    /// <summary>
    /// Empty text is not validated. e.Cancel follows the validation result, which is true only when
    /// the provider is unavailable. It is not set when focus moves to a Cancel button, so the
    /// dialog can still close. Exceptions are shown instead of cancelling, and the cursor is reset
    /// because validation may have left it as a wait cursor.
    /// </summary>
    private void _queryEditor_Validating(object sender, CancelEventArgs e)
    {
      if (string.IsNullOrEmpty(_queryEditor.Text))
      {
        return;
      }

      try
      {
        var validationResult = ValidateQueryAndGetSchema();
        if (!(FindForm()?.ActiveControl is Button activeButton) ||
            activeButton.DialogResult != DialogResult.Cancel)
        {
          e.Cancel = validationResult;
        }
      }
      catch (Exception ee)
      {
        var uiService = ServiceProviderExtension.GetService<IUIService>(ServiceProvider);
        var messageForm = new ArMessageBox(ee.Message, Resources.CommonResources.ErrorValidateQuery,
          Resources.CommonResources.ValidateQueryErrorTitle, MessageBoxIcon.Error);
        if (uiService != null)
        {
          uiService.ShowDialog(messageForm);
        }
        else
        {
          messageForm.ShowDialog(this);
        }

        Cursor = Cursors.Default;
      }
    }

    private void _queryEditor_Validated(object sender, EventArgs e)
    {
      UpdateDataSetCommandTextFromUI();
    }

    /// <summary>
    /// Restores the normal content background. Validate is enabled only for non-empty text that
    /// differs from the previous text; clearing the box disables it.
    /// </summary>
    private void _queryEditor_TextChanged(object sender, EventArgs e)
    {
      _queryEditor.BackColor = ControlRendering.Colors.Content;
      if (_queryToolbar != null)
      {
        var text = _queryEditor.Text;
        _queryToolbar.ValidateItem.Enabled = (!string.IsNullOrEmpty(text) && _oldQueryText != text);
        _oldQueryText = text;
      }
    }

    /// <summary>
    /// Handles Ctrl+A in the multiline editor by selecting all of its text.
    /// </summary>
    private void _queryEditor_KeyDown(object sender, KeyEventArgs keyEventArgs)
    {
      if (keyEventArgs.Control && keyEventArgs.KeyCode == Keys.A)
      {
        _queryEditor.SelectAll();
      }
    }

    /// <summary>
    /// Unlike the text box handler, this runs even for an empty value and has no exception
    /// handling.
    /// </summary>
    private void _commandTextEditor_Validating(object sender, CancelEventArgs e)
    {
      var validationResult = ValidateQueryAndGetSchema();
      if (!(FindForm()?.ActiveControl is Button activeButton) ||
          activeButton.DialogResult != DialogResult.Cancel)
      {
        e.Cancel = validationResult;
      }
    }

    private void _commandTextEditor_Validated(object sender, EventArgs e)
    {
      UpdateDataSetCommandTextFromUI();
    }

    /// <summary>
    /// Returns true, meaning cancel the focus change, only when the schema provider or data
    /// provider is unavailable. It returns false in every other case, including after a query
    /// validates as invalid, so warnings never trap focus.
    /// </summary>
    private bool ValidateQueryAndGetSchema()
    {
      if (!_initialized)
      {
        return false;
      }

      var validationKind = MessageKind.None;
      var validationMessage = string.Empty;

      if (_schemaProvider == null ||
          !DataSourceExtensions.IsSupportedDataProvider(DataSource, ServiceProvider))
      {
        validationKind = MessageKind.Error;
        validationMessage = Resources.DataSetSmartPanel.DataProvider_not_available;
      }

      UserMessage message;
      if (_queryEditor != null)
      {
          var queryInfo = ExpressionConverter.ConvertFrom(_queryEditor.Text) as ExpressionInfo;
        // A constant expression is replaced by its evaluated string in the editor; this raises
        // TextChanged, which re-evaluates the Validate item.
        if (queryInfo.IsConstant)
          _queryEditor.Text = EvaluateExpressionAsString(queryInfo);

        message = new UserMessage(validationKind, validationMessage, _queryEditor, true);
      }
      else
      {
        message = new UserMessage(validationKind, validationMessage, _commandTextEditor, true);
      }

      // The message is set even when it is empty, which clears an earlier error on the editor.
      if (IsHandleCreated && !IsDisposed)
      {
        Invoke((MethodInvoker) (() =>
        {
          UserMessageProvider.SetMessage(message);
        }));
      }

      if (validationKind != MessageKind.None)
      {
        return true;
      }

      if (_queryToolbar != null)
      {
        // When Validate was already disabled, the text is unchanged since the last check and no
        // work is done. Otherwise the flag is cleared so the same text is not validated twice.
        var designButtonIsDisabled = !_queryToolbar.ValidateItem.Enabled;
        _queryToolbar.ValidateItem.Enabled = false;
        if (designButtonIsDisabled)
        {
          return false;
        }
      }

      Cursor = Cursors.WaitCursor;

      var credentials = CredentialsResolver.GetCredentials(ServiceProvider, DataSource, this);

      // Get SmartPanel parameters from the datasource, and update them with the query ones if needed
      var dataParams = _schemaProvider.GetParameters(DataSource, GetCurrentDataSetCopy(), credentials);
      if (ParametersPage != null)
      {
        ParametersPage.AddDataParameters(dataParams);
      }

      Cursor = Cursors.Default;

      // Inside the callback every UI change goes through Invoke. The design item is hidden during
      // validation and restored only when the connect string is not an expression and the source
      // supports the visual designer.
      using (var form = new WaitForm(() =>
      {
        Invoke((MethodInvoker)(() =>
        {
          Cursor = Cursors.WaitCursor;
          if (_queryToolbar != null)
          {
            _queryToolbar.DesignItem.Visible = false;
          }
        }));

        var queryValidation = _schemaProvider.ValidateQuery(DataSource, GetCurrentDataSetCopy(), credentials);

        Invoke((MethodInvoker)(() =>
        {
          HandleQueryValidationResults(queryValidation);
        }));

        // Fields are refreshed only for a Valid result; invalid, unsupported or unconnected
        // queries keep the existing fields.
        if (queryValidation.Result == QueryValidationResult.Valid)
        {
          var dataSet = GetCurrentDataSetCopy();
          PerformQueryUpdate(dataSet, credentials);
        }

        Invoke((MethodInvoker)(() =>
        {
          Cursor = Cursors.Default;
          if (_queryToolbar != null)
          {
            _queryToolbar.DesignItem.Visible = !DataSource.ConnectionProperties.ConnectString.IsExpression && DataSource.IsVqdSupported(ServiceProvider);
          }
        }));
      }))
      {
        form.SetVisibleIcon(false);
        form.ShowDialog(this);
      }

      return false;
    }

    /// <summary>
    /// A null schema gives an empty field list, so the fields page still loads. Calculated fields,
    /// meaning fields with an empty DataField, are appended from the live data set afterwards and
    /// therefore survive every refresh.
    /// </summary>
    private void PerformQueryUpdate(IDataSet dataSet, Credentials credentials)
    {
      var schemaView = _schemaProvider.GetSchema(DataSource, dataSet, credentials);
      var dbFields = Utils.GetFieldsFromSchema(schemaView?.Fields ?? new ReadOnlyCollection<ISchemaField>(new List<ISchemaField>()));

      if (DataSource.ConnectionProperties.DataProvider == "JSON")
      {
        // Generate unique field name based on provided name
        var fieldNames = new HashSet<string>();

        dbFields.ForEach(
          x =>
          {
            // JSON field names are shortened to the Name of the last element returned by
            // SmartSplit. Clashes with earlier names or with calculated fields get a counter: two
            // fields with base name "id" become "id" and "id1". If a calculated field "id" exists,
            // they become "id1" and "id2" instead.
            var baseName = Utils.SmartSplit(x.Name).Last().Name;
            var fieldName = baseName;
            // find a name that's not in the dataset yet
            int i = 0;
            while (fieldNames.Contains(fieldName) ||
              DataSet.Fields.Any(f => string.IsNullOrEmpty(f.DataField) && f.Name == fieldName))
            {
              ++i;
              fieldName = string.Format("{0}{1}", baseName, i);
            }

            x.Name = fieldName;
            fieldNames.Add(fieldName);
          }
        );
      }

      // All the calculated fields - we add them from current dataset
      foreach (var field in DataSet.Fields.Where(f => string.IsNullOrEmpty(f.DataField)))
      {
        dbFields.Add(field);
      }

      if (FieldsPage != null)
      {
        Invoke((MethodInvoker)(() =>
        {
          FieldsPage.LoadFields(dbFields);
        }));
      }
    }

    /// <summary>
    /// Invalid and NotSupported both produce a warning with the validator's message.
    /// NoDataSourceConnection and Valid produce an empty message, which clears earlier warnings.
    /// The message is applied only when this page is active and its handle is alive.
    /// </summary>
    private void HandleQueryValidationResults(QueryValidation queryValidation)
    {
      var validationKind = MessageKind.None;
      var validationMessage = string.Empty;
      if (queryValidation.Result == QueryValidationResult.Invalid)
      {
        validationKind = MessageKind.Warning;
        validationMessage = queryValidation.Message;
      }
      else if (queryValidation.Result == QueryValidationResult.NotSupported)
      {
        validationKind = MessageKind.Warning;
        validationMessage = queryValidation.Message;
      }
      else if (queryValidation.Result == QueryValidationResult.NoDataSourceConnection)
      {
        validationKind = MessageKind.None;
        validationMessage = string.Empty;
      }

      UserMessage message;
      if (_queryEditor != null)
      {
        message = new UserMessage(validationKind, validationMessage, _queryEditor, true);
      }
      else
      {
        message = new UserMessage(validationKind, validationMessage, _commandTextEditor, true);
      }

      if (IsHandleCreated && !IsDisposed && IsActive)
      {
        Invoke((MethodInvoker)(() =>
        {
          UserMessageProvider.SetMessage(message);
        }));

        var updateSmartPanelControl = UserMessageProvider as SmartPanelControl;
        // When the message provider is a SmartPanelControl, its toolbar state is told whether a
        // message is now shown.
        updateSmartPanelControl?.UpdateToolbarState(message.Kind != MessageKind.None);
      }
    }

    /// <summary>
    /// Reads whichever editor exists; in the text-box case the string is parsed by the shared
    /// converter.
    /// </summary>
    private ExpressionInfo GetCurrentCommandText()
    {
      if (_queryEditor == null)
      {
        return _commandTextEditor.ValueAsExpression;
      }

      return ExpressionConverter.ConvertFrom(_queryEditor.Text) as ExpressionInfo;
    }

    /// <summary>
    /// The only place the live data set's CommandText is written; it goes through a
    /// ComponentProperty rather than assigning DataSet.Query.CommandText directly.
    /// </summary>
    private void UpdateDataSetCommandTextFromUI()
    {
      ComponentProperty.Create(DataSet, CommandTextPropertyName).SetValue(GetCurrentCommandText());
    }

    /// <summary>
    /// Builds a new data set carrying the editor's current text and the live query's type, source
    /// name, timeout and parameters, plus its name and collation settings. Fields are not included.
    /// </summary>
    private IDataSet GetCurrentDataSetCopy()
    {
      var query = new Query
      {
        CommandText =  GetCurrentCommandText(),
        CommandType = DataSet.Query.CommandType,
        DataSourceName = DataSet.Query.DataSourceName,
        Timeout = DataSet.Query.Timeout,
      };

      foreach (var param in DataSet.Query.QueryParameters)
        query.QueryParameters.Add(param);

      var dataset = new GrapeCity.QuaveRen.PageReportModel.DataSet
      {
        Name = DataSet.Name,
        CaseSensitivity = DataSet.CaseSensitivity,
        Collation = DataSet.Collation,
        AccentSensitivity = DataSet.AccentSensitivity,
        KanatypeSensitivity = DataSet.KanatypeSensitivity,
        WidthSensitivity = DataSet.WidthSensitivity,
        Query = query,
      };

      return dataset;
    }

    /// <summary>
    /// Returns an empty string and traces an error when no evaluator service exists. A null
    /// evaluation result also gives an empty string through Convert.ToString.
    /// </summary>
    protected string EvaluateExpressionAsString(ExpressionInfo expression)
    {
      if (!(_serviceProvider.GetService(typeof(IExpressionEvaluatorService)) is IExpressionEvaluatorService evaluatorService))
      {
        Trace.TraceError("IExpressionEvaluatorService is not available.");
        return "";
      }

      return Convert.ToString(evaluatorService.Evaluate(expression));
    }

      /// <summary>
      /// Help context for this page of the smart panel.
      /// </summary>
      public override Guid UserContext
      {
          get
          {
              return SmartPanelHelpConstants.DatasetSPQueryContext;
          }
      }
  }
}
