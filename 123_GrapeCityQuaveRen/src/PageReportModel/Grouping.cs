/*
 * Holds one report group definition: the expressions that split rows into groups, its label,
 * parent, page name, filters, page break, output naming strings and variables. Validate gathers
 * every problem into a ValidationEntry array instead of stopping at the first one, checking the
 * name, the presence of group expressions, the parent rule, each filter and each group expression.
 * PageBreakAtStart and PageBreakAtEnd have no fields of their own; both read and write
 * PageBreak.BreakLocation through SetBreakLocation. GetExpressions flattens the group, label,
 * parent, page name and filter expressions into one array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using Resources = GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources;

  [Serializable]
  public sealed class Grouping : IValidateable
  {
    #region fields

    private ExpressionInfo _label = ExpressionInfo.EmptyString;
    private bool _newSection = false;
    /// <summary>
    /// The collections are read-only fields exposed through getter-only properties, so callers add
    /// and remove items in place rather than replacing the collection.
    /// </summary>
    private readonly ExpressionInfoCollection _groupExpressions = new ExpressionInfoCollection();
    private Custom _custom = new Custom();
    private readonly IList<Filter> _filters = new List<Filter>();
    private string _name = "";
    private ExpressionInfo _parent = ExpressionInfo.EmptyString;
    private bool _printFooterAtBottom = false;
    private string _dataElementName = "";
    private string _dataCollectionName = "";
    private DataElementOutput _dataElementOutput = DataElementOutput.Output;
    private string _domainScope = "";
    private PageBreak _pageBreak = new PageBreak();
    private ExpressionInfo _pageName = ExpressionInfo.EmptyString;
    private readonly List<Variable> _variables = new List<Variable>();

    #endregion

    #region ctor

    public Grouping()
    {
    }

    #endregion

    #region properties

    public ExpressionInfo Label
    {
      get { return _label; }
      set { _label = value; }
    }

    public bool NewSection
    {
      get { return _newSection; }
      set { _newSection = value; }
    }

    public ExpressionInfoCollection GroupExpressions
    {
      get { return _groupExpressions; }
    }

    public Custom Custom
    {
      get { return _custom; }
      set { _custom = value; }
    }

    public IList<Filter> Filters
    {
      get { return _filters; }
    }

    public string Name
    {
      get { return _name; }
      set
      {
        // Null is stored as an empty string, so Name never returns null; DataElementName,
        // DataCollectionName and DomainScope follow the same rule.
        if (value == null)
          value = "";
        _name = value;
      }
    }

    public ExpressionInfo Parent
    {
      get { return _parent; }
      set { _parent = value; }
    }

    public bool PrintFooterAtBottom
    {
      get { return _printFooterAtBottom; }
      set { _printFooterAtBottom = value; }
    }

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

    public string DataCollectionName
    {
      get { return _dataCollectionName; }
      set
      {
        if (value == null)
          value = "";
        _dataCollectionName = value;
      }
    }

    public DataElementOutput DataElementOutput
    {
      get { return _dataElementOutput; }
      set 
      {
        // verify that input value is one of the known enumeration.
        ArgumentValidator.ValidateEnum(value, typeof(DataElementOutput));
        _dataElementOutput = value; 
      }
    }

    public string DomainScope
    {
      get { return _domainScope; }
      set
      {
        if (value == null)
          value = "";
        _domainScope = value;
      }
    }

    public PageBreak PageBreak
    {
      get { return _pageBreak; }
      set { _pageBreak = value; }
    }

    /// <summary>Whether the group starts on a new page: the start side of PageBreak's location.</summary>
    public bool PageBreakAtStart
    {
      // A null PageBreak, which the PageBreak setter allows, reads as no break on either side;
      // StartAndEnd counts as true for both this and PageBreakAtEnd.
      get { return _pageBreak != null && (_pageBreak.BreakLocation == BreakLocation.Start || _pageBreak.BreakLocation == BreakLocation.StartAndEnd); }
      // Passes the current end side so only the start side changes; for example, with End set,
      // assigning true yields StartAndEnd.
      set { SetBreakLocation(value, PageBreakAtEnd); }
    }

    /// <summary>Whether a page break follows the group: the end side of PageBreak's location.</summary>
    public bool PageBreakAtEnd
    {
      get { return _pageBreak != null && (_pageBreak.BreakLocation == BreakLocation.End || _pageBreak.BreakLocation == BreakLocation.StartAndEnd); }
      set { SetBreakLocation(PageBreakAtStart, value); }
    }

    /// <summary>
    /// Rebuilds BreakLocation from both flags: true/true gives StartAndEnd, true/false Start,
    /// false/true End, false/false None. A missing PageBreak is created first so neither setter
    /// fails on null.
    /// </summary>
    private void SetBreakLocation(bool atStart, bool atEnd)
    {
      if (_pageBreak == null)
        _pageBreak = new PageBreak();
      _pageBreak.BreakLocation = atStart ? (atEnd ? BreakLocation.StartAndEnd : BreakLocation.Start) : (atEnd ? BreakLocation.End : BreakLocation.None);
    }

    public ExpressionInfo PageName
    {
      get { return _pageName; }
      set { _pageName = value; }
    }

    public List<Variable> Variables
    {
      get { return _variables; }
    }

    #endregion

    #region IValidateable Members

    public ValidationEntry[] Validate(ValidationContext context)
    {
      if (context == null)
        throw new ArgumentNullException("context");

      var results = new List<ValidationEntry>();

      // Name rules come from the context's NameValidator for the Grouping name type; a failure
      // adds an error but validation continues.
      if (!context.NameValidator.ValidateName(Name, NameType.Grouping))
      {
        var exception = ValidationReportException.InvalidGroupingName(Name);
        results.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
      }

      // A group needs at least one expression; a collection holding only a single empty-string
      // expression counts as missing, while an empty expression followed by a non-empty one passes
      // this check.
      if (GroupExpressions == null || GroupExpressions.Count == 0 ||
          (GroupExpressions.Count == 1 && GroupExpressions[0] == ExpressionInfo.EmptyString))
      {
        var exception = ValidationReportException.MissingRequiredElement("Grouping", "GroupExpressions");
        results.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
      }

      // Label and Parent problems are recorded as warnings through ReportComponentChecks, not as
      // errors.
      ReportComponentChecks.AddWarning(Label, results, context, "InvalidGroupingExpression", new object[] { Name, "Label", Label }, this);
      ReportComponentChecks.AddWarning(Parent, results, context, "InvalidGroupingExpression", new object[] { Name, "parent", Parent }, this);

      // A non-empty Parent is an error when the group has two or more group expressions; with
      // exactly one group expression it passes.
      if (Parent != null && Parent != ExpressionInfo.EmptyString &&
          (GroupExpressions != null && GroupExpressions.Count > 1))
      {
        var exception = ValidationReportException.InvalidGroupingParent(Name);
        results.Add(new ValidationEntry(Severity.Error, exception.Message, exception, this));
      }

      // The FilterSource entry marks the context as grouping filters while each Filter validates;
      // removing it afterwards keeps it out of later validation that shares the same context.
      context.ContextualInformation.Add("FilterSource", "Grouping");
      foreach (Filter filter in Filters)
        results.AddRange(filter.Validate(context));
      context.ContextualInformation.Remove("FilterSource");

      if (GroupExpressions != null)
      {
        foreach (ExpressionInfo groupExpression in GroupExpressions)
        {
          // Empty expressions are skipped here; a collection with no usable expression is already
          // reported above.
          if (groupExpression == ExpressionInfo.EmptyString)
            continue;

          ReportComponentChecks.AddWarningWithFlag(groupExpression, results, context, "InvalidGroupingExpression", new object[] { Name, "GroupExpression", groupExpression }, this, false);

          // A group expression containing aggregates is an error, with a message built from the
          // InvalidGroupExpressionReference resource, the group name and the expression.
          if (groupExpression.ContainsAggregates())
          {
            string message = string.Format(Resources.InvalidGroupExpressionReference, Name, groupExpression);
            results.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
          }
        }
      }

      return results.ToArray();
    }

    #endregion

    internal ExpressionInfo[] GetExpressions()
    {
      // Order is group expressions, then Label, Parent and PageName, then one filter expression
      // per filter; two group expressions and one filter give six items.
      return GroupExpressions.Concat(new[] { Label, Parent, PageName }).Concat(Filters.Select(f => f.FilterExpression)).ToArray();
    }
  }
}
