namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using GrapeCity.QuaveRen.Core.Rdl.Serialization;
    using GrapeCity.QuaveRen.Rdl.Tools;
    using GrapeCity.Enterprise.Data.Expressions;

    /// <summary>
    ///     This class is used to define a list of data value elements.
    /// </summary>
    [DisplayNameKey("ListDisplayName")]
    [ToolboxItem(false)]
    public sealed class List : DataRegion, IRdlContainer, IReportComponentContainer
    {
        private Grouping _grouping = new Grouping();

        private readonly SortByCollection _sorting = new SortByCollection();

        private ReportItemCollection _reportItems = new ReportItemCollection();

        private bool _sorted = false;

        private string _dataInstanceName = "";
        DataElementOutput _dataInstanceElementOutput = DataElementOutput.Output;
        private int _rowsOrColumnsCount = 1;
        private GrowDirection _growDirection;

        public List()
        {
            // Every item added through the collection gets this list as its parent and marks the
            // order as stale.
            _reportItems.ItemAdded += new ReportItemCollectionEventHandler(_reportItems_ItemAdded);
        }
      
        private void _reportItems_ItemAdded(object sender, ReportItemCollectionEventArgs e)
        {
            // A new item may be out of order, so the next SortReportItems call must sort again.
            _sorted = false;
            e.Value.Parent = this;
        }

        #region Public Properties

        /// <summary>
        ///     Gets the object for grouping the elements within the list.
        /// </summary>
        /// <title class="pn2">Object for grouping the elements within the list</title>
        /// <header class="pn1">Grouping
        ///     <preliminary>
        ///         This property is optional.
        ///     </preliminary>
        /// </header>
        /// <body>
        ///     <p>
        ///         Gets an object that defines one or more grouping levels within the list.
        ///         if this property is not specified or is NULL,<br/>
        ///         the list's data has no group association.
        ///     </p>
        /// </body>
        public Grouping Grouping
        {
            get
            {
                return _grouping;
            }
            set
            {
                _grouping = value;
            }
        }

        /// <summary>
        ///     Gets the List of <see cref="SortBy"/>. 
        /// </summary>
        /// <title class="pn2">List of SortBy objects</title>
        /// <header class="pn1">Sorting
        ///     <preliminary>
        ///         This property is optional.
        ///     </preliminary>
        /// </header>
        /// <body>
        ///     <p>
        ///        Gets The List of <see cref="SortBy"/> objects. each of which defines an expression to sort by.
        ///         if the sorting element is not specified, or if it is Empty, it means no sorting for this data region.
        ///     </p>
        /// </body>
        public SortByCollection Sorting
        {
            get
            {
                return _sorting;
            }
        }

        /// <summary>
        ///     Gets a list of <see cref="ReportItem"/>.
        /// </summary>
        /// <header class="pn1">ReportItems</header>
        /// <body>
        ///     <p>
        ///         Gets a list of <see cref="ReportItem"/>s for this list.
        ///         For <see cref="Table"/>, <see cref="Matrix"/>, or a rectangle, ReportItemsProperty is <b>required</b>. Otherwise, it is
        ///         <b>optional</b>.
        ///     </p>
        /// </body>
        public ReportItemCollection ReportItems
        {
            get
            {
                return _reportItems;
            }
        }
        public void SortReportItems()
        {
            // The handler and the collection are passed by reference so the helper can replace the
            // collection and keep item-added handling on the result.
            RomUtils.SortReportItems(_reportItems_ItemAdded, ref _reportItems, ref _sorted);
        }

        /// <summary>
        ///     Gets the name of the data instance.
        /// </summary>
        /// <title class="pn2">Name of the data instance</title>
        /// <header class="pn1">DataInstanceName
        ///     <preliminary>
        ///         This property is optional.
        ///     </preliminary>
        /// </header>
        /// <body>
        ///     <p>
        ///         Gets the name of the data instance.
        ///     </p>
        /// </body>
        public string DataInstanceName
        {
            get
            {
                return _dataInstanceName;
            }
            set
            {
                // Null is stored as "", so the getter never returns null.
                if (value == null)
                    value = "";
                _dataInstanceName = value;
            }
        }

        /// <summary>
        ///     Gets or sets the value indicating whether to ignore leading and trailing spaces in the text value used for an instance of a data value reportitem.
        ///     This property value applies only in a data value items of list body region.
        /// </summary>
        /// <title class="pn2">Leading and trailing space ignorance</title>
        /// <body>
        ///     <p>
        ///         Gets or sets the value indicating whether to ignore leading and trailing spaces in the text value 
        ///         used for an instance of a data value reportitem.
        ///     </p>
        /// </body>
        public bool ConsumeWhiteSpace { get; set; }

        /// <summary>
        ///     Gets or sets the value indicating the count of rows or columns depend on the given growdirection.
        /// </summary>
        /// <title class="pn2">Count of rows or columns</title>
        /// <body>
        ///     <p>
        ///         Gets or sets the value indicating the count of rows or columns depend on the given growdirection.
        ///     </p>
        /// </body>
        public int RowsOrColumnsCount
        {
            get { return _rowsOrColumnsCount; }
            set
            {
                // Values must be between 1 and 1000. The count also divides the list's width or
                // height in Validate, so 0 is not allowed.
                ArgumentValidator.ValidateInteger(value, 1, 1000);
                _rowsOrColumnsCount = value;
            }
        }

        /// <summary>
        ///     Gets or sets the value indicating whether the order (if sorted) and data
        ///     is arranged Top to Bottom, Left to Right (Rows First) or Left to Right , Top to Bottom (Column First).
        ///     By Default, the value of the GrowDirection is Rows First.
        /// </summary>
        /// <title class="pn2">Orientation of grouping.</title>
        /// <header class="pn1">GrowDirection</header>
        /// <body>
        ///     <p>
        ///         Gets or sets the value indicating whether the order (if sorted) and data is arranged Top to Bottom, Left to Right (Rows First)
        ///         or Left to Right , Top to Bottom (Columns First).
        ///     </p>
        /// </body>
        public GrowDirection GrowDirection
        {
            get { return _growDirection; }
            set { _growDirection = value; }
        }

        /// <summary>
        ///     Gets or sets the data becomes element output in the output XML.
        /// </summary>
        /// <title class="pn2">DataInstanceElementOutput</title>
        /// <header class="pn1">DataInstanceElementOutput
        ///     <preliminary>
        ///         This property is optional.
        ///     </preliminary>
        /// </header>
        /// <body>
        ///     <p>
        ///         Gets or sets the data becomes element output in the output XML.
        ///     </p>
        /// </body>
        /// <completionlist cref="DataElementOutput"/>
        public DataElementOutput DataInstanceElementOutput
        {
            get
            {
                return _dataInstanceElementOutput;
            }
            set
            {
                // Rejects values that are not defined in DataElementOutput.
                ArgumentValidator.ValidateEnum(value, typeof(DataElementOutput));
                _dataInstanceElementOutput = value;
            }
        }

        #region IComponentHost Implementation
        /// <summary>
        /// Gets the collection of first-level report components in the List in page report.
        /// </summary>
        /// <returns>The collection of first-level report components in the List in page report.</returns>
        public ReportComponentCollection Components
        {
            get
            {
                // Builds a new collection from a snapshot of the items on each call, so changes to
                // the result do not reach ReportItems.
                var collection = new ReportComponentCollection(ReportItems.ToArray());
                return collection;
            }
        }
        #endregion

        public override IEnumerable ReportItemsInScope
        {
            get
            {
                return RomUtils.GetReportItemsFromScopeRecursively(ReportItems);
            }
        }

        public override IEnumerable ChildScopes => ReportItemsInScope.OfType<IScopeDefinition>();

        #endregion Public Properties


        #region Interface Implementation

        #region IValidate Implementation
        /// <summary>
        ///     Validate the state of List component
        /// </summary>
        /// <param name="context">The List validation context.</param>
        /// <returns>Returns validation entries regarding to the List component validation.</returns>
        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> validationEntries = new List<ValidationEntry>();

            if (ReportComponentChecks.HasUnboundDataRegion(this))
            {
                // An unbound list must have a named grouping. An empty name is reported as an
                // error.
                if (this.Grouping != null && this.Grouping.Name.Length == 0)
                {
                    Rdl.Validation.ValidationReportException ex = Rdl.Validation.ValidationReportException.DataRegionWithNoGrouping(this.Name);
                    validationEntries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
                }
            }

            // validate to make sure that all of the ReportItems only occure within the bounds of a list
            if (ReportItems.Count > 0 && Width > Length.Empty && Height > Length.Empty)
            {
                // calculate the bounds of a single list item
                var totalWidth = GrowDirection == GrowDirection.Row || GrowDirection == GrowDirection.RowReverse
                    ? Width
                    : Length.DivideBy(Width, RowsOrColumnsCount);

                // Row growth splits the height into RowsOrColumnsCount cells; other directions
                // split the width. With a height of 6in and a count of 3, each cell is 2in high.
                var totalHeight = GrowDirection == GrowDirection.Row || GrowDirection == GrowDirection.RowReverse
                    ? Length.DivideBy(Height, RowsOrColumnsCount)
                    : Height;

                foreach (ReportItem item in ReportItems)
                {
                    // Edges are compared as truncated whole twips, so an overshoot of less than
                    // one twip is not reported.
                    if ((int)(item.Left + item.Width).ToTwips() > (int)totalWidth.ToTwips() || (int)(item.Top + item.Height).ToTwips() > (int)totalHeight.ToTwips())
                    {
                        var message =
                            String.Format(
                                Rdl.AssemblyResources.Resources.ReportItem_Is_out_of_the_List_Boundaries,
                                item.Name,
                                this.Name);

                        validationEntries.Add(new ValidationEntry(Severity.Error,
                                                                  message,
                                                                  new InvalidOperationException(message),
                                                                  this));
                        // Only the first out-of-bounds item is reported.
                        break;
                    }
                }
            }

            // verify that no page breaks are set for the list if it is empty
            if (ReportItems.Count == 0)
            {
                // An empty list has nothing to break around, so its page breaks are reported as
                // ignored, as information only.
                if (PageBreakAtEnd || PageBreakAtStart)
                {
                    string message =
                        String.Format(
                            Rdl.AssemblyResources.Resources.Used_Condition_Disregarded,
                            "List",
                            Name);
                    validationEntries.Add(new ValidationEntry(Severity.Information, message, this));
                }
            }
            
            // Group validation and the grouping override notice below apply only when the grouping
            // has at least one expression.
            var containsNonEmptyGrouping = this.Grouping != null && this.Grouping.GroupExpressions.Count > 0;
            if (NewSection)
            {
                var wizardName = ReportComponentChecks.GetFirstNewSectionNameInContainer(this);
                if (!string.IsNullOrEmpty(wizardName))
                {
                    string message =
                        String.Format(
                            Rdl.AssemblyResources.Resources.NewSection_Layout_List_Removed,
                            Name, wizardName);
                    validationEntries.Add(new ValidationEntry(Severity.Information, message, this));
                }
                // When both the list and its grouping request a new section, the grouping setting
                // is reported as overridden.
                if (containsNonEmptyGrouping && this.Grouping.NewSection)
                {
                    string message =
                        String.Format(
                            Rdl.AssemblyResources.Resources.NewSection_Grouping_Layout_Overridden,
                            Name, this.Grouping.Name);
                    validationEntries.Add(new ValidationEntry(Severity.Information, message, this));
                }
            }
            // Inside a fixed page, page breaks on the list are reported as ignored.
            if (ReportComponentChecks.IsInFixedPage(this))
            {
                if (PageBreakAtEnd || PageBreakAtStart)
                {
                    string message =
                        String.Format(
                            Rdl.AssemblyResources.Resources.Used_Condition_Disregarded,
                            this.GetType(),
                            Name);
                    validationEntries.Add(new ValidationEntry(Severity.Information, message, this));
                }
            }

            if (containsNonEmptyGrouping)
            {
                validationEntries.AddRange(Grouping.Validate(context));
            }
            foreach (SortBy sortBy in Sorting)
            {
                validationEntries.AddRange(sortBy.Validate(context));
            }
            // The list's own entries come first and the base data region entries after them.
            validationEntries.AddRange(base.Validate(context));

            return validationEntries.ToArray();
        }
        #endregion IValidate Implementation

        #region IExpressioned Implementation

        /// <summary>
        /// Returns an array of all expressions associated with the list.
        /// </summary>
        /// <returns>An array of all expressions associated with the list.</returns>
        public override ExpressionInfo[] GetExpressions()
        {
            var expressions = base.GetExpressions().Concat(Sorting.Cast<SortBy>().Select(s => s.SortExpression));
            IEnumerable<ExpressionInfo> groupingExpressions = this.Grouping == null
                ? Enumerable.Empty<ExpressionInfo>()
                : this.Grouping.GetExpressions();
            // Sort expressions come before grouping expressions. Null entries are dropped, so
            // callers get no null items.
            return expressions.Concat(groupingExpressions).Where(x => !ReferenceEquals(x, null)).ToArray();
        }
        #endregion IExpressioned Implementation

        #endregion

        
    }

    /// <summary>
    /// <p>
    /// Defines an expression and sorting direction
    /// by which to sort a <see cref="Table"/> or <see cref="List"/> object.
    /// </p>
    /// </summary>
    [Serializable]
    public sealed class SortBy : IValidateable
    {
        private ExpressionInfo _sortExpression;
        private SortByDirection _direction;

        /// <summary>
        /// Initializes a new instance of the <see cref="SortBy"/> class.
        /// </summary>
        public SortBy()
            : this(ExpressionInfo.EmptyString, SortByDirection.Ascending)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SortBy"/> class from existing <see cref="ExpressionInfo"/> instance and <see cref="SortByDirection"/>.
        /// </summary>
        /// <param name="sortExpression"></param>
        /// <param name="direction"></param>
        public SortBy(ExpressionInfo sortExpression, SortByDirection direction)
        {
            // A null expression is stored as the empty string expression, so the constructor never
            // leaves it null.
            _sortExpression = sortExpression ?? ExpressionInfo.EmptyString;
            _direction = direction;
        }

        /// <summary>
        /// <p>
        ///     Gets or sets the <see cref="ExpressionInfo"/> by which the instances of element are sorted.
        /// </p>
        /// </summary>
        /// <title class="pn2">
        /// SortExpression required
        /// </title>
        /// <header class="pn1">
        /// SortExpression
        /// </header>
        /// <body>
        ///     <p>
        ///         Gets  or sets the <see cref="ExpressionInfo"/> by which the instances of element are sorted.
        ///         For example, if you want to sort a customer list by last name.
        ///     </p>
        /// </body>
        public ExpressionInfo SortExpression
        {
            get
            {
                return _sortExpression;
            }
            set
            {
                _sortExpression = value;
            }
        }

        /// <summary>
        /// <p>
        /// Gets or sets the <see cref="SortByDirection"/> to use when sorting.
        /// </p>
        /// </summary>
        /// <title class="pn2">Direction for sorting</title>
        /// <header class="pn1">
        /// Direction
        /// </header>
        /// <body>
        /// <p>
        /// Gets or sets the direction to use when sorting.
        /// </p>
        /// </body>
        public SortByDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                _direction = value;
            }
        }


        #region IValidate Implementation
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            List<ValidationEntry> validationEntries = new List<ValidationEntry>();
            // A null or empty expression is a missing required element and is reported as an
            // error.
            if (SortExpression == null || SortExpression == ExpressionInfo.EmptyString)
            {
                Rdl.Validation.ValidationReportException ex = Rdl.Validation.ValidationReportException.MissingRequiredElement("SortBy", "SortExpression");
                validationEntries.Add(new ValidationEntry(Severity.Error, ex.Message, ex, this));
            }

            if (SortExpression != null && SortExpression != ExpressionInfo.EmptyString)
            {
                ReportComponentChecks.AddWarningWithFlag(SortExpression, validationEntries, context, "InvalidUnnamedElementExpression", new object[] { "SortBy", "SortExpressions", SortExpression.Expression }, this, false);

                // Sort expressions may not use running values or row numbers; that use is reported
                // as an error.
                if (SortExpression.ContainsRunningValueOrRowNumber())
                {
                    string message =
                        String.Format(Rdl.AssemblyResources.Resources.Disallow_Use_Functions6, SortExpression.Expression);
                    validationEntries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
                }
            }
            return validationEntries.ToArray();
        }
        #endregion IValidate Implementation
    }
}
