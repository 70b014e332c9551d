/*
 * Compiles a report item definition into a program that rendering evaluates later. Bookmark,
 * tooltip, label and hidden expressions become evaluators, and style and action become programs of
 * their own. The constructor does this in one pass, then derives flags such as delayed or dynamic
 * hiding, static-ness and whether the item sits directly on a page. Width and height fall back to
 * the nearest sized ancestor when left undefined, subtracting the item's offset and, for fixed
 * pages, the page margins. Data region, subreport and container programs add their no-rows message
 * and page name expressions on top.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using RocketExpressions = GrapeCity.Enterprise.Data.Expressions;
using Report = GrapeCity.QuaveRen.PageReportModel.Report;

using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal class ReportItemProgram<T> : ProgramBase, IReportItemProgram<T> where T : GrapeCity.QuaveRen.PageReportModel.ReportItem
    {
        #region Properties
        public T Definition { get; private set; }
        public EvalFunc<string> Bookmark { get; private set; }
        public EvalFunc<string> ToolTip { get; private set; }
        public EvalFunc<string> Label { get; private set; }
        public EvalFunc<bool> Hidden { get; private set; }
        public StyleProgram Style { get; private set; }
        public ActionProgram Action { get; private set; }
        public Length Width { get; private set; }
        public Length Height { get; private set; }
        public bool IsHostedInFixedPage { get; private set; }
        public bool IsDelayedHidden { get; private set; }
        public bool IsDynamicallyHidden { get; private set; }

        /// <summary>
        /// Rendering services are needed when either the style program or the base needs them; a
        /// null style, as when the style name is dynamic, counts as not needing them.
        /// </summary>
        public override bool RequiresRenderingServices => (Style?.RequiresRenderingServices ?? false) || base.RequiresRenderingServices;

        /// <summary>
        /// An item is static only when the base is static and neither its style nor its action
        /// program was found non-static in the constructor.
        /// </summary>
        public virtual bool IsStatic => !_notStatic && base.IsStatic;

        public TargetDeviceKind TargetDevice { get; }
        private bool _notStatic;
        #endregion

        public ReportItemProgram(IProgramServices services, T item, Content dataContent, StyleProgram style = null)
            : base(services, dataContent)
        {
            // ReSharper disable VirtualMemberCallInContructor
            Definition = item;
            // Each expression is compiled together with a default value; the text properties pass
            // an empty string.
            Bookmark = CompileExpression(item.Bookmark, string.Empty);
            ToolTip = CompileExpression(item.ToolTip, string.Empty);
            Label = CompileExpression(item.Label, string.Empty);
            // Visibility may be absent, so the hidden expression can be null; it is passed on as
            // is, with false as the default.
            var hiddenExpression = item.Visibility?.Hidden;
            Hidden = CompileExpression(hiddenExpression, false);
            IsDelayedHidden = hiddenExpression.IsDelayedContentExpression();
            // Dynamic hiding also covers an item whose own hidden flag is constant but whose
            // report item ancestor has a computed one.
            IsDynamicallyHidden = EvalDynamicallyHidden(item);
            TargetDevice = RomUtils.GetTargetDevice(item);

            // A style program passed in by the caller wins; otherwise one is built, with lines
            // flagged for the external style lookup. MakeStyle can return null, so Style is
            // nullable.
            Style = style ?? MakeStyle(item.Style, dataContent, isLine: item is GrapeCity.QuaveRen.PageReportModel.Line);
            var action = GetAction(item);
            // An empty action yields no action program at all, so consumers must check Action for
            // null.
            Action = action.IsEmpty() ? null : new ActionProgram(this, action);
            // Comparing with false rather than negating keeps a null style or action from marking
            // the item non-static.
            if (Style?.IsStatic == false || Action?.IsStatic == false)
                _notStatic = true;
            // Only an item whose direct parent is a page counts as hosted in a fixed page; deeper
            // nesting does not.
            IsHostedInFixedPage = item.Parent is GrapeCity.QuaveRen.PageReportModel.Page;
            Width = GetWidth(item);
            Height = GetHeight(item);
        }

        /// <summary>
        /// When the style sheet service reports a dynamic style name, no program is built and null
        /// is returned. Otherwise the item style is merged with the external style found for it.
        /// Name expressions are evaluated with the constant evaluator and turned into strings, and
        /// itemStyle is passed by reference so the lookup can replace it before the merge.
        /// </summary>
        public StyleProgram MakeStyle(Style itemStyle, Content dataContent, bool isLine = false)
        {
            var ss = Services.StyleSheetService;
            if (ss != null && ss.StyleHasDynamicStyleName(itemStyle))
            {
                return null;
            }
            else
            {
                Func<RocketExpressions.ExpressionInfo, string> evaluate = x => Services.ConstEvaluator.Evaluate(x).ToString();
                Style externalStyle = ss?.GetExternalStyle(ref itemStyle, evaluate, true, isLine);
                var style = GrapeCity.QuaveRen.PageReportModel.Style.Merge(itemStyle, externalStyle);
                return new StyleProgram(Services, style, dataContent);
            }
        }

        /// <summary>
        /// True when the item's own hidden expression exists and is not constant; otherwise the
        /// answer comes from the nearest ancestor that is itself a report item, skipping other
        /// components in between. Reaching the root without one gives false.
        /// </summary>
        private static bool EvalDynamicallyHidden(GrapeCity.QuaveRen.PageReportModel.ReportItem item)
        {
            if (item.Visibility != null && item.Visibility.Hidden != null && !item.Visibility.Hidden.IsConstant)
                return true;
            var parent = item.Parent;
            while (parent != null)
            {
                if (parent is GrapeCity.QuaveRen.PageReportModel.ReportItem)
                    return EvalDynamicallyHidden((GrapeCity.QuaveRen.PageReportModel.ReportItem)parent);
                parent = ((IReportComponent)parent).Parent;
            }
            return false;
        }

        /// <summary>
        /// Example: an item in a body, inside a section 8in wide, with Left 1in resolves to 7in; as
        /// a fixed page with 0.5in left and right margins it resolves to 6in.
        /// </summary>
        internal static Length GetWidth(GrapeCity.QuaveRen.PageReportModel.ReportItem item)
        {
            // Get Definition.Width but, if undefined, get it from parents
            var width = item.Width;
            if (!width.IsUndefined)
                return width;
            width = Length.Zero;
            // Lines keep zero instead of inheriting a size.
            if (item is GrapeCity.QuaveRen.PageReportModel.Line)
                return width;
            // Besides body and header/footer parents, a report item parent gives its own resolved
            // width minus Left, and any other parent returns the undefined width unchanged.
            if (item.Parent is Body || item.Parent is PageHeaderFooter)
            {
                width = GetParentWidth(item) - item.Left;
                if (item is FixedPage)
                {
                    var width1 = width; // tmp variable
                    var leftMargins = ((item.Parent as IReportComponent)?.Parent) switch
                    {
                        ReportSection reportSection => reportSection.Page.LeftMargin + reportSection.Page.RightMargin,
                        Report report => report.LeftMargin + report.RightMargin,
                        _ => Length.Zero
                    };
                    width = width1 - leftMargins;
                }
            }
            else if (item.Parent is GrapeCity.QuaveRen.PageReportModel.ReportItem parent)
                width = GetWidth(parent) - item.Left;
            else
                return item.Width;
            return width;
        }

        /// <summary>
        /// Looks two levels up, past the body or header/footer, to the owning section or report;
        /// any other grandparent gives zero.
        /// </summary>
        internal static Length GetParentWidth(GrapeCity.QuaveRen.PageReportModel.ReportItem item)
        {
            return (((item.Parent as IReportComponent)?.Parent) switch
            {
                ReportSection reportSection => reportSection.Width,
                Report report => report.Width,
                _ => Length.Zero
            });
        }

        /// <summary>
        /// Mirrors GetWidth vertically; for example a body 10in high and Top 2in gives 8in, less
        /// the top and bottom page margins for a fixed page.
        /// </summary>
        private static Length GetHeight(GrapeCity.QuaveRen.PageReportModel.ReportItem item)
        {
            // Get Definition.Height but, if undefined, get it from parents
            var height = item.Height;
            if (!height.IsUndefined)
                return height;
            height = Length.Zero;
            if (item is GrapeCity.QuaveRen.PageReportModel.Line)
                return height;
            if (item.Parent is Body || item.Parent is PageHeaderFooter)
            {
                // The enclosing check guarantees one of these two parents, so the throwing arm is
                // not reached.
                Length length = item.Parent switch
                {
                    Body body => body.Height,
                    PageHeaderFooter headerFooter => headerFooter.Height,
                    _ => throw new InvalidOperationException() // should be one of the previous 2
                };
                height = length - item.Top;
                if (item is FixedPage)
                {
                    var height1 = height;
                    var bottomMargins = ((item.Parent as IReportComponent)?.Parent) switch
                    {
                        ReportSection reportSection => reportSection.Page.TopMargin + reportSection.Page.BottomMargin,
                        Report report => report.TopMargin + report.BottomMargin,
                        _ => Length.Zero
                    };
                    height = height1 - bottomMargins;
                }
            }
            else if (item.Parent is GrapeCity.QuaveRen.PageReportModel.ReportItem parent)
                height = GetHeight(parent) - item.Top;
            else
                return item.Height;
            return height;
        }

        /// <summary>
        /// If no TableRow ancestor exists the item's own empty action is returned; a found row's
        /// action is returned even when it is empty itself.
        /// </summary>
        private static GrapeCity.QuaveRen.PageReportModel.Action GetAction(GrapeCity.QuaveRen.PageReportModel.ReportItem item)
        {
            // a TextBox or Image without its own Action takes the Action of the enclosing TableRow
            if (item is GrapeCity.QuaveRen.PageReportModel.TextBox || item is GrapeCity.QuaveRen.PageReportModel.Image)
            {
                var action = item.Action;
                if (action.IsEmpty())
                {
                    var parent = item.Parent;
                    while (parent != null)
                    {
                        if (parent is TableRow row)
                            return row.Action;
                        parent = ((IReportComponent)parent).Parent;
                    }
                }
            }
            return item.Action;
        }
    }

    /// <summary>
    /// Adds the no-rows text and page name expressions, both defaulting to empty strings, after the
    /// base constructor has compiled the common item expressions.
    /// </summary>
    internal class DataRegionProgram<T> : ReportItemProgram<T>, IDataRegionProgram<T> where T : GrapeCity.QuaveRen.PageReportModel.DataRegion
    {
        public EvalFunc<string> NoRows { get; private set; }
        public EvalFunc<string> PageName { get; private set; }

        public DataRegionProgram(IProgramServices services, T item, Content dataContent) : base(services, item, dataContent)
        {
            NoRows = CompileExpression(item.NoRows, string.Empty);
            PageName = CompileExpression(item.PageName, string.Empty);
        }
    }

    /// <summary>
    /// Compiles the same two expressions as a data region but exposes them as read-only fields.
    /// </summary>
    internal sealed class SubreportProgram : ReportItemProgram<GrapeCity.QuaveRen.PageReportModel.Subreport>
    {
        public readonly EvalFunc<string> NoRowsMessage;
        public readonly EvalFunc<string> PageName;

        public SubreportProgram(IProgramServices services, GrapeCity.QuaveRen.PageReportModel.Subreport item, Content dataContent)
            : base(services, item, dataContent)
        {
            NoRowsMessage = CompileExpression(item.NoRows, string.Empty);
            PageName = CompileExpression(item.PageName, string.Empty);
        }
    }

    /// <summary> A PaginatedReport Container also known as a List. </summary>
    internal class ContainerProgram : ReportItemProgram<GrapeCity.QuaveRen.PageReportModel.Container>
    {
        public EvalFunc<string> PageName { get; private set; }

        public ContainerProgram(IProgramServices services, GrapeCity.QuaveRen.PageReportModel.Container item, Content dataContent)
            : base(services, item, dataContent)
        {
            // Only the page name is added; a container carries no no-rows message here.
            PageName = CompileExpression(item.PageName, string.Empty);
        }
    }
}
