/*
 * Records section draw contexts grouped by page identifier and answers queries for one page,
 * sorted and optionally filtered by section type or section identity. Every query returns a new
 * list, so callers can change it without touching the stored contexts. GetSectionsStructure
 * reports the identities of the sections in collection order.
 */
using System;
namespace GrapeCity.QuaveRen
{
    using System.Collections.Generic;

    /// <summary>
    /// Collects the section draw contexts of each page.
    /// </summary>
    internal class LayoutDrawingLog : IDisposable
    {
        private readonly SectionCollection _sections;
        /// <summary>
        /// One list per page identifier, in the order the contexts were added; sorting happens only
        /// on copies.
        /// </summary>
        private readonly IDictionary<Guid, List<SectionDrawContext>> _drawContexts = new Dictionary<Guid, List<SectionDrawContext>>();

        public LayoutDrawingLog(SectionCollection sections)
        {
            _sections = sections;
        }

        public void AddSectionDrawContext(SectionDrawContext sectionDrawContext)
        {
            List<SectionDrawContext> contexts;
            if (!_drawContexts.TryGetValue(sectionDrawContext.PageIdentifier, out contexts))
            {
                contexts = _drawContexts[sectionDrawContext.PageIdentifier] = new List<SectionDrawContext>();
            }
            contexts.Add(sectionDrawContext);
        }

        public List<SectionDrawContext> GetDrawContexts(Document.Section.Page page)
        {
            List<SectionDrawContext> contexts;
            if (!_drawContexts.TryGetValue(page.Identifier, out contexts))
            {
                // An unknown page gets an empty stored list, so querying a page also registers it.
                contexts = _drawContexts[page.Identifier] = new List<SectionDrawContext>();
            }
            contexts = new List<SectionDrawContext>(contexts);
            // Uses the default comparer of SectionDrawContext; List.Sort throws
            // InvalidOperationException if that type defines no ordering.
            contexts.Sort();
            return contexts;
        }

        /// <summary>
        /// Gets the draw contexts of the given section type for the page.
        /// </summary>
        public List<SectionDrawContext> GetDrawContexts(Document.Section.Page page, Document.Section.SectionType type)
        {
            var drawContexts = new List<SectionDrawContext>();
            // Filtering the sorted copy keeps the matching contexts in sorted order.
            foreach (var context in GetDrawContexts(page))
            {
                if (context.SectionType == type)
                {
                    drawContexts.Add(context);
                }
            }
            return drawContexts;
        }

        public List<SectionDrawContext> GetDrawContexts(Document.Section.Page page, int sectionIdentity)
        {
            var drawContexts = new List<SectionDrawContext>();
            foreach (var context in GetDrawContexts(page))
            {
                if (context.SectionIdentity == sectionIdentity)
                {
                    drawContexts.Add(context);
                }
            }
            return drawContexts;
        }

        public List<SectionDrawContext> GetDrawContexts(Document.Section.Page page, Controls.CrossSectionCoordinate coordinate)
        {
            // A cross-section coordinate is matched by its section identity alone.
            return GetDrawContexts(page, coordinate.SectionIdentity);
        }

        public int[] GetSectionsStructure()
        {
            // One identity per section at the same index, so three sections give a three-element
            // array and an empty collection gives an empty one.
            var identities = new int[_sections.Count];
            for (int i = 0; i < _sections.Count; i++)
            {
                var section = _sections[i];
                identities[i] = _sections[i].Identity;
            }
            return identities;
        }

        public void Dispose()
        {
            Clear();
        }

        /// <summary>
        /// Only the recorded contexts are dropped; the section collection is kept, so the log can
        /// be filled again.
        /// </summary>
        public void Clear()
        {
            _drawContexts.Clear();
        }
    }
}
