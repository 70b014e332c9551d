using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Collection of <see cref = "Parameter" />.
	/// </summary>
	[Serializable]
	public sealed class ParameterCollection : Collection<Parameter>
	{
		internal ParameterCollection() { }
	}

	#region ParameterValueCollection

	/// <summary>
	/// Collection of <see cref = "ParameterValue" />.
	/// </summary>
	[Serializable]
	public sealed class ParameterValueCollection : Collection<ParameterValue>
	{
		/// <summary>
		/// Creates an instance of <see cref="ParameterValueCollection"/>
		/// </summary>
		public ParameterValueCollection()
		{
		}
	}
	#endregion

	#region Property

	/// <summary>
	/// Contains user defined properties. Can be added to reports, sections and data regions. Page reports render format will place this information between
	/// Document tags.
	/// </summary>
	[Serializable]
	public sealed class Property
	{
		/// <summary>
		/// A name that must be present in the XML CustomProperties collection for this report item.
		/// </summary>
		private string _name;
		/// <summary>
		/// A string, possibly an expression, specifying the value of the property.
		/// </summary>
		private ExpressionInfo _value;

		/// <summary>
		/// Creates an instance of <see cref="Property"/>
		///	<param name = "name">The name of the property</param>
		///	<param name="value">TheValue of the property</param>
		/// </summary>
		public Property(string name, ExpressionInfo value)
		{
			this._name = name;
			this._value = value;
		}

		/// <summary>
		/// Gets or Sets the name of the property
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Gets or Sets the Value of the property
		/// </summary>
		public ExpressionInfo Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}
	#endregion Property

	#region PropertyCollection

	/// <summary>
	/// Collection of <see cref = "Property" />.
	/// </summary>
	[Serializable]
	public sealed class PropertyCollection : Collection<Property>
	{
		/// <summary>
		/// Creates an instacne of <see cref="PropertyCollection"/>
		/// </summary>
		public PropertyCollection()
		{
		}
	}
	#endregion

	#region QueryParameterCollection

	/// <summary>
	/// Collection of <see cref = "QueryParameter" />.
	/// </summary>
	[Serializable]
	public sealed class QueryParameterCollection : Collection<QueryParameter>
	{
		internal QueryParameterCollection() { }
	}
	#endregion QueryParameterCollection

	#region Rectangle

	/// <summary>
	/// Consists of an enclosing rectangle with optional margin space and white-space.
	/// </summary>
	[ResourceDisplayName("ContainerDisplayName")]
	[ToolboxItem(false)]
	public sealed class Container : ShapeBase, IRdlContainer
	{
		private bool _pageBreakAtStart;
		private bool _pageBreakAtEnd;
		private bool _sorted;
		private ReportItemCollection _reportItems = new ReportItemCollection();

		/// <summary>
		/// Optional string name of report for which this item is a title
		/// </summary>
		public ExpressionInfo PageName { get; set; } = ExpressionInfo.EmptyString;

		/// <summary>
		/// Creates an instance of <see cref="Container"/>
		/// </summary>
		public Container()
		{
			// Containers default to a rounded rectangle shape and to keeping their content
			// together on one page.
			ShapeStyle = "RoundRect";
			KeepTogether = true;
			KeepTogetherDefault = true;
			_reportItems.ItemAdded += _reportItems_ItemAdded;
		}

		void _reportItems_ItemAdded(object sender, ReportItemCollectionEventArgs e)
		{
			// A new item invalidates the layout order, so the next SortReportItems call has to
			// sort again.
			_sorted = false;
			// Every added child is re-parented to this container, which validation relies on when
			// it looks up the parent of a report item.
			e.Value.Parent = this;
		}

		/// <summary>
		/// Gets the <see cref = "ReportItemCollection" /> of the container
		/// </summary>
		public ReportItemCollection ReportItems
		{
			get { return _reportItems; }
		}

		/// <summary>
		/// Sorts the report items as per their placement in the layout
		/// </summary>
		public void SortReportItems()
		{
			// The handler is passed along so the sorted collection can re-subscribe it and
			// children added afterwards still get this container as parent and clear the sorted
			// flag.
			RomUtils.SortReportItems(_reportItems_ItemAdded, ref _reportItems, ref _sorted);
		}

		/// <summary>
		/// Apply a break before displaying the rectangle.
		/// </summary>
		public bool PageBreakAtStart
		{
			get { return _pageBreakAtStart; }
			set { _pageBreakAtStart = value; }
		}

		/// <summary>
		/// Apply a break after displaying the rectangle.
		/// </summary>
		public bool PageBreakAtEnd
		{
			get { return _pageBreakAtEnd; }
			set { _pageBreakAtEnd = value; }
		}

		/// <summary>
		/// Gets the collection of the rectangle child controls
		/// </summary>
		public ReportComponentCollection Components
		{
			get
			{
				// A snapshot is taken, so the returned collection does not follow later changes to
				// ReportItems.
				var components = ReportItems.ToArray();
				return new ReportComponentCollection(components);
			}
		}

		/// <summary>
		/// Validates all the properties of this report item.
		/// </summary>
		/// <param name = "context">Context information will be passed to the <see cref="ValidationEntry"/> objects.</param>
		/// <returns>Collection of <see cref="ValidationEntry"/> objects describing problems with the Rectangle.</returns>
		/// <exception cref="ArgumentNullException">context is null. </exception>
		public override ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			var problems = new System.Collections.Generic.List<ValidationEntry>();

			// Page breaks on an empty rectangle have nothing to break around, so they are reported
			// only as information and not as an error.
			if (ReportItems.Count == 0)
			{
				if (PageBreakAtEnd || PageBreakAtStart)
				{
					string message = string.Format(AssemblyResources.Resources.PageBreaksIgnored, "Rectangle", Name);
					problems.Add(new ValidationEntry(Severity.Information, message, this));
				}
			}

			// The rounding limit is half the shorter side, so a 2in by 1in rectangle allows
			// corners up to 0.5in (720 twips); a larger constant radius is reported as a warning.
			float roundLimit = Math.Min(Width.ToTwips(), Height.ToTwips()) / 2f;
			foreach (ExpressionInfo size in RoundingRadius.GetExpressions())
			{
				// Non-constant expressions are skipped because their value is known only at render
				// time; empty strings mean the corner is unset and are skipped as well.
				if (size != null && size.IsConstant && !size.IsEmptyString)
				{
					object sizeValue = size.EvalConst(false);
					if (sizeValue != null)
					{
						var sizeValueString = sizeValue.ToString();
						if (sizeValueString.Length > 0)
						{
							// The trimmed text is converted to a Length so that any unit compares
							// correctly in twips against the limit.
							Length cornerLength = (Length)sizeValueString.Trim();
							if (cornerLength.ToTwips() > roundLimit)
							{
								string message = string.Format(AssemblyResources.Resources.RoundingRadiusLarge, Name);
								problems.Add(new ValidationEntry(Severity.Warning, message, this));
								// Only one warning is added even when several corners exceed the
								// limit, since the loop stops at the first oversized radius.
								break;
							}
						}
					}
				}
			}

			// Expression syntax checks for each corner come after the size check, so a corner can
			// produce both a size warning and an expression warning.
			problems.AddRange(RoundingRadius.Validate(context));

			// Base validation runs last, so entries specific to the container come first in the
			// returned array.
			problems.AddRange(base.Validate(context));

			return problems.ToArray();
		}

		/// <summary>
		/// Returns an expression array of all expressions in this item
		/// </summary>
		/// <returns>The array of expressions</returns>
		public override ExpressionInfo[] GetExpressions()
		{
			// Rounding radius expressions are appended after the base expressions so that callers
			// walking all expressions also see the corner values.
			var expresssions = new List<ExpressionInfo>();
			expresssions.AddRange(base.GetExpressions());
			expresssions.AddRange(RoundingRadius.GetExpressions());
			return expresssions.ToArray();
		}

		/// <summary>
		/// Gets or sets whether the rectangle consumes white space
		/// </summary>
		public bool ConsumeWhiteSpace { get; set; } = false;
	}
	#endregion Container

	#region Drillthrough

	/// <summary>
	/// In addition to the other properties of an Action (goto URL, goto Bookmark), allows for rendering processing information to be part of the
	/// Action.
	/// </summary>
	[Serializable]
	public sealed class Drillthrough : IValidateable
	{
		private ExpressionInfo _reportName = ExpressionInfo.EmptyString;
		private readonly ParameterCollection _parameters = new ParameterCollection();

		/// <summary>
		/// Creates an instance of <see cref="Drillthrough"/>
		/// </summary>
		public Drillthrough()
		{
		}

		/// <summary>
		/// Gets or Sets the name of the report
		/// </summary>
		public ExpressionInfo ReportName
		{
			get { return _reportName; }
			// Null is stored as the empty expression, so IsEmptyString can be checked in Validate
			// without a null test.
			set { _reportName = value ?? ExpressionInfo.EmptyString; }
		}

		/// <summary>
		/// Gets the paramters for the report
		/// </summary>
		public ParameterCollection Parameters
		{
			get { return _parameters; }
		}

		/// <summary>
		/// Validates the action object
		/// </summary>
		/// <param name="context">The validation  context</param>
		/// <returns>array of validation entries</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			var problems = new System.Collections.Generic.List<ValidationEntry>();

			// A report name is required only when parameters are supplied; an empty drillthrough
			// with no parameters produces no entry.
			if (Parameters.Count > 0 && ReportName.IsEmptyString)
			{
				string message = string.Format(AssemblyResources.Resources.MissingRequiredElement,
													"Drillthrough", "ReportName");
				problems.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			return problems.ToArray();
		}
	}
	#endregion Drillthrough

	#region Custom
	/// <summary>
	/// Custom holds a report item that is an extension to the XML. Any information contained in this report item is customer specific.
	/// QuaveRen rendering interface will typically ignore this element.
	/// </summary>
	[Serializable]
	public sealed class Custom
	{
		private string _innerxml = "";

		/// <summary>
		/// Creates an instance of <see cref="Custom"/>
		/// </summary>
		public Custom()
		{
		}

		/// <summary>
		/// Inner XML element of custom
		/// </summary>
		public string InnerXML
		{
			get { return _innerxml; }
			// Null is stored as an empty string, so InnerXML never returns null.
			set { _innerxml = value ?? ""; }
		}
	}
	#endregion Custom

	#region Parameter
	/// <summary>
	/// PageReport parameter consisting name and value.
	/// </summary>
	[Serializable]
	public sealed class Parameter : IValidateable
	{
		private ExpressionInfo _value = ExpressionInfo.EmptyString;
		/// <summary>
		/// Omit starts as the constant false, so a parameter is included unless it is set
		/// otherwise.
		/// </summary>
		private ExpressionInfo _omit = ExpressionInfo.Parse("false");
		private string _name = "";

		/// <summary>
		/// Creates an instance of <see cref="Parameter"/>
		/// </summary>
		public Parameter()
		{
		}

		/// <summary>
		/// Gets or Sets the value of the parameter
		/// </summary>
		public ExpressionInfo Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// A Boolean expression which, when true, indicates that the parameter is to be omitted in the ToggleItem value string.
		/// </summary>
		[DefaultValue(false)]
		[ExpressionBaseType(typeof(bool))]
		public ExpressionInfo Omit
		{
			get { return _omit; }
			set
			{
				// The setter rejects expressions that are not Boolean before storing them, so Omit
				// always holds an accepted Boolean expression.
				Validator2.ValidateBoolean(value);
				_omit = value;
			}
		}

		/// <summary>
		/// Gets or Sets the name of the parameter
		/// </summary>
		public string Name
		{
			// Null is mapped to an empty string on both read and write, so the length check in
			// Validate never sees null.
			get { return _name ?? ""; }
			set { _name = value ?? ""; }
		}

		/// <summary>
		/// Validates all the properties of this report item.
		/// </summary>
		/// <param name="context">Context information will be passed to the <see cref="ValidationEntry"/> objects.</param>
		/// <returns><see cref="ValidationEntry" /> objects describing problems with the ReportItem.</returns>
		/// <exception cref="ArgumentNullException">context is null. </exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");
			var problems = new System.Collections.Generic.List<ValidationEntry>();

			// Check Value
			ReportValidationHelpers.AddExpressionWarning(Value, problems, context, "InvalidParameterExpression", new object[] { Name, "Value", Value }, this);
			ReportValidationHelpers.AddExpressionWarning(Omit, problems, context, "InvalidParameterExpression", new object[] { Name, "Omit", Omit }, this);

			// An empty name and an empty value are reported separately, so a blank parameter
			// produces two errors.
			if (Name.Length == 0)
			{
				string message = string.Format(AssemblyResources.Resources.MissingRequiredElement, "Parameter", "Name");
				problems.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}
			// Value has no null guard in its setter, so null is checked here as well as the empty
			// string.
			if (Value == null || Value.IsEmptyString)
			{
				string message = string.Format(AssemblyResources.Resources.MissingRequiredElement, "Parameter", "Value");
				problems.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}
			return problems.ToArray();
		}
	}

	#endregion Parameter

	#region Style

	/// <summary>
	/// Visibility processing options for report items.
	/// </summary>
	[Serializable]
	public sealed class Visibility : IValidateable
	{
		private ExpressionInfo _hidden = ExpressionInfo.Parse("false");
		private string _toggleItem;

		/// <summary>
		/// Creates an instance of <see cref="Visibility"/>
		/// </summary>
		public Visibility()
		{
		}

		/// <summary>
		/// Gets or Sets the hidden of <see cref="Visibility"/>
		/// </summary>
		public ExpressionInfo Hidden
		{
			get { return _hidden; }
			set
			{
				Validator2.ValidateBoolean(value);
				_hidden = value;
			}
		}

		/// <summary>
		/// Gets or Sets the <see cref="Visibility"/> toggle item.
		/// </summary>
		public string ToggleItem
		{
			// An unset toggle item reads as an empty string and is never returned as null.
			get { return _toggleItem ?? ""; }
			set { _toggleItem = value; }
		}

		/// <summary>
		/// Validates the visibility object
		/// </summary>
		/// <param name="context">Context information for validation</param>
		/// <returns>array of <see cref="ValidationEntry"/></returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			var problems = new System.Collections.Generic.List<ValidationEntry>();

			// The item being validated is taken from the top of the component stack; when that is
			// not a ReportItem, the ReportItems reference check is skipped.
			var reportItem = context.ComponentStack.Current as ReportItem;

			// Page header and footer controls are allowed to reference other report items in
			// Hidden, so both the expression check and the error below are relaxed for them.
			bool isPageHeaderFooterControl = reportItem != null && reportItem.Parent != null
				&& ReportValidationHelpers.IsPageHeaderFooterControl(reportItem.Parent, context, reportItem.Name);

			ReportValidationHelpers.AddExpressionWarning(Hidden, problems, context, "InvalidHiddenExpression", new object[] { "Visibility", "Hidden", Hidden }, this, isPageHeaderFooterControl);

			// Outside page headers and footers, a Hidden expression that refers to ReportItems is
			// an error.
			if (reportItem != null && !isPageHeaderFooterControl
				&& Hidden.GetExpressionReferences(ExpressionReferenceType.ReportItems).Length > 0)
			{
				string message = string.Format(AssemblyResources.Resources.InvalidUsingReportItemReference, reportItem.Name);
				problems.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
			}

			return problems.ToArray();
		}
	}
	#endregion Style

	#region RoundingRadius
	/// <summary>
	/// Represents validation for RoundingRadius.
	/// </summary>
	[Serializable]
	public sealed class RoundingRadius : IValidateable
	{

		private ExpressionInfo _default = ExpressionInfo.EmptyString;
		private ExpressionInfo _topLeft = ExpressionInfo.EmptyString;
		private ExpressionInfo _topRight = ExpressionInfo.EmptyString;
		private ExpressionInfo _bottomLeft = ExpressionInfo.EmptyString;
		private ExpressionInfo _bottomRight = ExpressionInfo.EmptyString;

		/// <summary>
		/// Creates an instance of <see cref="RoundingRadius"/>
		/// </summary>
		public RoundingRadius()
		{
		}

		/// <summary>
		/// Gets or Sets the default value of the rounding radius
		/// </summary>
		public ExpressionInfo Default
		{
			get { return _default; }
			set
			{
				// Each corner setter checks that the value is a length expression before storing
				// it, so invalid input never replaces the current value.
				Validator2.ValidateLength(value);
				_default = value;
			}
		}

		/// <summary>
		/// Gets or Sets the top left value of the round radius
		/// </summary>
		public ExpressionInfo TopLeft
		{
			get { return _topLeft; }
			set
			{
				Validator2.ValidateLength(value);
				_topLeft = value;
			}
		}

		/// <summary>
		/// Gets or Sets the top right value of the rounding radius
		/// </summary>
		public ExpressionInfo TopRight
		{
			get { return _topRight; }
			set
			{
				Validator2.ValidateLength(value);
				_topRight = value;
			}
		}

		/// <summary>
		/// Get or Sets the bottom left value of the rounding radius
		/// </summary>

		public ExpressionInfo BottomLeft
		{
			get { return _bottomLeft; }
			set
			{
				Validator2.ValidateLength(value);
				_bottomLeft = value;
			}
		}

		/// <summary>
		/// Gets or Sets the bottom right value of the rounding radius
		/// </summary>
		public ExpressionInfo BottomRight
		{
			get { return _bottomRight; }
			set
			{
				Validator2.ValidateLength(value);
				_bottomRight = value;
			}
		}

		/// <summary>
		/// Gets the rounding radius expressions
		/// </summary>
		/// <returns>array of expressions</returns>
		internal IList<ExpressionInfo> GetExpressions()
		{
			// The order is Default, TopLeft, TopRight, BottomLeft, BottomRight; Container
			// validation walks this list and stops at the first oversized value.
			return new List<ExpressionInfo> { Default, TopLeft, TopRight, BottomLeft, BottomRight };
		}

		/// <summary>
		/// Validates the rounding radius properties
		/// </summary>
		/// <param name="context">validation context</param>
		/// <returns>array of validation entries</returns>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			var problems = new List<ValidationEntry>();

			// check expressions
			ReportValidationHelpers.AddExpressionWarning(Default, problems, context, "InvalidUnnamedElementExpression", new object[] { "RoundingRadius", "Default", Default }, this);
			ReportValidationHelpers.AddExpressionWarning(TopLeft, problems, context, "InvalidUnnamedElementExpression", new object[] { "RoundingRadius", "TopLeft", TopLeft }, this);
			ReportValidationHelpers.AddExpressionWarning(TopRight, problems, context, "InvalidUnnamedElementExpression", new object[] { "RoundingRadius", "TopRight", TopRight }, this);
			ReportValidationHelpers.AddExpressionWarning(BottomLeft, problems, context, "InvalidUnnamedElementExpression", new object[] { "RoundingRadius", "BottomLeft", BottomLeft }, this);
			ReportValidationHelpers.AddExpressionWarning(BottomRight, problems, context, "InvalidUnnamedElementExpression", new object[] { "RoundingRadius", "BottomRight", BottomRight }, this);

			return problems.ToArray();
		}
	}
	#endregion
}
