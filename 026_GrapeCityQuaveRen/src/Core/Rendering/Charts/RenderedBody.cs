/*
 * Wraps a page report body definition so the renderer can read its height, column layout, style
 * and report items through IBody and IReportItemContainer. The constructor requires all three
 * inputs. Service lookups and creation of styles and report items are handed to the rendering
 * context, and report items are built against the data scope given at construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class RenderedBody : RenderComponentBase, IBody, IReportItemContainer
    {
        private readonly GrapeCity.QuaveRen.PageReportModel.Body body;
        private readonly IReportRenderingContext context;
        private readonly GrapeCity.QuaveRen.Rendering.IDataScopeInternal dataScope;
        /// <summary>
        /// Starts null and is filled on the first read of IBody.Style, so the context creates the
        /// style object once per instance.
        /// </summary>
        private IStyle style;
        /// <summary>
        /// Used when the definition leaves column spacing undefined, so callers always receive a
        /// concrete length.
        /// </summary>
        private static readonly GrapeCity.QuaveRen.PageReportModel.Length DefaultColumnSpacing
            = new GrapeCity.QuaveRen.PageReportModel.Length("0.5in");

        public RenderedBody(GrapeCity.QuaveRen.PageReportModel.Body bodyDefinition, IReportRenderingContext context, GrapeCity.QuaveRen.Rendering.IDataScopeInternal dataScope)
        {
            if (bodyDefinition == null)
                throw new ArgumentNullException(nameof(bodyDefinition));
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (dataScope == null)
                throw new ArgumentNullException(nameof(dataScope));
            this.dataScope = dataScope;
            this.body = bodyDefinition;
            this.context = context;
        }

        public GrapeCity.QuaveRen.PageReportModel.Body Definition => this.body;

        public override object GetService(Type serviceType)
        {
            return this.context.GetService(serviceType);
        }

        GrapeCity.QuaveRen.PageReportModel.Length IBody.Height => this.body.Height;

        int IBody.Columns => this.body.Columns;

        GrapeCity.QuaveRen.PageReportModel.Length IBody.ColumnSpacing
        {
            get
            {
                var val = this.body.ColumnSpacing;
                return val.IsUndefined ? DefaultColumnSpacing : val;
            }
        }

        /// <summary>
        /// Creates the style on first access and caches it. Passing this lets the style see its
        /// owning component.
        /// </summary>
        IStyle IBody.Style => this.style ?? (this.style = this.context.CreateStyle(this.body.Style, this));

        /// <summary>
        /// Not cached, unlike Style: each enumeration of this property calls the context again with
        /// the body's item definitions and the stored data scope.
        /// </summary>
        public IEnumerable<IReportItem> ReportItems => context.CreateReportItems(body.ReportItems, dataScope);
    }
}
