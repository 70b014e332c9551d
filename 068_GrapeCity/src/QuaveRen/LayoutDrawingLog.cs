/*
 * Records the section draw contexts produced during layout, keyed by page identifier, and returns
 * them per page, sorted and optionally filtered by section type or section identity. Contexts are
 * stored in arrival order and only sorted in returned copies, so reads do not reorder the stored
 * lists; Clear and Dispose empty the log, which can be filled again afterwards.
 */
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Document.Section;
using System;
using System.Collections.Generic;
using Page = GrapeCity.QuaveRen.Core.Document.Page;

namespace GrapeCity.QuaveRen
{
    internal class LayoutDrawingLog: IDisposable
    {
        private readonly SectionCollection _sections;
        private readonly IDictionary<Guid, List<SectionDrawContext>> _drawContexts = new Dictionary<Guid, List<SectionDrawContext>>();

        public LayoutDrawingLog(SectionCollection sections)
        {
            _sections = sections;
        }

        public void AddSectionDrawContext(SectionDrawContext sectionDrawContext)
        {
            // Creates the page's list on its first context; later contexts for the same page
            // append to it.
            if (!_drawContexts.TryGetValue(sectionDrawContext.PageIdentifier, out var sectionDrawContexts))
            {
                sectionDrawContexts = _drawContexts[sectionDrawContext.PageIdentifier] = new List<SectionDrawContext>();
            }

            sectionDrawContexts.Add(sectionDrawContext);
        }

        public List<SectionDrawContext> GetDrawContexts(Page page)
        {
            // Asking for an unknown page also registers an empty list for it, so reads can grow
            // the dictionary.
            if (!_drawContexts.TryGetValue(page.Identifier, out var ssectionDrawContexts))
            {
                ssectionDrawContexts = _drawContexts[page.Identifier] = new List<SectionDrawContext>();
            }

            // Copy before sorting, so callers may change the result without affecting the log;
            // sorting uses SectionDrawContext's default comparison.
            var newList = new List<SectionDrawContext>(ssectionDrawContexts);
            newList.Sort();
            return newList;
        }

        public List<SectionDrawContext> GetDrawContexts(Page page, SectionType type)
        {
            var list = new List<SectionDrawContext>();
            foreach (var sectionDrawContext in GetDrawContexts(page))
            {
                // Filtering the sorted copy keeps the sorted order in the result.
                if (sectionDrawContext.SectionType == type) list.Add(sectionDrawContext);
            }

            return list;
        }

        public List<SectionDrawContext> GetDrawContexts(Page page, int sectionIdentity)
        {
            var list = new List<SectionDrawContext>();
            foreach (var sectionDrawContext in GetDrawContexts(page))
            {
                if (sectionDrawContext.SectionIdentity == sectionIdentity) list.Add(sectionDrawContext);
            }

            return list;
        }


        public List<SectionDrawContext> GetDrawContexts(Page page, CrossSectionCoordinate coordinate)
        {
            return GetDrawContexts(page, coordinate.SectionIdentity);
        }

        public int[] GetSectionsStructure()
        {
            // Identities follow collection order: sections with identities 5, 2 and 9 give [5, 2,
            // 9].
            var structure = new int[_sections.Count];
            for (var i = 0; i < _sections.Count; i++)
            {
                structure[i] = _sections[i].Identity;
            }

            return structure;
        }

        public void Dispose()
        {
            Clear();
        }

        public void Clear()
        {
            _drawContexts.Clear();
        }
    }
}
