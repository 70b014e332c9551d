/*
 * Pairs one page definition with a rendering context and a data scope, and builds the page's
 * report items on demand. All three are required, and a null one throws at construction. Items are
 * not cached: each read of ReportItems or RenderComponents asks the rendering context to create
 * them again from the definition's items in the stored scope.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class RenderedPage2 : RenderComponentBase, IPage, IReportItemContainer
    {
        private readonly GrapeCity.QuaveRen.PageReportModel.Page pageDefinition;
        private readonly IReportRenderingContext renderingContext;
        private readonly IDataScopeInternal dataScope;

        public RenderedPage2(IReportRenderingContext renderingContext, GrapeCity.QuaveRen.PageReportModel.Page pageDefinition, IDataScopeInternal dataScope)
        {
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
            this.renderingContext = renderingContext;
            this.dataScope = dataScope;
            this.pageDefinition = pageDefinition;
        }

        public IEnumerable<IReportItem> ReportItems => renderingContext.CreateReportItems(pageDefinition.ReportItems, dataScope);

        /// <summary>
        /// Casting happens lazily per item, so an item that is not an IRenderComponent throws only
        /// when the sequence is enumerated.
        /// </summary>
        public override IEnumerable<IRenderComponent> RenderComponents => ReportItems.Cast<IRenderComponent>();

        public bool ThrowIfPlaceHoldersEmpty => pageDefinition.ThrowIfPlaceHoldersEmpty;
    }
}
