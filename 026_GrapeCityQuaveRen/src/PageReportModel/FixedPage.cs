namespace GrapeCity.QuaveRen.PageReportModel
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using Rdl;

    /// <summary>
    /// Defines a functionality specific to page reports.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class FixedPage : DataRegion
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FixedPage" /> class.
        /// </summary>
        public FixedPage()
        {
            this.Grouping = new Grouping();
            this.Sorting = new SortByCollection();
            this.Pages = new PageCollection();
            // Every page added through Pages gets this FixedPage as its Parent, which Page.Site
            // falls back on.
            this.Pages.ItemAdded += new PageCollectionEventHandler(this.OnItemAdded);
        }

        private void OnItemAdded(object sender, PageCollectionEventArgs e)
        {
            e.Value.Parent = this;
        }

        /// <summary>
        /// Gets or sets the grouping definition.
        /// </summary>
        public Grouping Grouping { get; set; }

        /// <summary>
        /// Gets a collection of sorting definitions.
        /// </summary>
        public SortByCollection Sorting { get; private set; }

        /// <summary>
        /// Gets a collection of page definitions.
        /// </summary>
        public PageCollection Pages { get; private set; }

        /// <summary>
        /// Gets a collection of report components that are a part of the component definition.
        /// </summary>
        public ReportComponentCollection Components => new ReportComponentCollection(
            this.Pages.Cast<IReportComponent>().ToArray());

        /// <summary>
        /// Gets report items of the fixed page.
        /// </summary>
        public IEnumerable<ReportItem> ReportItems => this.Pages.SelectMany(
            page => page.ReportItems,
            (page, it) => it);

        /// <summary>
        /// Gets child scope definitions.
        /// </summary>
        public override IEnumerable ChildScopes
        {
            get
            {
                // Materialized with ToList so callers get a snapshot that does not re-walk the
                // pages on each enumeration.
                return this.ReportItemsInScope.OfType<IScopeDefinition>().ToList();
            }
        }

        /// <summary>
        /// Gets report items in the scope of component (without nested scopes).
        /// </summary>
        public override IEnumerable ReportItemsInScope
        {
            get
            {
                return RomUtils.GetReportItemsFromScopeRecursively(this.ReportItems);
            }
        }

        /// <summary>
        /// Points to Validate FixedPage is valid or not
        /// </summary>
        /// <param name="context">ValidationContext</param>
        /// <returns>ValidationEntry[]</returns>
        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null) throw new System.ArgumentNullException(nameof(context));
            var errors = new List<ValidationEntry>();
            // Grouping is validated only when it has group expressions; an empty grouping adds no
            // entries.
            if (Grouping.GroupExpressions.Count > 0)
            {
                errors.AddRange(this.Grouping.Validate(context));
            }
            foreach (var sort in Sorting)
                errors.AddRange(sort.Validate(context));
            // The flag is set only around base.Validate so the base check treats a missing data
            // set as allowed for a fixed page; it is removed right after so it never leaks to
            // other elements sharing the context. An exception in base.Validate would leave it
            // set.
            context.ContextualInformation.Add("DataSetIsOptional", true);
            errors.AddRange(base.Validate(context));
            context.ContextualInformation.Remove("DataSetIsOptional");
            return errors.ToArray();
        }

        /// <summary>
        /// Retrieves all data expressions on data region.
        /// </summary>
        /// <returns>Background,ReportItems etc. expressions</returns>
        public override GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo[] GetExpressions()
        {
            // Null expressions from base, sorting or grouping are dropped, so the result never
            // holds nulls.
            return base.GetExpressions()
                             .Concat(from s in this.Sorting select s.SortExpression)
                             .Concat(this.Grouping == null ? Enumerable.Empty<GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo>() : this.Grouping.GetExpressions())
                             .Where(x => x != null)
                             .ToArray();
        }
    }

    /// <summary>
    /// Represents list of page definitions.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class Page : ReportComponentContainer
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Page" /> class.
        /// </summary>
        public Page()
        {
            this.Style = new Style();
        }

        /// <summary>
        /// Gets or sets the page style definition.
        /// </summary>
        public Style Style { get; set; }

        /// <summary>
        /// Gets or sets the site object associated with the component.
        /// </summary>
        /// <returns>An <see cref="T:System.ComponentModel.ISite" /> interface that represents the site object associated with this component. If no site object is specified, this value defaults to null.</returns>
        public new ISite? Site
        {
            // A page with no own site borrows its parent's site; the setter ignores assignments,
            // so the site can only come from base or the parent.
            get => base.Site ?? Parent?.Site;
            set { }
        }

        /// <summary>
        /// Gets or sets whether this placeholder needs to check the data during export.
        /// </summary>
        public bool ThrowIfPlaceHoldersEmpty { get; set; }
    }
}
