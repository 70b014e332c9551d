using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;


  /// <summary>
  /// The Report component automatically added to new reports. The Report items collection
  /// on the PageHeader, Body and PageFooter encapsulate the report layout.
  /// Data sets and data sources are shared acroos the report and child items.
  /// The report implements one-to-many relationships between its data sets and its report items.
  /// </summary>
  [ToolboxItem(false)]
  public sealed partial class Report : ReportComponent, IReportComponentContainer, IValidateable
  {
    /// <summary>
    /// Creates a report with an empty body.
    /// </summary>
    public Report()
    {
      // The body exists from the start, so Validate finds no missing body on a new report, but
      // IsFixedPageReport still reads Body directly and throws if Body is later set to null.
      _body = new Body { Parent = this };
      DocumentMap = new DocumentMap();
      // Page numbering starts at 1 unless a caller changes it.
      StartPageNumber = 1;
      Layers = new LayerCollection(this);
    }

    /// <summary>
    /// Saves the report definition to a file through a page report holding it (the import program
    /// saves the Excel importer's reports this way).
    /// </summary>
    public void Save(System.IO.FileInfo file)
    {
      new PageReport(this).Save(file);
    }

    // Report Properties
    #region Properties

    string _name = "";
    /// <summary>
    /// The name of the report used with report server
    /// </summary> 
    public string Name
    {
      get { return _name; }
      set
      {
        // Null is stored as an empty string, so the getter never returns null; the other string
        // properties here do the same.
        if (value == null)
          value = "";
        _name = value;
      }
    }

    string _description = "";
    /// <summary>
    /// Textual description of the report
    /// </summary>
    public string Description
    {
      get { return _description; }
      set
      {
        if (value == null)
          value = "";
        _description = value;
      }
    }

    string _author = "";
    /// <summary>
    /// Report author
    /// </summary>
    public string Author
    {
      get { return _author; }
      set
      {
        if (value == null)
          value = "";
        _author = value;
      }
    }

    int _autoRefresh;
    /// <summary>
    /// Minutes between refreshes of the client. Default is 0.
    /// When 0, no auto refresh is done.
    /// </summary>
    [Browsable(false)]
    public int AutoRefresh
    {
      get { return _autoRefresh; }
      set
      {
        // The value is checked before it is stored, so a rejected value leaves the old one in
        // place.
        Validator2.ValidateInteger(value);
        _autoRefresh = value;
      }
    }


    /// <summary>
    /// Provides information about document map, which helps the viewer build a hierarchical tree 
    /// that can be used to navigate the report rendered to paginated formats
    /// </summary>
    public DocumentMap DocumentMap { get; private set; }

    readonly DataSourceCollection _dataSources = new DataSourceCollection();
    readonly DataSetCollection _dataSets = new DataSetCollection();

    /// <summary>
    /// Report data sources. Returns the collection of data sources houses by the report.
    /// Data sources can be shared by multiple data sets.
    /// </summary>
    public DataSourceCollection DataSources
    {
      get { return _dataSources; }
    }
    /// <summary>
    /// Collection of one or more data sets.  Shared across the report.
    /// </summary>
    public DataSetCollection DataSets
    {
      get { return _dataSets; }
    }

    Body _body;
    /// <summary>
    /// Report body
    /// </summary>
    public Body Body
    {
      get { return _body; }
      set
      {
        _body = value;
        if (_body != null)
          _body.Parent = this;
      }
    }
    readonly ReportParameterCollection _reportParameters = new ReportParameterCollection();
    /// <summary>
    /// Report parameters
    /// </summary>
    public ReportParameterCollection ReportParameters
    {
      get { return _reportParameters; }
    }

    
    Custom _custom = new Custom();
    /// <summary>
    /// Custom information
    /// </summary>
    public Custom Custom
    {
      get { return _custom; }
      set { _custom = value; }
    }

    CustomPropertyDefinitionCollection _customProperties;
    /// <summary>
    /// Custom report properties that can be exposed to host application.
    /// </summary>
    public CustomPropertyDefinitionCollection CustomProperties
    {
      // The collection is created on first access, so this getter never returns null;
      // MasterReport, IsMaster and PaperOrientation all read and write through it.
      get { return _customProperties ?? (_customProperties = new CustomPropertyDefinitionCollection()); }
    }

    Length _width;
    /// <summary>
    /// Important.  Width must be specified correctly if you want to render to Fixed Page formats (PDF, TIFF).
    /// </summary>
    public Length Width
    {
      get { return _width; }
      set
      {
        // ValidateLength runs before the assignment, so a failed check leaves the previous width
        // unchanged.
        Validator2.ValidateLength(value);   // throws an exception when wrong
        _width = value;
      }
    }

    string _code = "";
    /// <summary>
    /// VB.Net source
    /// </summary>
    public string Code
    {
      get { return _code; }
      set
      {
        if (value == null)
          value = "";
        _code = value;
      }
    }
    PageHeaderFooter _pageHeader;
    /// <summary>
    /// Report page header
    /// </summary>
    public PageHeaderFooter PageHeader
    {
      get { return _pageHeader; }
      set
      {
        _pageHeader = value;
        if (_pageHeader != null)
          _pageHeader.Parent = this;
      }
    }
    PageHeaderFooter _pageFooter;
    /// <summary>
    /// Report page footer
    /// </summary>
    public PageHeaderFooter PageFooter
    {
      get { return _pageFooter; }
      set
      {
        _pageFooter = value;
        if (_pageFooter != null)
          _pageFooter.Parent = this;
      }
    }

    Length _pageHeight;
    /// <summary>
    /// Models the Height attribute on the Report element in RDL.  
    /// PageHeight applies to PageHeader and PageFooter elements.
    /// </summary>
    public Length PageHeight
    {
      get { return _pageHeight; }
      set
      {
          Validator2.ValidateLength(value);
          _pageHeight = value;
          // A fixed page report keeps the body height equal to the page height, so a change here
          // also resizes the body.
          if (IsFixedPageReport)
              Body.Height = value;
      }
    }
    Length _pageWidth;
    /// <summary>
    /// Models the Width attribute on the Report element in RDL.  
    /// PageWidth applies to PageHeader, Body and PageFooter elements
    /// </summary>
    public Length PageWidth
    {
      get { return _pageWidth; }
        set
        {
            Validator2.ValidateLength(value);
            _pageWidth = value;
            // A fixed page report keeps the report width equal to the page width, so this setter
            // also goes through the Width validation.
            if (IsFixedPageReport)
                Width = value;
        }
    }
    Length _leftMargin;
    /// <summary>
    /// Left margin of the page
    /// </summary>
    public Length LeftMargin
    {
      get { return _leftMargin; }
      set { Validator2.ValidateLength(value); _leftMargin = value; }
    }
    Length _rightMargin;
    /// <summary>
    /// Rigth margin of the page
    /// </summary>
    public Length RightMargin
    {
      get { return _rightMargin; }
      set { Validator2.ValidateLength(value); _rightMargin = value; }
    }
    Length _topMargin;
    /// <summary>
    /// Top margin of the page
    /// </summary>
    public Length TopMargin
    {
      get { return _topMargin; }
      set { Validator2.ValidateLength(value); _topMargin = value; }
    }
    Length _bottomMargin;
    /// <summary>
    /// Bottom margin of the page
    /// </summary>
    public Length BottomMargin
    {
      get { return _bottomMargin; }
      set { Validator2.ValidateLength(value); _bottomMargin = value; }
    }
    readonly EmbeddedImageCollection _embeddedImages = new EmbeddedImageCollection();
    /// <summary>
    /// Collection of images stored as part of the report
    /// </summary>
    public EmbeddedImageCollection EmbeddedImages
    {
      get { return _embeddedImages; }
    }
    /// <summary>
    /// A collection of stylesheets stored as part of the report.
    /// </summary>
    [Browsable(false)]
    public List<EmbeddedStyleSheet> EmbeddedStyleSheets
    {
      get { return _embeddedStyleSheets; }
    }
    readonly List<EmbeddedStyleSheet> _embeddedStyleSheets = new List<EmbeddedStyleSheet>();

    private ExpressionInfo _language = ExpressionInfo.EmptyString;
    /// <summary>
    /// Default language for expressions.  Used if _not_ specified in a subordinate report item.
    /// </summary>
    public ExpressionInfo Language
    {
        get { return _language; }
        set { _language = value; }
    }
    readonly StringCollection _codeModules = new StringCollection();
    /// <summary>
    /// Collection of secondary code modules that are aggregated
    /// into the dynamic assembly.  Typically, these are assemblies.  
    /// Order of assemblies is _not_ important.
    /// </summary>
    public StringCollection CodeModules
    {
      get { return _codeModules; }
    }
    readonly CodeClassCollection _classes = new CodeClassCollection();
    /// <summary>
    /// Collection of classes to instantiate as part of the
    /// compiled report.  Typicallly these are dependent assemblies.
    /// The order of instantiation is not important.
    /// </summary>
    public CodeClassCollection Classes
    {
      get { return _classes; }
    }

    string _dataTransform = "";
    /// <summary>
    /// Semicolon separated list of XSLT files to apply to XML data sources
    /// </summary>
    public string DataTransform
    {
      get { return _dataTransform; }
      set
      {
        if (value == null)
          value = "";
        _dataTransform = value;
      }
    }

    string _dataSchema = "";
    /// <summary>
    /// Models the DataSchema element. 
    /// </summary>
    public string DataSchema
    {
      get { return _dataSchema; }
      set
      {
        if (value == null)
          value = "";
        _dataSchema = value;
      }
    }

    string _dataElementName = DataElementNameDefault;
    /// <summary>
    /// Models the DataElementName element from RDL. Specifies the non-default XML 
    /// element name for the Report element's data region XML.
    /// </summary>
    public string DataElementName
    {
      get { return _dataElementName; }
      set
      {
        if (value == null)
          value = "";
        _dataElementName = value;
      }
    }

    DataElementStyle _dataElementStyle = DataElementStyleDefault;
    /// <summary>
    /// Models the DataElementStyle attribute. Used to indicate whether to include the 
    /// outer element that contains the report's data XML.
    /// </summary>
    public DataElementStyle DataElementStyle
    {
      get { return _dataElementStyle; }
      set 
      {
        Validator2.ValidateEnum(value, typeof(DataElementStyle));
        _dataElementStyle = value; 
      }
    }

    const string DataElementNameDefault = "Report";
    const DataElementStyle DataElementStyleDefault = DataElementStyle.AttributeNormal;

    Length _interactiveHeight;
    /// <summary>
    /// Models the InteractiveHeight attribute.
    /// </summary>
    public Length InteractiveHeight
    {
      get
      {
        // An undefined or invalid stored value falls back to PageHeight, so the getter never
        // returns the undefined value.
        if (_interactiveHeight.IsUndefined || !_interactiveHeight.IsValid)
          return PageHeight;
        else
          return _interactiveHeight;
      }
      set
      {
        // The extra argument relaxes the check so that an undefined length can be stored, which
        // the getter then replaces with PageHeight.
        Validator2.ValidateLength(value, true);   // throws an exception when wrong
        _interactiveHeight = value;
      }
    }

    Length _interactiveWidth;
    /// <summary>
    /// Models the InteractiveWidth attribute.
    /// </summary>
    public Length InteractiveWidth
    {
      get
      {
        // An undefined or invalid stored value falls back to PageWidth.
        if (_interactiveWidth.IsUndefined || !_interactiveWidth.IsValid)
          return PageWidth;
        else
          return _interactiveWidth;
      }
      set
      {
        Validator2.ValidateLength(value, true);   // throws an exception when wrong
        _interactiveWidth = value;
      }
    }

    readonly LocalizationResourceCollection _localizationResources = new LocalizationResourceCollection();
    /// <summary>
    /// Models the ResourceDefinitions elements and associated subelements.
    /// </summary>
    public LocalizationResourceCollection LocalizationResources
    {
      get { return _localizationResources; }
    }

    /// <summary>
    /// Direct page number collation.  FPL option to improve
    /// print performance for large text reports.  Ignored for other report types.
    /// </summary>
    [FplOnly]
    public CollateBy CollateBy { get; set; }

    /// <summary>
    /// Controls consumption of whitespace directly in containing body without
    /// nesting.  Useful for writing VB allowing for statements using End If, etc in diffferent
    /// expressions.  HTML formatting does _not_ consume whitespace.
    /// </summary>
    public bool ConsumeContainerWhitespace { get; set; }

    internal bool ConsumeContainerWhitespaceDefaultValue;
    #endregion

    #region ComponentCollection implementation

    /// <summary>
    /// Encapsulates a collection of report items and their containers. Includes the body, page header and footer.
    /// </summary>
    public ReportComponentCollection Components
    {
      get
      {
        ArrayList components = new ArrayList();

        // Be sure to enumerate through all the containers and
        // then any report items on them.
        if (this._pageHeader != null)
        {
          // A container is listed if it still has a parent or holds items, in the order header,
          // body, footer.
          if (_pageHeader.Parent != null || _pageHeader.ReportItems.Count > 0)
            components.Add(_pageHeader);
        }

        if (_body != null)
        {
          if (_body.Parent != null || _body.ReportItems.Count > 0)
            components.Add(_body);
        }

        if (_pageFooter != null)
          if (_pageFooter.Parent != null || _pageFooter.ReportItems.Count > 0)
            components.Add(_pageFooter);
        // The result is a fresh array snapshot, so later changes to the containers do not show in
        // a collection already returned.
        return new ReportComponentCollection(
          (IReportComponent[])components.ToArray(typeof(IReportComponent)));
      }
    }
    #endregion

    #region ReportComponent Implementation

    /// <summary>
    /// A Report does not have a parent.  
    /// </summary>
    public override IReportComponentContainer Parent
    {
      
      // The getter always returns null and the setter discards its value, so the report is always
      // the root of the tree.
      get { return null; }      
      set { return; }           
    }
    #endregion

    #region IValidateable
    /// <summary>
    /// Validate based on the names and relationships already defined.
    /// DataSet.Name in DataSource.DataSetName collection;
    /// Report.DataSets collection to DataSource.DataSetName.
    /// </summary>
    /// <param name="context"></param>
    /// <returns></returns>
    public ValidationEntry[] Validate(ValidationContext context)
    {
      if (context == null)
        throw new ArgumentNullException("context");

      // The first pass adds the "Parameters" key and later passes overwrite it; the key is removed
      // after the loop so it does not leak into later validation.
      bool first = false;
      ArrayList entries = new ArrayList();
      // The report must have a body
      if (Body == null)
      {
        string s = string.Format(Resources.MissingRequiredElement,
          DataElementNameDefault, "Body");
        entries.Add(new ValidationEntry(Severity.Error, s,
          new InvalidOperationException(s), this));
      }

      StringCollection parameterNames = new StringCollection();
      // Parameters are validated in the order Sort() returns them, so each parameter sees only the
      // names that come before it in that order.
      foreach (ReportParameter rp in ReportParameters.Sort().Keys)
      {
        // names not duplicated
        if (parameterNames.Contains(rp.Name))
        {
          string s = string.Format(Resources.DuplicateReportParameterName,
              rp.Name);
          entries.Add(new ValidationEntry(Severity.Error, s,
            new InvalidOperationException(s), this));
        }
        // An empty name is never recorded, so two parameters with empty names are not reported as
        // duplicates here.
        if (!string.IsNullOrEmpty(rp.Name))
          parameterNames.Add(rp.Name);

        // Save the parameterNames collection
        if (!first)
        {
          // The shared collection is published before rp.Validate so the parameter can check
          // against the names seen so far.
          context.ContextualInformation.Add("Parameters", parameterNames);
          first = true;
        }
        else
          context.ContextualInformation["Parameters"] = parameterNames;

        entries.AddRange(rp.Validate(context));
      }
      context.ContextualInformation.Remove("Parameters");

      StringCollection DataSetNames = new StringCollection();

      // individual DataSets validate
      foreach (DataSet ds in DataSets)
      {
        DataSetNames.Add(ds.Name);
        if (ds.Query != null)
        {
          // The data source lookup is case-insensitive, and a null result is still stored when no
          // source matches the name.
          context.ContextualInformation.Add("DataSource", GetDataSourceByName(ds.Query.DataSourceName));
        }

        entries.AddRange(ds.Validate(context));

        // The key is removed after each data set so the next data set, or one without a query,
        // never sees a stale data source.
        if (context.ContextualInformation.Contains("DataSource"))
        {
          context.ContextualInformation.Remove("DataSource");
        }

        // Empty data set names skip the name check, and duplicate data set names are not reported
        // in this method.
        if (ds.Name.Length > 0 && ! context.NameValidator.ValidateName(ds.Name, NameType.DataSet))
        {
          string s = string.Format(Resources.InvalidDataSetName,
            ds.Name );
          entries.Add(new ValidationEntry(Severity.Error, s,
            new InvalidOperationException(s), this));
        }
      }

      // Add the data set names to the context
      if (context.ContextualInformation.Contains("DataSetNames"))
        context.ContextualInformation["DataSetNames"] = DataSetNames;
      else
        context.ContextualInformation.Add("DataSetNames", DataSetNames);

      // Contains is checked first because Add throws when the key is already present, for example
      // when the same context is reused.
      if (context.ContextualInformation.Contains("MultipleDataSets"))
        context.ContextualInformation["MultipleDataSets"] = (DataSets.Count > 1);
      else
        context.ContextualInformation.Add("MultipleDataSets", (DataSets.Count > 1));

      // All the data sources
      var sourceNames = new StringCollection();
      foreach (DataSource rds in DataSources)
      {      // ds validate
        entries.AddRange(rds.Validate(context));

        // No duplicate name
        if (rds.Name.Length > 0)
        {   // name length 0 is no validate
          // The duplicate check on data source names is case-sensitive, while GetDataSourceByName
          // matches without regard to case.
          if (sourceNames.Contains(rds.Name))
          {
            string s = string.Format(Resources.InvalidDataSourceName,
              rds.Name);
            entries.Add(new ValidationEntry(Severity.Error, s,
              new InvalidOperationException(s), this));
          }
          else
            sourceNames.Add(rds.Name);
        }
      }

      // now validate the language expression
      ReportValidationHelpers.AddExpressionWarning(Language, entries, context, "InvalidReportExpression",
      new object[] { Language.Expression, Name, "Language" }, this);

      // validate the code classes
      foreach (CodeClass cc in Classes)
      {
        entries.AddRange(cc.Validate(context));
      }

      // validate the embedded images
      foreach (EmbeddedImage ei in EmbeddedImages)
      {
        entries.AddRange(ei.Validate(context));
      }

      int occurrences = 0;
      foreach (EmbeddedStyleSheet ess in EmbeddedStyleSheets)
      {
        entries.AddRange(ess.Validate(context));
        var name = ess.Name;
        // Each style sheet that shares its name with another counts once, so occurrences is 2 for
        // two sheets named "a", but only one error entry is added in total.
        var list = EmbeddedStyleSheets.FindAll(x => x.Name == name);
        if (list.Count > 1)
        {
          ++occurrences;
        }
      }
      if (0 < occurrences)
      {
        var s = Resources.DuplicateEmbeddedStyleSheetNames;
        entries.Add(new ValidationEntry(Severity.Error, s, this));
      }

      entries.AddRange(Layers.Validate(context));

      return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
    }

    /// <summary>
    /// Returns the first match ignoring case, or null when no data source matches.
    /// </summary>
    DataSource GetDataSourceByName(string name)
    {
      foreach (var ds in DataSources)
      {
        if (string.Compare(ds.Name, name, ignoreCase: true) == 0)
        {
          return ds;
        }
      }
      return null;
    }
    #endregion

    #region MasterReport, IsReportMaster
    /// <summary>
    /// MasterReport is a report reference that specifies which Master Report an Existing Report has.
    /// </summary>
    public string MasterReport
    {
        get
        {
            // The master reference is stored as a custom property and not as a field, so it is
            // serialized with the other custom properties.
            var p = CustomProperties[MasterURIProperty];
            return (p != null) ? EvaluateAsString(p.Value) : string.Empty;
        }
        set
        {
            // Any existing entry is removed first, so at most one property with this name exists,
            // and an empty value just clears it.
            var p = CustomProperties[MasterURIProperty];
            if (p != null)
                CustomProperties.Remove(p);
            if (!string.IsNullOrEmpty(value))
                CustomProperties.Add(new CustomPropertyDefinition(MasterURIProperty, ExpressionInfo.FromString(value)));
        }
    }

    /// <summary>
    /// Check to see if the report is a master
    /// </summary>
    public bool IsMaster
    {
      get 
      {
          // 'IsMaster' is stored as custom property
          var p = CustomProperties[IsMasterProperty];
          return (p != null) ? EvaluateAsBool(p.Value) : false;
      }
      set
      {
          //treat false as nothing, it is default value
          var p = CustomProperties[IsMasterProperty];
          if (p != null)
              CustomProperties.Remove(p);
          // False is the default and is stored by removing the property altogether, so only "True"
          // is ever written.
          if(value)
              CustomProperties.Add(new CustomPropertyDefinition(IsMasterProperty, ExpressionInfo.FromString(value.ToString())));
      }
    }
    #endregion

    #region Evaluate

    static bool EvaluateAsBool(ExpressionInfo expression)
    {
        if (expression.IsNullOrEmpty()) return false;

        try
        {
            // Only the text "True" or "False" in any letter case converts; other text throws
            // FormatException, which is caught below and gives false.
            return Convert.ToBoolean((string)expression);
        }
        catch (InvalidCastException)
        {
            Trace.TraceError("Failed to evaluate boolean expression");
        }
        catch (FormatException)
        {
            Trace.TraceError("Failed to evaluate boolean expression");
        }
        return false;
    }

    static string EvaluateAsString(ExpressionInfo expression)
    {
        // An expression that is null or empty evaluates to an empty string.
        if (expression.IsNullOrEmpty()) return string.Empty;
        return expression.ToString();
    }
    #endregion
    #region iLayouts
    StringCollection _themes;
    /// <summary>
    /// Collection of themes associated with the report.  The first one is
    /// the current theme.
    /// </summary>
    public StringCollection Themes
    {
      get { return _themes ?? (_themes = new StringCollection()); }
    }
    public string ThemeUri
    {
        // The first entry in the list is the current theme; an empty list gives an empty string.
        get { return Themes.Count > 0 ? Themes[0] : string.Empty; }
        set
        {
            // Matching is by substring, so an existing entry that contains the value is moved to
            // the front by removing it and inserting the new value.
            var index = GetThemeIndex(value);
            if(index!=-1)
                Themes.RemoveAt(index);
            Themes.Insert(0, value);
        }
    }
    private int GetThemeIndex(string theme)
    {
        var t = Themes.Cast<string>().FirstOrDefault(reportTheme => reportTheme.Contains(theme));
        return (!string.IsNullOrEmpty(t)) ? Themes.IndexOf(t) : -1;
    }

    StyleSheetSource _styleSheetSource = StyleSheetSource.External;
    /// <summary>
    /// Specifies how StyleSheetValue is interpreted.<br/>
    /// <see cref="StyleSheetSource"/>
    /// </summary>
    public StyleSheetSource StyleSheetSource { get { return _styleSheetSource; } set { _styleSheetSource = value; } }

    ExpressionInfo _styleSheetValue = ExpressionInfo.EmptyString;
    /// <summary>
    /// The stylesheet value, interpreted according to StyleSheetSource.
    /// </summary>
    public ExpressionInfo StyleSheetValue { get { return _styleSheetValue; } set { _styleSheetValue = value; } }
    #endregion

    #region Paper orientation

    /// <summary>
    /// The paper orientation in which the report is displayed. 
    /// Portrait will show the report vertically, and landscape will show the report horizontally.
    /// </summary>
    public PaperOrientation PaperOrientation
    {
        get
        {
            var p = CustomProperties[PaperOrientationProperty];
            var value = (p != null) ? EvaluateAsString(p.Value) : null;
            // A missing, empty or unparsable value falls back to Portrait, and enum parsing
            // ignores case.
            if (string.IsNullOrEmpty(value)) return PaperOrientation.Portrait;
            try
            {
                return (PaperOrientation)Enum.Parse(typeof(PaperOrientation), value, true);
            }
            catch (ArgumentException)
            {
                return PaperOrientation.Portrait;
            }
        }
        set
        {
            var p = CustomProperties[PaperOrientationProperty];
            if (p != null)
                CustomProperties.Remove(p);
            // The value is always written, even Portrait, unlike IsMaster, which drops its
            // default.
            CustomProperties.Add(new CustomPropertyDefinition(PaperOrientationProperty,
                ExpressionInfo.Parse(value.ToString())));
        }
    }
    #endregion

    const string IsMasterProperty = "IsMaster";
    const string MasterURIProperty = "MasterReport";
    const string PaperOrientationProperty = "PaperOrientation";

    #region iServer

    /// <summary>
    /// Layers collection for FPL layering feature
    /// </summary>
    public LayerCollection Layers { get; private set; }
    /// <summary>
    /// Start page number
    /// </summary>
    public int StartPageNumber { get; set; }
    #endregion
    bool _isMerged;
    /// <summary>
    /// Specifies whether report was created by merging two reports
    /// </summary>
    public bool IsMerged { get { return _isMerged; } set { _isMerged = value; } }

    /// <summary>
    /// Indicates whether to act as fixed page:
    ///  Width is determined by the first element of Report.Body.ReportItems, 
    ///  Height is determined by the last element of Report.Body.ReportItems.
    /// </summary>
    public bool IsFixedPageReport { get { return Body.ReportItems.Count > 0 && Body.ReportItems[0] is FixedPage; } }
  }  // end of class
}
