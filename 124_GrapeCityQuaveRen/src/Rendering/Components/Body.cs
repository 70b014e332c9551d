/*
 * Wraps a report body definition together with the rendering context and data scope needed to
 * resolve its style and child items. The constructor rejects a null definition, context or scope,
 * and stores the column count and spacing as given. The style is built on first request and
 * cached, with an undefined column spacing replaced by a half-inch default. Child report items are
 * created anew by the context on every read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class Body : RenderComponent, IBody, IReportItemContainer
    {
        /// <summary>
        /// Used in place of the supplied spacing whenever that spacing is undefined.
        /// </summary>
        private static readonly Length ColumnSpacingLength = new Length("0.5in");

        private readonly PageReportModel.Body _bodyDefinition;
        private readonly IReportRenderingContext _context;
        private readonly IDataScopeInternal _dataScope;

        private IStyle _style;
        private int _columns;
        private Length _columnSpacing;

        public Body(PageReportModel.Body bodyDefinition, IReportRenderingContext context, IDataScopeInternal dataScope,
            int columns, Length columnSpacing)
        {
            if (bodyDefinition == null)
                throw new ArgumentNullException(nameof(bodyDefinition));
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            if (dataScope == null)
                throw new ArgumentNullException(nameof(dataScope));

            _dataScope = dataScope;
            _bodyDefinition = bodyDefinition;
            _context = context;
            _columns = columns;
            _columnSpacing = columnSpacing;
        }

        public PageReportModel.Body Definition => _bodyDefinition;

        [ExcludeFromCodeCoverage]
        public override object GetService(Type serviceType) => _context.GetService(serviceType);

        Length IBody.Height => _bodyDefinition.Height;
        int IBody.Columns => _columns;
        /// <summary>
        /// For example, an undefined spacing reads back as 0.5in, while a defined 0.25in is
        /// returned unchanged.
        /// </summary>
        Length IBody.ColumnSpacing => _columnSpacing.IsUndefined ? ColumnSpacingLength : _columnSpacing;
        /// <summary>
        /// Built on first read and reused afterwards; if CreateStyle returns null, the next read
        /// calls it again.
        /// </summary>
        IStyle IBody.Style => _style ?? (_style = _context.CreateStyle(_bodyDefinition.Style, _dataScope));

        /// <summary>
        /// Not cached: each read asks the context to build items from the definition within this
        /// body's data scope.
        /// </summary>
        public IEnumerable<IReportItem> ReportItems => _context.CreateReportItems(_bodyDefinition.ReportItems, _dataScope);
    }
}
