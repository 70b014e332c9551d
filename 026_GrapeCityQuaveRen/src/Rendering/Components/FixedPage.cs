using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.Enterprise.Data.DataEngine;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// Renders one fixed-page output per group member of its data scope, with each output holding
    /// the page definitions filtered by FixedPageContent.
    /// </summary>
    internal sealed class FixedPage :
        DataRegionItemBase,
        IFixedPage
    {
        /// <summary>
        /// Creates a new instance of the FixedPage class.
        /// </summary>
        /// <param name="program">The program that the item is based on.</param>
        /// <param name="dataScope">The data scope of the item.</param>
        public FixedPage(ProgramImpl program, IDataScopeInternal dataScope)
            : base(program, dataScope)
        {
        }

        /// <summary>
        /// Narrows the base report item definition to the page model type so Pages and Grouping are
        /// reachable.
        /// </summary>
        internal GrapeCity.QuaveRen.PageReportModel.FixedPage Definition => (GrapeCity.QuaveRen.PageReportModel.FixedPage)ReportItemDefinition;

        /// <summary>
        /// Gets the Style for a specific page section.
        /// </summary>
        /// <param name="pageIndex">Index into the Pages collection.</param>
        /// <returns>The style for a specific page section.</returns>
        /// <exception cref="System.ArgumentException">pageIndex is less than zero or greater than the index of the last
        /// item in the collection.</exception>
        public IStyle GetStyle(int pageIndex)
        {
            // Valid indexes run from zero to Pages.Count minus one, so with three pages, index 3
            // throws.
            if (pageIndex < 0 || pageIndex >= Definition.Pages.Count)
            {
                throw new ArgumentException(nameof(pageIndex));
            }

            var styleDef = Definition.Pages[pageIndex].Style;
            // The style is compiled against this item's data scope, so style expressions evaluate
            // per group.
            var styleProgram = RenderingContext.GetProgram(styleDef, DataScope);
            return RenderingContext.CreateStyle(styleProgram, DataScope);
        }

        /// <summary>
        /// Gets a value indicating whether the fixed page item should be forced to start on a new section.
        /// </summary>
        public override bool NewSection => Definition.Grouping.NewSection;

        /// <summary>
        /// Gets the instances of the fixed page contents (the report contents for the different page outputs).
        /// </summary>
        public IItemCollection<IFixedPageContent> Contents
        {
            get
            {
                // The scope is cast without a check, so this item must always be built over a
                // GroupDataScope.
                var ds = (GroupDataScope)DataScope;
                if (ds.NoRows)
                {
                    // With no rows, a single member is built at position 0 from the first parent's
                    // scope values, so the pages still render once.
                    var parentScope = (IDataScopeInternal)ds.Parents[0];
                    return new[] { CreateItem(ds.CreateMember(new DataTree<object>.Scope(parentScope.Scope.Values, 0), null), 0) }.ToItemCollection();
                }

                // Members are projected lazily, so each content is created only when enumerated,
                // with its index taken from the Select position.
                return ds.GetMembers().Select(CreateItem).ToLazyItemCollection();
            }
        }

        // The built 063 IFixedPage hands the contents out as an IList.
        IList<IFixedPageContent> IFixedPage.Contents => Contents.ToList();

        /// <summary>
        /// Gets the number of fixed page outputs created from the fixed page.
        /// </summary>
        public int GroupCount
        {
            get
            {
                var ds = (GroupDataScope)DataScope;
                // Matches Contents: one output when there are no rows, otherwise one per member.
                return ds.NoRows ? 1 : ds.MemberCount;
            }
        }

        private IFixedPageContent CreateItem(IDataScopeInternal dataScope, int index) =>
            new FixedPageContent(this, dataScope, index);

        /// <summary>
        /// Gets a sequence of IRenderComponents created by this component.
        /// </summary>
        public override IEnumerable<IRenderComponent> RenderComponents => Contents.Cast<FixedPageContent>().SelectMany(g => g.PageRenderComponents, (g, c) => c);

        /// <summary>
        /// Compiled program for a fixed page that holds one style program per page definition, in
        /// page order.
        /// </summary>
        public sealed class ProgramImpl : ProgramBase2<GrapeCity.QuaveRen.PageReportModel.FixedPage>
        {
            public readonly StyleProgram[] PageStyles;

            public ProgramImpl(IProgramServices services, GrapeCity.QuaveRen.PageReportModel.FixedPage item, Content dataContent)
                : base(services, item, dataContent)
            {
                PageStyles = item.Pages.Select(p => MakeStyle(p.Style, dataContent: dataContent)).ToArray();

                // A base that already needs rendering services keeps that flag, and the page
                // styles are only checked when it does not.
                if (RequiresRenderingServices)
                {
                    return;
                }
                // Null style programs are skipped, so pages without a style never turn the flag
                // on.
                RequiresRenderingServices = PageStyles.Any(t => t != null && t.RequiresRenderingServices);
            }
        }
    }
}
