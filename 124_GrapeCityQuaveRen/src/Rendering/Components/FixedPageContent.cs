using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// FixedPageContent はグループ後の表示の1ページ分を表し、 FixedPage から遅延的に生成される
    /// FixedPageContent は、1つ以上の Page オブジェクトで構成される
    /// </summary>
    internal sealed class FixedPageContent : IFixedPageContent
    {
        private readonly IDataScopeInternal _dataScope;
        private readonly int _index; // The index of the content in the collection of page contents inside a FixedPage (used with TOC)

        /// <summary>
        /// FixedPageContent クラスを初期化します
        /// </summary>
        /// <param name="parent">親レンダーオブジェクト</param>
        /// <param name="dataScope">データスコープ</param>
        /// <param name="index">インデックス</param>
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
            _dataScope = dataScope;
            _index = index;
        }

        /// <summary>
        /// FixedPageを取得する
        /// </summary>
        public FixedPage? Parent { get; private set; }

        /// <summary>
        /// ページの一覧を取得する
        /// </summary>
        public IEnumerable<IPage> Pages => GetPageDefinitions().Select(CreatePage);

        /// <summary>
        /// グループ後の表示項目
        /// </summary>
        public string Label => ((IExpressionEvaluatorService)_dataScope).Evaluate<string>(Parent!.Definition.Grouping!.Label) ?? string.Empty;

        /// <summary>
        /// Flattens the top-level report items of every page into one sequence; each access
        /// rebuilds the pages and items.
        /// </summary>
        internal IEnumerable<IRenderComponent> Components => Pages.SelectMany(page => page.ReportItems.Cast<IRenderComponent>(), (page, it) => it);

        [SuppressMessage("Reliability", "CA2000:オブジェクトを破棄 ('IDisposable' を実装している型のインスタンスは破棄する必要があります)", Justification = "返却するもの")]
        private IPage CreatePage(GrapeCity.QuaveRen.PageReportModel.Page def) => new Page(Parent!.RenderingContext, def, _dataScope);

        /// <summary>
        /// Page definitions for this content, with table-of-contents pages filtered out when
        /// several groups share the same page set.
        /// </summary>
        private IEnumerable<PageReportModel.Page> GetPageDefinitions()
        {
            var pages = Parent!.Definition.Pages;
            // When the TOC is inserted in the main report and there are grouping levels without enough data to create pages for all of them
            // we must avoid duplicating the TOC (render it only in the front page of the first group)
            // and keep alignment of the subreports (render it only in the last page of the last group).
            // This check avoids the penalty of filtering the contents in the other scenarios.
            if (pages.Count > 1 && Parent!.GroupCount > 1)
            {
                // Example: three pages and four groups, with a table of contents on the first
                // page. Only the content at index 0 gets the first page, and only index 3 gets the
                // last page if that page also holds one.
                return FilterPagesWithToc();
            }

            return pages;
        }

        /// <summary>
        /// Lazy iterator, so the index and group count are read when enumeration starts, not when
        /// the method is called.
        /// </summary>
        private IEnumerable<PageReportModel.Page> FilterPagesWithToc()
        {
            var pages = Parent!.Definition.Pages;
            var isFirstGroup = _index == 0;
            var isLastGroup = _index == Parent.GroupCount - 1;

            for (var pageIndex = 0; pageIndex < pages.Count; pageIndex++)
            {
                var pageDefinition = pages[pageIndex];
                // Pages without a table of contents are always kept; only pages holding one are
                // candidates for skipping.
                if (pageDefinition.HasToc())
                {
                    // A table-of-contents page in last position belongs to the last group only,
                    // which keeps subreports aligned at the end.
                    if (pageIndex == pages.Count - 1) // Last page
                    {
                        if (!isLastGroup) // FixedPageContent is not the last
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // Any other table-of-contents page belongs to the first group only, so the
                        // contents are not repeated for each group.
                        if (!isFirstGroup) // FixedPageContent is not the first
                        {
                            continue;
                        }
                    }
                }

                yield return pageDefinition;
            }
        }

        /// <summary>
        /// 改ページを挿入するかどうかを表します。
        /// </summary>
        public bool NewSection => Parent!.NewSection;

        /// <summary>
        /// Equality and hashing rest on the data scope alone, so two contents over the same scope
        /// count as equal even with different indexes.
        /// </summary>
        [SuppressMessage("Design", "CA1065: InvalidOperationException のスローのご確認ください")]
        public override int GetHashCode() => _dataScope.GetHashCode();

        [SuppressMessage("Correctness", "CA1062: null チェックをご確認ください", Justification = "obj は as で判定され nullable になっている")]
        public override bool Equals(object? obj)
        {
            // Rejects null and other types before the cast below.
            if (!(obj is FixedPageContent))
            {
                return false;
            }

            var other = (FixedPageContent)obj;
            return Equals(other._dataScope, _dataScope);
        }
    }
}
