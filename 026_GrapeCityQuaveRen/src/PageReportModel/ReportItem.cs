/*
 * Abstract base for laid-out report items, holding position and size, naming, styling, action,
 * visibility and layer. Length and enum setters pass each value through Validator2 before storing
 * it. String setters store null as "". GetExpressions gathers the item's expressions. Validate
 * checks the name, warns on bad Label, ToolTip and Bookmark expressions, and rejects actions or
 * toggles tied to page header or footer content. It then appends the entries from Action,
 * Visibility and Style in that order.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;

    [Guid("A95FEEC8-DCC3-4daa-90BA-945B4B6D28B9")]
    public abstract class ReportItem : ReportComponent, IExpressionSource, IValidateable
    {
        /// <summary>
        /// LayerName starts as this value, and ReportItemComparer uses LayerName as its last
        /// tie-breaker.
        /// </summary>
        public const string DefaultLayerName = "default";
        internal const bool DefaultKeepTogether = false;

        /// <summary>
        /// Together with the null-to-"" setters, these start values keep Name, LinkToChild and
        /// DataElementName non-null.
        /// </summary>
        private string _name = "";
        private Length _top;
        private Length _left;
        private Length _height;
        private Length _width;
        private int _zIndex;
        private string _linkToChild = "";
        private string _dataElementName = "";
        private DataElementOutput _dataElementOutput;
        internal bool KeepTogetherDefault;

        protected ReportItem()
        {
        }

        public string Name
        {
            get { return _name; }
            set { _name = value ?? ""; }
        }

        /// <summary>
        /// The explicit interface member returns the same Name as the public property.
        /// </summary>
        string IExpressionSource.Name => Name;

        public Length Top
        {
            get { return _top; }
            set
            {
                Validator2.ValidateLength(value);
                _top = value;
            }
        }

        public Length Left
        {
            get { return _left; }
            set
            {
                Validator2.ValidateLength(value);
                _left = value;
            }
        }

        /// <summary>
        /// Height and Width are virtual so derived items can override them. The base setters
        /// validate the same way as Top and Left.
        /// </summary>
        public virtual Length Height
        {
            get { return _height; }
            set
            {
                Validator2.ValidateLength(value);
                _height = value;
            }
        }

        public virtual Length Width
        {
            get { return _width; }
            set
            {
                Validator2.ValidateLength(value);
                _width = value;
            }
        }

        public int ZIndex
        {
            get { return _zIndex; }
            set
            {
                Validator2.ValidateInteger(value);
                _zIndex = value;
            }
        }

        public string LinkToChild
        {
            get { return _linkToChild; }
            set { _linkToChild = value ?? ""; }
        }

        public string DataElementName
        {
            get { return _dataElementName; }
            set { _dataElementName = value ?? ""; }
        }

        public DataElementOutput DataElementOutput
        {
            get { return _dataElementOutput; }
            set
            {
                Validator2.ValidateEnum(value, typeof(DataElementOutput));
                _dataElementOutput = value;
            }
        }

        public bool KeepTogether { get; set; }

        /// <summary>
        /// Style, Action, Visibility and Custom are created up front. Validate and GetExpressions
        /// dereference Style, Action and Visibility without null checks, so these must not be set
        /// to null.
        /// </summary>
        public Style Style { get; set; } = new Style();

        public Action Action { get; set; } = new Action();

        public Visibility Visibility { get; set; } = new Visibility();

        public ExpressionInfo ToolTip { get; set; } = ExpressionInfo.EmptyString;

        public ExpressionInfo Label { get; set; } = ExpressionInfo.EmptyString;

        public ExpressionInfo Bookmark { get; set; } = ExpressionInfo.EmptyString;

        public Custom Custom { get; set; } = new Custom();

        public string LayerName { get; set; } = DefaultLayerName;


        /// <summary>
        /// Returns all expressions contained in this report item.
        /// </summary>
        public virtual GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo[] GetExpressions()
        {
            // Style expressions come first, then ToolTip, Label, Bookmark and Visibility.Hidden.
            // Nulls are dropped. Derived items can override to add their own.
            return Style.GetExpressions()
                .Concat(new[] {ToolTip, Label, Bookmark, Visibility.Hidden})
                .Where(x => x != null)
                .ToArray();
        }

        #region Validation

        public virtual ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            var entries = new List<ValidationEntry>();

            // The name is checked as a control name by the context's validator. A failed check
            // adds an error naming the item.
            if (context.NameValidator.ValidateName(Name, NameType.Control) == false)
            {
                var errorMessage = string.Format(Rdl.AssemblyResources.Resources.BadReportItemName, Name);
                entries.Add(new ValidationEntry(Severity.Error, errorMessage, new InvalidOperationException(errorMessage),
                    this));
            }

            // The runtime type name goes into each warning, so messages name the concrete item
            // kind.
            ReportValidationHelpers.AddExpressionWarning(Label, entries, context, "InvalidReportItemExpression", new object[]
            {
                GetType().Name, "Label", Label
            }, this);

            ReportValidationHelpers.AddExpressionWarning(ToolTip, entries, context, "InvalidReportItemExpression", new object[]
            {
                GetType().Name, "ToolTip", ToolTip
            }, this);

            ReportValidationHelpers.AddExpressionWarning(Bookmark, entries, context, "InvalidReportItemExpression", new object[]
            {
                GetType().Name, "Bookmark", Bookmark
            }, this);


            // Action entries are added before the header/footer checks below.
            entries.AddRange(Action.Validate(context));
            // A hyperlink alone does not trigger this check; only a bookmark link or drillthrough
            // report name does.
            if (Action.BookmarkLink.IsEmptyString == false ||
                Action.Drillthrough.ReportName.IsEmptyString == false)
            {
                if (ReportValidationHelpers.IsPageHeaderFooterControl(Parent, context, Name))
                {
                    var parent = Parent;
                    // An error needs both conditions: the name is a page header/footer control,
                    // and the parent has a PageHeaderFooter ancestor.
                    if (parent != null && ReportValidationHelpers.HasAncestorOfType(parent, typeof(PageHeaderFooter)))
                    {
                        string errorText = string.Format(Rdl.AssemblyResources.Resources.InvalidActionControlInPageHeaderFooter, Name);
                        entries.Add(new ValidationEntry(Severity.Error, errorText, new InvalidOperationException(errorText),
                            this));
                    }
                }
            }

            // Runs only when a toggle item name is set. The two checks below are independent, so
            // both errors can be added.
            if (Visibility.ToggleItem.Length > 0)
            {
                var componentTotals = Parent;

                if (componentTotals != null)
                {
                    if (ReportValidationHelpers.HasAncestorOfType(componentTotals, typeof(PageHeaderFooter)))
                    {
                        var errorText = string.Format(Rdl.AssemblyResources.Resources.InvalidToggleControlInPageHeaderFooter, Name);

                        entries.Add(new ValidationEntry(Severity.Error, errorText, new InvalidOperationException(errorText),
                            this));
                    }
                    // Unlike the check above, this one tests the toggle target's name, not this
                    // item's own name.
                    if (ReportValidationHelpers.IsPageHeaderFooterControl(Parent, context, Visibility.ToggleItem))
                    {
                        var errorText = string.Format(Rdl.AssemblyResources.Resources.InvalidToggleItemReference, Name);

                        entries.Add(new ValidationEntry(Severity.Error, errorText, new InvalidOperationException(errorText),
                            this));
                    }
                }
            }

            // Visibility and Style entries come last in the result.
            entries.AddRange(Visibility.Validate(context));
            entries.AddRange(Style.Validate(context));
            return entries.ToArray();
        }

        /// <summary>
        /// Looks through the parent's components for a DataRegion whose Name equals repeatWith
        /// exactly, using ordinal, case-sensitive ==. It returns false when there is no parent or
        /// no match.
        /// </summary>
        private bool DataRegionInReportItemCollection(string repeatWith)
        {
            if (Parent == null)
            {
                return false;
            }
            else
            {
                foreach (var reportItem in Parent.Components)
                {
                    var dataRegion = reportItem as DataRegion;
                    if (dataRegion != null)
                    {
                        if (dataRegion.Name == repeatWith)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        #endregion
    }
}
