using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Containers may be used to organize report items.
	/// </summary>
	[ToolboxItem(false)]
    [DisplayNameKey("ContainerDisplayName")]
    public sealed class Container : ShapeBase, IRdlContainer, IReportComponent, IDisposable
    {
        bool _pageBreakAtStart;
        bool _pageBreakAtEnd;
        StartNewPage _startNewPage;
        ReportItemCollection _reportItems = new ReportItemCollection();
        bool _sorted;
        bool _canGrow = true;

        /// <summary>
        /// Specifies the page name for the Container.
        /// Type: ExpressionInfo
        /// </summary>
        public ExpressionInfo PageName { get; set; } = ExpressionInfo.EmptyString;

        /// <summary>
        /// Constructor
        /// </summary>
        public Container() : base()
        {
            // Defaults make a new container a rounded rectangle that is kept together on one page.
            ShapeStyle = "RoundRect";
            KeepTogether = true;
            KeepTogetherDefault = true;
            // Every item added afterwards gets this container as its parent and marks the current
            // order as unsorted.
            this._reportItems.ItemAdded += new ReportItemCollectionEventHandler(_reportItems_ItemAdded);
        }

        void _reportItems_ItemAdded(object sender, ReportItemCollectionEventArgs e)
        {
            // Cleared on every add so the next SortReportItems call sorts again rather than
            // trusting an old order.
            this._sorted = false;
            e.Value.Parent = this;
        }

        /// <summary>
        /// ReportItems contains the collection of ReportItem's in the Container.
        /// Type: ReportItemCollection
        /// </summary>
        public ReportItemCollection ReportItems
        {
            get { return this._reportItems; }
        }

        public void SortReportItems()
        {
            // The collection and flag are passed by reference, so the helper may replace the
            // collection; the add handler is passed with them.
            RomUtils.SortReportItems(_reportItems_ItemAdded, ref this._reportItems, ref this._sorted);
        }

        /// <summary>
        /// Specifies if a page break should be generated at the start of the container.
        /// Type: bool
        /// Default: false
        /// Valid values: true or false
        /// </summary>
        public bool PageBreakAtStart
        {
            get
            {
                return this._pageBreakAtStart;
            }
            set
            {
                this._pageBreakAtStart = value;
            }
        }

        /// <summary>
        /// Specifies if a page break should be generated at the end of the container.
        /// Type: bool
        /// Default: false
        /// Valid values: true or false
        /// </summary>
        public bool PageBreakAtEnd
        {
            get
            {
                return this._pageBreakAtEnd;
            }
            set
            {
                this._pageBreakAtEnd = value;
            }
        }
        /// <summary>
        /// Specifies whether the container must be rendered on a new page.
        /// </summary>
        public StartNewPage NewPage
        {
            get { return this._startNewPage; }
            set { _startNewPage = value; }
        }

        /// <summary>
        /// Specifies whether a Container can growth vertically. If a Container can't fully render on a page in its current size, but
        /// can be expanded, this property allows the Container to be rendered on the page in an expanded size.
        /// Type: bool
        /// Default: true
        /// Valid values: true or false
        /// </summary>
        [Obsolete("Use Overflow.Grow instead")]
        public bool CanGrow
        {
            get { return this._canGrow; }
            set
            {
                this._canGrow = value;
                // Only true forces Overflow to Grow; setting false leaves Overflow as it was.
                if (this._canGrow)
                    this.Overflow = Overflow.Grow;
            }
        }

        public Overflow Overflow { get; set; }


        /// <summary>
        /// A container of nested components.
        /// </summary>
		public ReportComponentCollection Components
		{
			get
			{
				// Copies the items into a new array on each get, so the returned collection
				// reflects the items at call time.
				IReportComponent[] comps = new IReportComponent[ReportItems.Count];
				ReportItems.CopyTo(comps, 0);
				return new ReportComponentCollection(comps);
			}
		}

        /// <summary>
        /// Validate the Container.
        /// </summary>
        /// <param name="context">validation context</param>
        /// <returns>collection of validation entries</returns>
        public override ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            var az = new List<ValidationEntry>();
            string sMsg;

            // Page breaks on an empty container are reported only as information, not as a warning
            // or error.
            if (this.ReportItems.Count == 0)
            {
                if (this.PageBreakAtEnd || this.PageBreakAtStart)
                {
                    sMsg = string.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.PageBreaksIgnored, "Rectangle", this.Name);
                    az.Add(new ValidationEntry(Severity.Information, sMsg, this));
                }
            }

            // Verify that radius values are between 0 and half the height or width.
            float maxRadius = (float)(Math.Min(this.Width.ToTwips(), this.Height.ToTwips())) / 2;
            // Example: width 2in (2880 twips) and height 1in (1440 twips) allow a radius of at
            // most 720 twips.
            foreach (var rr in this.RoundingRadius.GetExpressions())
            {
                if (rr != null && rr.IsConstant && !rr.IsEmptyString) // apply validation only for constants, expressions are handled by evaluator
                {
                    var value = rr.EvalConst(false);
                    if (value != null)
                    {
                        string sValue = value.ToString();
                        if (sValue.Length > 0)
                        {
                            // The constant is trimmed and read as a Length, then compared in twips
                            // against the limit.
                            if (((Length)sValue.Trim()).ToTwips() > maxRadius)
                            {
                                string sMsg2 = string.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.RoundingRadiusLarge, Name);
                                az.Add(new ValidationEntry(Severity.Warning, sMsg2, this));
                                // Stops after the first oversized radius, so at most one warning
                                // is added however many corners exceed the limit.
                                break;
                            }
                        }
                    }
                }
            }

            // The radius's own validation always runs, including for non-constant expressions
            // skipped above.
            az.AddRange(this.RoundingRadius.Validate(context));

            az.AddRange(base.Validate(context));

            return az.ToArray();
        }

        /// <summary>
        /// GetExpressions returns the expressions contained in the Container in an array.
        /// </summary>
        /// <returns>array of expressions</returns>
        public override ExpressionInfo[] GetExpressions()
        {
            var exprs = new List<ExpressionInfo>(base.GetExpressions());
            exprs.AddRange(this.RoundingRadius.GetExpressions());

            // Both sources may yield null entries; they are dropped so callers never receive null
            // expressions.
            return exprs.Where(x => x != null).ToArray();
        }

        /// <summary>
        /// Specifies whether the Container consumes white space.
        /// </summary>
        public bool ConsumeWhiteSpace { get; set; }
    }
}
