using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Core.Rendering;
using System.Collections.Generic;
using System;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// A page header or footer whose print rules and height come straight from its definition.
    /// </summary>
    internal sealed class PageSection :
        RenderComponent,
        IPageSection,
        IReportItemContainer
    {
        private readonly PageHeaderFooter _rdlDefinition;
        private readonly IReportRenderingContext _context;
        private readonly IDataScopeInternal _dataScope;

        private IStyle _style;

        // Initializes a new instance of the PageSection class for the specified page header or footer definition.
        internal PageSection(IReportRenderingContext context, PageHeaderFooter rdlDefinition, IDataScopeInternal dataScope)
        {
            // Context, definition and data scope are all required; a null argument throws.
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (rdlDefinition == null)
                throw new ArgumentNullException(nameof(rdlDefinition));
            if (dataScope == null)
                throw new ArgumentNullException(nameof(dataScope));
            _context = context;
            _dataScope = dataScope;
            _rdlDefinition = rdlDefinition;
        }

        // Gets whether the section is printed on the first page of the report.
        public bool PrintOnFirstPage
        {
            get => _rdlDefinition.PrintOnFirstPage;
        }

        // Gets the height of the report page section.
        public Length Height
        {
            get => _rdlDefinition.Height;
        }

        // Gets whether the section is printed on the last page of the report.
        public bool PrintOnLastPage
        {
            get => _rdlDefinition.PrintOnLastPage;
        }

        public override IEnumerable<IRenderComponent> RenderComponents => ReportItems;

        public IEnumerable<IReportItem> ReportItems
        {
            // Nothing is cached here. Each read asks the context to create the items again from
            // the definition.
            get => _context.CreateReportItems(_rdlDefinition.ReportItems, _dataScope);
        }

        // Gets the object that organizes the formatting and layout properties.
        public IStyle Style
        {
            // The style is created on first read and reused after that. The data scope must also
            // implement IExpressionEvaluatorService, or this cast throws.
            get => _style ?? (_style = _context.CreateStyle(_rdlDefinition.Style, (IExpressionEvaluatorService)_dataScope));
        }
    }
}
