using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.PageReportModel.Interfaces;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel.IntellisenseSupport;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{

    /// <summary>
    /// Represents information about the manner in which output has been grouped.
    /// </summary>
    [Serializable]
	public sealed class Grouping : IValidateable
	{
		#region Fields
		bool _pageBreakAtStart;
		bool _pageBreakAtEnd;
		ExpressionInfo _label = ExpressionInfo.EmptyString;
		readonly ExpressionInfoCollection  _groupExpressions = new ExpressionInfoCollection();
		Custom _custom = new Custom();
		readonly IList<Filter> _filters = new List<Filter>();
		string _name = "";
		ExpressionInfo _parent = ExpressionInfo.EmptyString;
		string _dataElementName = "";
		string _dataCollectionName = "";
		DataElementOutput _dataElementOutput = DataElementOutput.Output;
		string _domainScope = "";
		bool _newSection;
		PageBreak _pageBreak = new PageBreak();
		bool _printFooterAtBottom;
		ExpressionInfo _pageName = ExpressionInfo.EmptyString;
		readonly List<Variable> _variables = new List<Variable>();
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="Grouping"/> class.
		/// </summary>
		public Grouping() { }

		#region Grouping Members

		/// <summary>
		/// Gets or sets the label for the group.
		/// </summary>
		public ExpressionInfo Label 
		{
			get{return _label;}
			set{_label = value;}
		}
		
		/// <summary>
		/// Gets or sets whether groups should start in new sections in a paginated report.
		/// </summary>
		public bool NewSection 
		{
			get{return _newSection;}
			set{_newSection = value;}
		}
		
		/// <summary>
		/// Gets the collection of expressions used to group data.
		/// </summary>
		public ExpressionInfoCollection GroupExpressions { get { return _groupExpressions; } }
		
		/// <summary>
		/// Gets or sets whether a page break should start at the beginning of the group.
		/// </summary>
		public bool PageBreakAtStart 
		{
			get{return _pageBreakAtStart;}
			set{_pageBreakAtStart = value;}
		}
		
		/// <summary>
		/// Gets or sets whether a page break should end at the end of the group.
		/// </summary>
		public bool PageBreakAtEnd 
		{
			get{return _pageBreakAtEnd;}
			set{_pageBreakAtEnd = value;}
		}
		
		/// <summary>
		/// Gets or sets the custom information for the group.
		/// </summary>
		public Custom Custom 
		{
			get{return _custom;}
			set{_custom = value;}
		}
		
		/// <summary>
		/// Gets or sets a collection of Filter structures.
		/// </summary>
		public IList<Filter> Filters { get { return _filters; } }
		
		/// <summary>
		/// Gets or sets the name of the group.
		/// </summary>
		public string Name 
		{
			get{return _name;}
			set{_name = value ?? string.Empty;}
		}

		/// <summary>
		/// Gets or sets an expression which identifies the parent group for this group. 
		/// </summary>
		public ExpressionInfo Parent 
		{
			get{return _parent;}
			set{ _parent = value;}
		}

		/// <summary>
		/// Gets or sets whether a footer should be printed at the bottom of the page.
		/// </summary>
		public bool PrintFooterAtBottom 
		{
			get{return _printFooterAtBottom;}
			set{_printFooterAtBottom = value;}
		}
		
		/// <summary>
		/// Gets or sets an expression which identifies the element in the dataset that is being grouped.
		/// </summary>
		public string DataElementName 
		{
			get{return _dataElementName;}
			set{_dataElementName = value ?? string.Empty;}
		}
		
		/// <summary>
		/// Gets or sets the expression which identifies the collection in the dataset that is being grouped.
		/// </summary>
		public string DataCollectionName 
		{
			get{return _dataCollectionName;}
			set{_dataCollectionName = value ?? string.Empty;}
		}
		
		///<summary>
		/// Indicates whether grouping DataElements are included in the report
		///</summary>
		public DataElementOutput DataElementOutput 
		{
			get{return _dataElementOutput;}
			set{Validator2.ValidateEnum(value, typeof(DataElementOutput)); _dataElementOutput = value; }
		}

		/// <summary>
		/// Gets or sets an expression that relates the element being grouped to a data processing extension's domain information.
		/// </summary>
		public string DomainScope 
		{
			get{return _domainScope;}
			set{_domainScope = value ?? string.Empty;}
		}
		/// <summary>
		/// Gets or sets a PageBreak structure
		/// </summary>
        public PageBreak PageBreak
		{
			get{return _pageBreak;}
			set{if (value != null)
				{
					// Setting PageBreak also sets both legacy flags from BreakLocation;
					// StartAndEnd sets both. A null value clears the structure but leaves the
					// flags as they were.
					PageBreakAtStart = (value.BreakLocation == BreakLocation.Start || value.BreakLocation == BreakLocation.StartAndEnd);
					PageBreakAtEnd = (value.BreakLocation == BreakLocation.End || value.BreakLocation == BreakLocation.StartAndEnd);
				}
				_pageBreak = value;}
		}
        public ExpressionInfo PageName 
		{
			get{return _pageName;}
			set{ _pageName = value;}
		}

		/// <summary>
		/// Gets a collection of variables.
		/// </summary>
		public List<Variable> Variables { get { return _variables; } }
		#endregion

		#region Validation
		/// <summary>
		/// Validates the object.
		/// </summary>
		/// <param name="context">The ValidationContext used to run the validation.</param>
		/// <returns>An array of ValidationEntries containing the results.</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
			  throw new ArgumentNullException("context");

			var results = new List<ValidationEntry>();
			// The name check runs even when Name is empty, so an unnamed grouping is reported
			// here.
			if (!context.NameValidator.ValidateName(Name, NameType.Grouping))
			{
				string msg = string.Format(AssemblyResources.Resources.LegacyReportRepair_InvalidElementName, Name);
				results.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}
			// A single empty expression counts as no expressions at all and gives the same
			// RequiredElement error.
			if (GroupExpressions == null || GroupExpressions.Count == 0 || (GroupExpressions.Count == 1 && GroupExpressions[0] == ExpressionInfo.EmptyString))
			{
				string msg = string.Format(AssemblyResources.Resources.LegacyReportRepair_RequiredElement, "Grouping", "GroupExpressions");
				results.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}
			ExpressionValidator.ValidateExpression_Singular(
			  Label,
			  results,
			  context,
			  "InvalidGroupingExpression",
			  new object[] { Name, "Label", Label },
			  this);

			ExpressionValidator.ValidateExpression_Singular(
			  Parent,
			  results,
			  context,
			  "InvalidGroupingExpression",
			  new object[] { Name, "parent", Parent },
			  this);
			// A parent expression is allowed only with at most one group expression; with two or
			// more the grouping is reported as ambiguous.
			if (Parent != null && Parent != ExpressionInfo.EmptyString
			  && GroupExpressions != null && GroupExpressions.Count > 1)
			{
				string msg = string.Format(AssemblyResources.Resources.LegacyReportRepair_AmbiguousGroupPlusParent, Name);
				results.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
			}
			// Filter validation reads "FilterSource" from the shared context; the key is removed
			// afterwards so later validators do not see it. If a filter throws, the key stays, and
			// a second Add of the same key may fail.
			context.ContextualInformation.Add("FilterSource", "Grouping");
			foreach (Filter filter in Filters)
				results.AddRange(filter.Validate(context));
			context.ContextualInformation.Remove("FilterSource");

			if (GroupExpressions != null)
			{
				foreach (ExpressionInfo groupExpression in GroupExpressions)
				{
					// Empty entries are skipped here because the emptiness check above already
					// covers them.
					if (groupExpression != ExpressionInfo.EmptyString)
					{
						ExpressionValidator.ValidateHiddenExpression(
						  groupExpression,
						  results,
						  context,
						  "InvalidGroupingExpression",
						  new object[] { Name, "GroupExpression", groupExpression },
						  this,
						  false);
						// Aggregates are not allowed in a group expression, since they are
						// computed over the group being defined.
						if (groupExpression.ContainsAggregates())
						{
							string msg = string.Format(AssemblyResources.Resources.LegacyReportRepair_InvalidAggregateExpressionDefinition, Name, groupExpression);
							results.Add(new ValidationEntry(Severity.Error, msg, new InvalidOperationException(msg), this));
						}
					}
				}
			}
			return results.ToArray();
		}
		#endregion // IValidateable

		internal ExpressionInfo[] GetExpressions()
		{
			// Returns group expressions, then Label, Parent and PageName, then filter expressions.
			// Nulls are not removed here; List.GetExpressions filters them.
			return GroupExpressions
				.Concat(new[] { Label, Parent, PageName })
				.Concat(Filters.Select(f => f.FilterExpression))
				.ToArray();
		}
	}

	/// <summary>
	/// Example:
	/// <Variables>
	///    <Variable Name="MyVariable">
	///      <Value>=Now()</Value>
	///    </Variable>
	///  </Variables>
	/// </summary>
	public class Variable
	{
		bool _writable;
		string _name = "";
		ExpressionInfo _value = ExpressionInfo.EmptyString;
		/// <summary>
		/// Initializes a new instance of the <see cref="Variable"/> class.
		/// </summary>
		public Variable() { }

		#region Name
		/// <summary>
		/// Must be unique for all items in the Variables list or the report will fail to load.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value??string.Empty;}
		}
		#endregion // Name

		#region Value
		/// <summary>
		/// Gets or sets the user supplied custom expression.
		/// </summary>
        public ExpressionInfo Value
		{
			get { return _value; }
			set { _value = value; }
		}
		#endregion // Value

		#region Writable
		/// <summary>
		/// Gets or sets whether a group variable can be written.
		/// </summary>
		public bool Writable
		{
			get { return _writable; }
			set { _writable = value; }
		}
		#endregion // Writable
	}
}
