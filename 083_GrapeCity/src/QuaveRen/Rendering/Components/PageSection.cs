/*
 * Renders a page header or footer from its definition. The print flags and height are read
 * straight from that definition, while the child report items and the style are built through the
 * shared rendering context. The data scope arrives as a factory, so every read of the item list
 * asks it for the scope current at that moment. The style, by contrast, is built on the first read
 * and reused.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Document;
using GrapeCity.QuaveRen.Rendering.Document.Primitives;
using ValueUnits = GrapeCity.QuaveRen.Extensibility.Definition.Components.Length;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class PageSection : RenderComponent, IPageSection
    {
        private readonly PageHeaderFooter _rdlDefinition;
        private readonly ReportRenderingContext _context;
        /// <summary>
        /// Invoked on each ReportItems read rather than once, so the items bind to whatever scope
        /// the factory returns at that time.
        /// </summary>
        private readonly Func<IDataScopeInternal> _dataScope;
        private IStyle _style;

        internal PageSection(
            ReportRenderingContext context,
            PageHeaderFooter rdlDefinition,
            Func<IDataScopeInternal> dataScope)
        {
            // All three inputs are required, and a null in any of them throws
            // ArgumentNullException before any field is set.
            if (context == null)
                throw new ArgumentNullException("parentReport");
            if (rdlDefinition == null)
                throw new ArgumentNullException("rdlDefinition");
            if (dataScope == null)
                throw new ArgumentNullException("dataScope");
            _context = context;
            _dataScope = dataScope;
            _rdlDefinition = rdlDefinition;
            _dataScope = dataScope;
        }

        public bool PrintOnFirstPage
        {
            get
            {
                return _rdlDefinition.PrintOnFirstPage;
            }
        }

        public ValueUnits Height
        {
            get
            {
                return _rdlDefinition.Height;
            }
        }


        public bool PrintOnLastPage
        {
            get
            {
                return _rdlDefinition.PrintOnLastPage;
            }
        }

        /// <summary>
        /// Exposes the same items as ReportItems, viewed as render components. The cast is
        /// deferred, so enumerating this also goes back through the context.
        /// </summary>
        public override IEnumerable<IRenderComponent> RenderComponents
        {
            get
            {
                return ReportItems.Cast<IRenderComponent>();
            }
        }

        /// <summary>
        /// Not cached here: each read calls the context again with a freshly obtained data scope.
        /// </summary>
        public IEnumerable<IReportItem> ReportItems
        {
            get
            {
                return _context.CreateReportItems(_rdlDefinition.ReportItems, _dataScope());
            }
        }

        /// <summary>
        /// Built lazily with this section as its owner and kept afterwards. If CreateStyle returns
        /// null, the next read tries again.
        /// </summary>
        public IStyle Style
        {
            get
            {
                if (_style == null)
                    _style = _context.CreateStyle(_rdlDefinition.Style, this);
                return _style;
            }
        }
    }
}
