using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using FixedPage = GrapeCity.QuaveRen.Rendering.Components.FixedPage;
using Page = GrapeCity.QuaveRen.PageReportModel.Page;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// One group's output of a fixed page; equality and hashing follow the group data scope, not
    /// the index.
    /// </summary>
    internal sealed class FixedPageContent : IFixedPageContent, IDocumentMapItem, ISectionRegion
    {
        private readonly IDataScopeInternal fixedPageScope;
        private readonly int fixedPageIndex;
        private FixedPage parent;
        
        internal FixedPageContent(FixedPage parent, IDataScopeInternal dataScope, int index)
        {
            if (parent == null)
            {
                throw new ArgumentNullException(nameof(parent));
            }

            if (dataScope == null)
            {
                throw new ArgumentNullException(nameof(dataScope));
            }

            Parent = parent;
            fixedPageScope = dataScope;
            fixedPageIndex = index;
        }
        
        public FixedPage Parent
        {
            get => parent;
            private set => parent = value;
        }

        public IEnumerable<IPage> Pages => GetDefinitions().Select(CreatePage);

        // The built 063 IFixedPageContent hands the pages out as an item collection.
        IItemCollection<IPage> IFixedPageContent.Pages => Pages.ToLazyItemCollection();

        /// <summary>
        /// A null label result becomes an empty string, so callers always get a string.
        /// </summary>
        public string Label => ((IExpressionEvaluatorService)fixedPageScope).Evaluate<string>(Parent.Definition.Grouping.Label) ?? string.Empty;

        internal IEnumerable<IRenderComponent> PageRenderComponents => Pages.SelectMany(page => page.ReportItems, (page, it) => it);

        /// <summary>
        /// Gets a value indicating whether the fixed page item should be forced to start on a new section.
        /// </summary>
        public bool NewSection => Parent.NewSection;

        private IPage CreatePage(Page def)
        {
            return new RenderedPage2(Parent.RenderingContext, def, fixedPageScope);
        }

        private IEnumerable<Page> GetDefinitions()
        {
            var definitions = Parent.Definition.Pages;
            // With a single page or a single group, every page, including table-of-contents pages,
            // is kept.
            if (definitions.Count <= 1 || Parent.GroupCount <= 1)
            {
                return definitions;
            }
            return IterateDefinitions();
        }

        private IEnumerable<Page> IterateDefinitions()
        {
            var definitions = Parent.Definition.Pages;
            // The first and last flags can both be true only when GroupCount is 1, which the
            // caller already handles.
            var isFirst = fixedPageIndex == 0;
            var isLast = fixedPageIndex == Parent.GroupCount - 1;
            for (var i = 0; i < definitions.Count; i++)
            {
                var page = definitions[i];
                // A table-of-contents page in the last position appears only in the last group,
                // and one in any other position appears only in the first. With three groups and a
                // TOC on page 0, group 0 keeps it while groups 1 and 2 drop it.
                if (page.HasToc() && (i == definitions.Count - 1 ? !isLast : !isFirst))
                {
                    continue;
                }
                yield return page;
            }
        }

        /// <summary>
        /// Serves as the hash function for the fixed page content.
        /// </summary>
        /// <returns>The hash code of the underlying data scope.</returns>
        public override int GetHashCode()
        {
            return fixedPageScope.GetHashCode();
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="obj">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the other parameter; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            // Two contents are equal when their scopes are equal, which keeps this consistent with
            // GetHashCode.
            return obj is FixedPageContent fpc ? Equals(fpc.fixedPageScope, fixedPageScope) : false;
        }
    }
}
