/*
 * Defines a rounded-rectangle report item that holds child report items, and checks it and its
 * corner radii. Items added to ReportItems get this container as their Parent, and each add marks
 * the collection unsorted. SortReportItems passes the collection and that flag on for re-sorting.
 * Validate collects entries from several checks in order: the empty-container page-break note, the
 * radius-size warning, RoundingRadius's own entries, and then the base shape's entries.
 */
using GrapeCity.QuaveRen.Rdl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;
using System.Drawing.Design;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.Expressions.Parser;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [ResourceDisplayName("ContainerDisplayName"), ToolboxItem(false)]
    public sealed class Container : ShapeBase, IRdlContainer, IReportComponentContainer
    {
        ReportItemCollection _reportItems = new ReportItemCollection();
        private bool _pageBreakAtStart;
        private bool _pageBreakAtEnd;
        bool _sorted;

        public ExpressionInfo PageName { get; set; } = ExpressionInfo.EmptyString;

        public Container()
        {
            // A new container starts as a rounded rectangle. Both KeepTogether and its default are
            // true, so by default the content stays together.
            this.ShapeStyle = "RoundRect";
            KeepTogether = true;
            KeepTogetherDefault = true;
            _reportItems.ItemAdded += new ReportItemCollectionEventHandler(_reportItems_ItemAdded);
        }

        void _reportItems_ItemAdded(object sender, ReportItemCollectionEventArgs e)
        {
            // Any add clears the flag, so the next SortReportItems call sorts again.
            _sorted = false;
            e.Value.Parent = this;
        }

        public ReportItemCollection ReportItems
        {
            get { return _reportItems; }
        }

        public void SortReportItems()
        {
            // The field and the flag are passed by reference, so the helper can replace
            // _reportItems and update _sorted. The add handler is passed along with them.
            RomUtils.SortReportItems(new ReportItemCollectionEventHandler(_reportItems_ItemAdded), 
                ref _reportItems, ref _sorted);
        }

        public bool PageBreakAtStart
        {
            get { return _pageBreakAtStart; }
            set { _pageBreakAtStart = value; }
        }

        public bool PageBreakAtEnd
        {
            get { return _pageBreakAtEnd; }
            set { _pageBreakAtEnd = value; }
        }

        public ReportComponentCollection Components
        {
            get
            {
                // Each get builds a new ReportComponentCollection from an array of the items
                // present at that moment.
                IReportComponent[] r = ReportItems.ToArray();
                return new ReportComponentCollection(r);
            }
        }				

        override public ValidationEntry [] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");
            List<ValidationEntry> vel = new List<ValidationEntry>();

            if (ReportItems.Count == 0)
            {
                // A page break on a container with no items gives only an Information entry, not
                // an error.
                if (PageBreakAtEnd || PageBreakAtStart)
                {
					string breakMsg = string.Format(Resources.bcja, "Rectangle", Name);
					vel.Add(new ValidationEntry(Severity.Information, breakMsg, this));
                }
            }

            // Half the smaller side. For example, a 2in by 1in container gives min(2880, 1440) / 2
            // = 720 twips.
            double minDimensionInTwips = Math.Min(Width.ToTwips(), Height.ToTwips())/(double)2;

            foreach (ExpressionInfo ei in RoundingRadius.GetExpressions())
            {
                // Only constant, non-empty radius expressions can be measured here. Expressions
                // that are evaluated at run time are skipped.
                if(ei != null && ei.IsConstant && !ei.IsEmptyString)
                {
                    object constVal = ExpressionExtensions.EvalConst(ei);
                    if(constVal != null)
                    {
                        string strRad = constVal.ToString();
                        if(strRad.Length > 0)
                        {
                            float radiusInTwips = new Length(strRad.Trim()).ToTwips();
                            // With the 720-twip limit, a constant "0.75in" (1080 twips) triggers
                            // the warning. The break limits this to one warning, however many
                            // corners are too large.
                            if(radiusInTwips > minDimensionInTwips)
                            {
                                string warning = string.Format(Resources.bcjw, Name);
                                vel.Add(new ValidationEntry(Severity.Warning, warning, this));
                                break;
                            }
                        }
                    }
                }
            }

            vel.AddRange(this.RoundingRadius.Validate(context));

            vel.AddRange(base.Validate(context));

            return vel.ToArray();
        }

        public override ExpressionInfo[] GetExpressions()
        {
            List<ExpressionInfo> el = new List<ExpressionInfo>();

            el.AddRange(base.GetExpressions());

            // The five radius expressions are appended after the base expressions, in the order
            // RoundingRadius.GetExpressions returns them.
            el.AddRange(this.RoundingRadius.GetExpressions());

            return el.ToArray();
        }

        public bool ConsumeWhiteSpace { get; set; }
    }
}
