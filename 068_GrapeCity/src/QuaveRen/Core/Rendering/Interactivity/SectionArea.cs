/*
 * Represents one section of a layout page, either header, body or footer, as a layout area tied to
 * its page and report. The constructor rejects a null page or report. Children stay an empty list
 * until SetChildren replaces them in a single call.
 */
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal sealed class SectionArea : LayoutArea2, ILayoutSection
    {
        private readonly ILayoutPage page;
        private IReadOnlyList<ILayoutArea> children;
        private IReport report;
        private LayoutPageSectionType sectionType;

        internal SectionArea(ILayoutPage page, Rect<int> bounds, IReport report, LayoutPageSectionType sectionType)
            : base(bounds)
        {
            if (page == null)
                throw new ArgumentNullException(nameof(page));
            if (report == null)
                throw new ArgumentNullException(nameof(report));
            this.page = page;
            SectionType = sectionType;
            Report = report;
        }

        public IReport Report
        {
            get { return report; }
            private set
            {
                report = value;
            }
        }

        public LayoutPageSectionType SectionType
        {
            get { return sectionType; }
            private set
            {
                sectionType = value;
            }
        }

        public override ILayoutPage Page => page;

        /// <summary>
        /// Before SetChildren runs, an empty array is returned instead of null.
        /// </summary>
        public override IReadOnlyList<ILayoutArea> Children => children ?? Array.Empty<ILayoutArea>();

        /// <summary>
        /// Replaces the whole child list with a new collection built from the given areas; earlier
        /// children are not kept.
        /// </summary>
        internal void SetChildren<T>(IEnumerable<T> kids) where T : ILayoutArea => children = kids.Cast<ILayoutArea>().ToItemCollection();
    }
}
