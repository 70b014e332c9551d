/*
 * Represents one physical page built from a page definition, a rendering context and a data scope.
 * The constructor compiles the page's visibility expression once into a PageProgram, which Hidden
 * later evaluates against the scope. Report items and style are requested from the rendering
 * context on every property access instead of being stored. Size and margins fall back to
 * report-level values when the page leaves them undefined.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Data;
using GrapeCity.QuaveRen.Rendering.Tools;
using Fennetix = GrapeCity.Enterprise.Data.DataEngine;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// 物理的なページを表します
    /// </summary>
    internal sealed class Page : RenderComponent, IPageInternal
    {
        /// <summary>
        /// Compiled expressions for this page, built once in the constructor.
        /// </summary>
        private readonly Page.PageProgram _program;
        private readonly IDataScopeInternal _dataScope;
        private readonly Interfaces.IReportRenderingContext _renderingContext;
        private readonly PageReportModel.Page _pageDefinition;

        /// <summary>
        /// Page クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="renderingContext">RenderingContext</param>
        /// <param name="pageDefinition">ページ定義</param>
        /// <param name="dataScope">データスコープ</param>
        public Page(Interfaces.IReportRenderingContext renderingContext, PageReportModel.Page pageDefinition, IDataScopeInternal dataScope)
        {
            // All three arguments are required because the program built at the end of the
            // constructor reads from each of them.
            if (renderingContext == null)
            {
                throw new ArgumentNullException(nameof(renderingContext));
            }

            if (pageDefinition == null)
            {
                throw new ArgumentNullException(nameof(pageDefinition));
            }

            if (dataScope == null)
            {
                throw new ArgumentNullException(nameof(dataScope));
            }

            _renderingContext = renderingContext;
            _dataScope = dataScope;
            _pageDefinition = pageDefinition;
            // This runs after the fields are set. The rendering context serves as the program's
            // services, and the scope's data content is what the expressions are compiled against.
            _program = new Page.PageProgram(_renderingContext, _pageDefinition, _dataScope.DataContent);
        }

        /// <summary>
        /// ページ上のすべてのレポート項目を取得します。
        /// </summary>
        public IEnumerable<IReportItem> ReportItems =>
            _renderingContext.CreateReportItems(_pageDefinition.ReportItems, _dataScope);

        /// <summary>
        /// RenderComponent のコンポーネントを取得します。
        /// </summary>
        public override IEnumerable<IRenderComponent> RenderComponents => ReportItems.Cast<IRenderComponent>();

        /// <summary>
        /// プレースフォルダが空の場合にスローする場合trueを返す
        /// </summary>
        public bool ThrowIfPlaceHoldersEmpty => _pageDefinition.ThrowIfPlaceHoldersEmpty;

        /// <summary>
        /// アイテムが非表示かどうか。
        /// </summary>
        public bool Hidden
        {
            // A page with no Visibility is always shown. A toggle item makes the result depend on
            // toggle state. Otherwise the compiled Hidden expression decides alone.
            get
            {
                if (_pageDefinition.Visibility == null)
                {
                    return false;
                }

                // An empty toggle item name counts as no toggle, so the plain expression result is
                // used.
                if (!string.IsNullOrEmpty(_pageDefinition.Visibility.ToggleItem))
                {
                    return IsToggleItemHidden();
                }

                return _program.Hidden((IDataScopeInternal)_dataScope);
            }
        }

        /// <summary>
        /// When the scope reports a changed toggle state for this page and item, the compiled
        /// result is inverted. For example, an expression giving true (hidden) gives shown instead.
        /// </summary>
        private bool IsToggleItemHidden()
        {
            // ToggleItem is not null here because Hidden only calls this method after checking
            // that it is non-empty.
            return _dataScope.IsToggleStateChanged(_renderingContext, _pageDefinition, ToggleItem!)
                ? !_program.Hidden((IDataScopeInternal)_dataScope)
                : _program.Hidden((IDataScopeInternal)_dataScope);
        }

        /// <summary>
        /// トグル アイテム
        /// </summary>
        public string? ToggleItem => _pageDefinition.Visibility?.ToggleItem;

        /// <summary>
        /// 与えられた dataScope に関する条件付きで表示される値に基づいて現在のページのスタイルを返します。
        /// </summary>
        public IStyle GetStyleForDataScope(IDataScopeInternal dataScope)
        {
            // The scope passed in can differ from the page's own scope, so conditional style
            // values are evaluated against the caller's scope.
            return _renderingContext.GetStyle(_pageDefinition.Style, dataScope);
        }

        /// <summary>
        /// The page's own style, evaluated against the scope it was created with.
        /// </summary>
        public IStyle Style => GetStyleForDataScope(_dataScope);

        /// <summary>
        /// 物理的なページの幅を取得し、
        /// 定義されていない場合は、レポートの定義された幅を使用します。
        /// レポートの定義幅が定義されていない場合は、PaperWidth 幅全体が選択されます。
        /// </summary>
        public Length Width => _pageDefinition.Width.MakeValid(_renderingContext.Report.PageWidth);

        /// <summary>
        /// 物理的なページの高さを取得し、
        /// 定義されていない場合は、レポートの定義された高さを使用します。
        /// レポートの定義高さが定義されていない場合は、PaperHeight 高さ全体が選択されます。
        /// </summary>
        public Length Height => _pageDefinition.Height.MakeValid(_renderingContext.Report.PageHeight);

        /// <summary>
        /// ページのLeftMarginを取得します
        /// </summary>
        public Length LeftMargin => _pageDefinition.LeftMargin.MakeValid(_renderingContext.Report.LeftMargin);

        /// <summary>
        /// ページのTopMarginを取得します
        /// </summary>
        public Length TopMargin => _pageDefinition.TopMargin.MakeValid(_renderingContext.Report.TopMargin);

        /// <summary>
        /// ページのRightMarginを取得します
        /// </summary>
        public Length RightMargin => _pageDefinition.RightMargin.MakeValid(_renderingContext.Report.RightMargin);

        /// <summary>
        /// ページのBottomMarginを取得します
        /// </summary>
        public Length BottomMargin => _pageDefinition.BottomMargin.MakeValid(_renderingContext.Report.BottomMargin);

        /// <summary>
        /// Holds the page's compiled expressions. Each one is evaluated later against a data scope.
        /// </summary>
        public sealed class PageProgram : ProgramBase
        {
            public EvalFunc<bool> Hidden { get; }

            public PageProgram(IProgramServices services, PageReportModel.Page definition, Fennetix.Def.Content dataContent) : base(services, dataContent)
            {
                // When Visibility is missing, null is compiled here. The Hidden getter returns
                // false before evaluating it in that case.
                Hidden = CompileExpression<bool>(definition.Visibility?.Hidden);
            }
        }
    }
}
