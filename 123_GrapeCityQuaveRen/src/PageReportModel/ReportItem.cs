using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Validation;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

    /// <summary>
    /// The report item is an abstract base class that can have a visual representation on a report. Report items include tables, matrices, charts, images, rectangles, subreports, and text boxes.
    /// </summary>
    [Guid("A95FEEC8-DCC3-4daa-90BA-945B4B6D28B9")]
    public abstract class ReportItem : ReportComponent, ExpressionSource, IValidateable
    {
        /// <summary>
        /// Default LayerName <see cref="LayerName"/> value.
        /// </summary>
		public const string DefaultLayerName = "default";

		/// <summary>
		/// Explicit implementation so expression tooling reads the same Name as the public
		/// property.
		/// </summary>
		string IExpressionContainer.Name
		{
			get { return Name; }
		}

		/// <summary>
		/// Gets or sets the name of the ReportItem object. The name can have up to 255 characters and is case-insensitive.
		/// </summary>
		public string Name
		{
			get { return _name; }
			// Null is stored as an empty string, so Name is never null and name lookups and
			// validation need no null checks.
			set { _name = value ?? ""; }
		}

        private Length _top = new Length();
		/// <summary>
		/// Gets or sets the distance from the top of the report item to the top of its containing section. 
		/// </summary>
		public Length Top
        {
            get { return _top; }
            set
            {
                // Top is range-checked between zero and 340in. Left, Height and Width below are
                // checked only with the default bounds.
                ArgumentValidator.ValidateLength(value, Length.Zero, new Length("340in"));
                _top = value;
            }
        }

        private Length _left = new Length();
		/// <summary>
		/// Gets or sets the distance from the left side of the report item to the left side of its containing section.
		/// </summary>
		public Length Left
        {
            get { return _left; }
            set
            {
                ArgumentValidator.ValidateLength(value);
                _left = value;
            }
        }

        private Length _height;
		/// <summary>
		/// Gets or sets the height of the report item including padding and borders.
		/// </summary>
		public virtual Length Height
        {
            get { return _height; }
            set
            {
                ArgumentValidator.ValidateLength(value);
                _height = value;
            }
        }

        private Length _width;
		/// <summary>
		/// Gets or sets the width of the report item including padding and borders.
		/// </summary>
		public virtual Length Width
        {
            get { return _width; }
            set
            {
                ArgumentValidator.ValidateLength(value);
                _width = value;
            }
        }

		/// <summary>
		/// Gets or sets the report item style element. It contains style information for the report item appearance.
		/// </summary>
		public Style Style { get; set;  } = new Style();

		/// <summary>
		/// Gets or sets the Action object that specifies what occurs when you click the report item.
		/// </summary>
		public Action Action { get; set; } = new Action();

		/// <summary>
		/// Gets or sets the visibility settings of the report item.
		/// </summary>
		public Visibility Visibility { get; set; } = new Visibility();

		/// <summary>
		/// Gets or sets the relative order that the report item appears on a page in which the top is zero. <br/>
		/// If report items overlap, the report item with the larger z-index appears on top.
		/// </summary>
		/// <valueRange min="int.MinValue" max="int.MaxValue"/>
		public int ZIndex
        {
            get { return _zIndex; }
            set
            {
                // Any int is accepted, including negatives. Overlap order comes only from the
                // relative values.
                ArgumentValidator.ValidateInteger(value);
                _zIndex = value;
            }
        }
        private int _zIndex;

		/// <summary>
		/// Gets or sets a string that becomes the bookmark in the child report when the parent report item is clicked. 
		/// The child relationship between the two report items must be set.
		/// </summary>
		public string LinkToChild
        {
            get { return _linkToChild; }
            // Null becomes an empty string, so readers can test for empty without a null check.
            set { _linkToChild = value ?? ""; }
        }
        private string _linkToChild = "";


        /// <summary>
        /// Created on first read, so items that never touch CustomProperties don't allocate a
        /// collection.
        /// </summary>
        private readonly System.Lazy<CustomPropertyDefinitionCollection> _lazyCustomProperties = new System.Lazy<CustomPropertyDefinitionCollection>();
		/// <summary>
		/// Gets the type-specific settings for the control. <br/>
		/// </summary>
		public CustomPropertyDefinitionCollection CustomProperties => _lazyCustomProperties.Value;

		/// <summary>
		/// Gets or sets the name that identifies the data element that this report item represents in the XML representation of the report instance. <br/>
		/// </summary>
		public string DataElementName
        {
            get { return _dataElementName; }
            // Null becomes an empty string, like Name and LinkToChild.
            set { _dataElementName = value ?? ""; }
        }
        private string _dataElementName = "";

		/// <summary>
		/// Gets or sets a value that specifies whether this report item is to be included the report instance data.
		/// </summary>
		public DataElementOutput DataElementOutput
        {
            get { return _dataElementOutput; }
            set
            {
                // Rejects values that are not defined members of DataElementOutput, such as a
                // casted integer.
                ArgumentValidator.ValidateEnum(value, typeof(DataElementOutput));
                _dataElementOutput = value;
            }
        }
		private DataElementOutput _dataElementOutput = DataElementOutput.Auto;

		/// <summary>
		/// Gets or sets a value that indicates whether page breaks are allowed within this report item on the rendered report document. <br/>
		/// </summary>
		public bool KeepTogether { get; set; }

        internal bool KeepTogetherDefault;
        internal const bool DefaultKeepTogether = false;

        /// <summary>
        /// <see cref="IReportComponent.GetExpressions"/>
        /// </summary>
        /// <returns></returns>
        public virtual ExpressionInfo[] GetExpressions()
        {
            // The expression properties are settable and may hold null, so nulls are dropped
            // before the array is built.
            return
                Style.GetExpressions()
                    .Concat(new[] {
                        ToolTip,
                        Label,
                        Bookmark,
                        Visibility.Hidden})
                    .Where(x => x != null).ToArray();
        }

		/// <summary>
		/// Gets or sets an tooltip for the report item.
		/// </summary>
		public ExpressionInfo ToolTip { get; set; } = ExpressionInfo.EmptyString;

		/// <summary>
		/// Gets or sets a label for the report item that can be used to identify the report item in the document outline.
		/// </summary>
		public ExpressionInfo Label { get; set; } = ExpressionInfo.EmptyString;

		/// <summary>
		/// Gets or sets the name of an HTML anchor that is placed at the start of the report item. This is used by the action Bookmark link and is not available in server-side renderers. 
		/// </summary>
		public ExpressionInfo Bookmark { get; set; } = ExpressionInfo.EmptyString;

        string _name = "";

		/// <summary>
		/// Gets or sets an element for including custom XML in a report definition.<br/>
		/// </summary>
		public Custom Custom { get; set; } = new Custom();

		/// <summary>
		/// There is no All-In-One code sample for this property.
		/// </summary>
		public string LayerName { get; set; } = DefaultLayerName;

		/// <summary>
		/// Validates the Report Item for validity and logical consistency according to the Report Definition Language (RDL) specification version 2006.<br/>
		/// All validation errors are collected before the exception is thrown.
		/// </summary>
		public virtual ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }
            List<ValidationEntry> errors = new List<ValidationEntry>();

            // A name that fails control-name rules is an error unless the context marks names as
            // optional.
            if (!context.NameValidator.ValidateName(Name, NameType.Control))
            {
                object nameIsOptional = context.ContextualInformation["NameIsOptional"];
                // Only a boxed true suppresses the error. A missing key, a non-bool value or false
                // still reports it.
                if (nameIsOptional == null || !(nameIsOptional is bool) || !((bool) nameIsOptional))
                {
                    ValidationReportException validationException = new ValidationReportException(
                        ValidationReportException.ErrorCodes.BadReportItemName,
                        string.Format(CultureInfo.InvariantCulture, AssemblyResources.Resources.BadReportItemName, Name));
                    validationException.Data["Name"] = Name;
                    errors.Add(new ValidationEntry(Severity.Error, validationException.Message, validationException,
                        this));
                }
            }

            // Invalid Label, ToolTip and Bookmark expressions are added as warnings, not errors,
            // and validation goes on.
            ReportComponentChecks.AddWarning(Label, errors, context, "InvalidReportItemExpression", new object[] { GetType().Name, "Label", Label }, this);
            ReportComponentChecks.AddWarning(ToolTip, errors, context, "InvalidReportItemExpression", new object[] { GetType().Name, "ToolTip", ToolTip }, this);
            ReportComponentChecks.AddWarning(Bookmark, errors, context, "InvalidReportItemExpression", new object[] { GetType().Name, "Bookmark", Bookmark }, this);

            errors.AddRange(Action.Validate(context));

            // Only items with a bookmark link or drillthrough target are checked for placement in
            // a page header or footer.
            if (!Action.BookmarkLink.IsEmptyString || !Action.Drillthrough.ReportName.IsEmptyString)
            {
                // Both tests must pass before the error is added: the name resolves to a page
                // header or footer control, and a PageHeaderFooter is among the parent's
                // ancestors.
                if (ReportComponentChecks.IsPageHeaderFooterControl(Parent, context, Name))
                {
                    IReportComponent r = Parent;
                    if (r != null && ReportComponentChecks.HasAncestorOfType(r, typeof (PageHeaderFooter)))
                    {                    
                        ValidationReportException validationException = new ValidationReportException(
                            ValidationReportException.ErrorCodes.InvalidActionControlInPageHeaderFooter,
                            string.Format(CultureInfo.InvariantCulture,
                                AssemblyResources.Resources.InvalidActionControlInPageHeaderFooter, Name));
                        validationException.Data["Name"] = Name;
                        errors.Add(new ValidationEntry(Severity.Error, validationException.Message,
                            validationException, this));
                    }
                }
            }
            // An item toggled by another item may neither sit in a page header or footer nor be
            // toggled by a control placed there.
            if (Visibility.ToggleItem.Length > 0)
            {
                IReportComponent r = Parent;
                if (r != null)
                {
                    // The item itself lies inside a page header or footer.
                    if (ReportComponentChecks.HasAncestorOfType(r, typeof (PageHeaderFooter)))
                    {
                        ValidationReportException validationException = new ValidationReportException(
                            ValidationReportException.ErrorCodes.InvalidToggleControlInPageHeaderFooter,
                            string.Format(CultureInfo.InvariantCulture, AssemblyResources.Resources.InvalidToggleControlInPageHeaderFooter, Name));
                        validationException.Data["Name"] = Name;
                        errors.Add(new ValidationEntry(Severity.Error, validationException.Message,
                            validationException, this));
                    }
                    // The toggle source named by ToggleItem is a page header or footer control.
                    // This is reported apart from the check above, so both errors can appear
                    // together.
                    if (ReportComponentChecks.IsPageHeaderFooterControl(Parent, context, Visibility.ToggleItem))
                    {
                        ValidationReportException validationException = new ValidationReportException(
                            ValidationReportException.ErrorCodes.InvalidToggleItemReference,
                            string.Format(CultureInfo.InvariantCulture, AssemblyResources.Resources.InvalidToggleItemReference, Name));
                        validationException.Data["Name"] = Name;
                        errors.Add(new ValidationEntry(Severity.Error, validationException.Message, validationException,
                            this));
                    }
                }
            }
            // Visibility and style entries come last. Every entry is collected and returned, and
            // nothing is thrown here.
            errors.AddRange(Visibility.Validate(context));
            errors.AddRange(Style.Validate(context));
            return errors.ToArray();
        }

        private bool DataRegionInReportItemCollection(string repeatWith)
        {
            if (Parent == null) return false;
            foreach (object component in Parent.Components)
            {
                DataRegion dataRegion = component as DataRegion;
                if (dataRegion != null && dataRegion.Name == repeatWith)
                    return true;
            }
            return false;
        }

    }
}
