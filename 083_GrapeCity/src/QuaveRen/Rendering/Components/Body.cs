/*
 * Adapts a report body definition to the rendering interfaces by reading height, column count and
 * column spacing from the definition. Services, styles and item creation are routed through the
 * shared rendering context. The constructor rejects null arguments. The style is built on first
 * request and kept. Report items are created anew on each read of ReportItems, using the data
 * scope fetched from the delegate at that moment.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

using GrapeCity.QuaveRen.PageReportModel;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class Body : RenderComponent, IBody, IReportItemContainer
    {
        /// <summary>
        /// Default column spacing of half an inch, returned when the body definition leaves
        /// ColumnSpacing undefined.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Reviewed.")]
        private static readonly Extensibility.Definition.Components.Length ColumnSpacingLength = new Extensibility.Definition.Components.Length("0.5in");

        private readonly GrapeCity.QuaveRen.PageReportModel.Body _bodyDefinition;
        private readonly ReportRenderingContext _context;
        /// <summary>
        /// Invoked on every ReportItems read, so the items receive the data scope current at that
        /// time rather than at construction.
        /// </summary>
        private readonly Func<IDataScopeInternal> _dataScope;

        private Extensibility.Rendering.Components.IStyle _style;

        public Body(GrapeCity.QuaveRen.PageReportModel.Body bodyDefinition, ReportRenderingContext context, Func<IDataScopeInternal> dataScope)
        {
            if (bodyDefinition == null) throw new ArgumentNullException(nameof(bodyDefinition));
            if (context == null) throw new ArgumentNullException(nameof(context));
            if (dataScope == null) throw new ArgumentNullException(nameof(dataScope));

            _dataScope = dataScope;

            _bodyDefinition = bodyDefinition;
            _context = context;
        }

        public GrapeCity.QuaveRen.PageReportModel.Body Definition => _bodyDefinition;

        #region IReportItemContainerService

        public override object GetService(Type serviceType) => _context.GetService(serviceType);

        #endregion

        #region IReportItemContainer

        Extensibility.Definition.Components.Length IBody.Height => _bodyDefinition.Height;

        int IBody.Columns => _bodyDefinition.Columns;

        Extensibility.Definition.Components.Length IBody.ColumnSpacing
        {
            get
            {
                var length = _bodyDefinition.ColumnSpacing;
                if (!length.IsUndefined)
                    return length;
                return ColumnSpacingLength;
            }
        }

        /// <summary>
        /// Created on the first read and cached in _style, so later reads return the same object.
        /// </summary>
        Extensibility.Rendering.Components.IStyle IBody.Style => _style ?? (_style = _context.CreateStyle(_bodyDefinition.Style, this));

        public IEnumerable<Extensibility.Rendering.Components.IReportItem> ReportItems => _context.CreateReportItems(_bodyDefinition.ReportItems, _dataScope());
        #endregion
    }
}
