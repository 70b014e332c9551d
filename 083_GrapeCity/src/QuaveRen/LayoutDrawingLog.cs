/*
 * Keeps a log of SectionDrawContext records grouped by page identifier and answers queries for one
 * page, optionally filtered by section type or section identity. Every query starts from a sorted
 * copy of the page's records, so filtered results keep that order. It also reports the identities
 * of the sections in the SectionCollection it was built with.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen
{
    /// <seealso cref="System.IDisposable" />
    internal class LayoutDrawingLog : IDisposable
    {
        /// <summary>
        /// Keyed by the page identifier carried in each draw context; the lists keep insertion
        /// order.
        /// </summary>
        private readonly IDictionary<Guid, List<SectionDrawContext>> _drawContexts = new Dictionary<Guid, List<SectionDrawContext>>();
        private readonly SectionCollection _sections;

        public LayoutDrawingLog(SectionCollection sections)
        {
            _sections = sections;
        }

        public void AddSectionDrawContext(SectionDrawContext sectionDrawContext)
        {
			if(!_drawContexts.TryGetValue(sectionDrawContext.PageIdentifier, out List<SectionDrawContext> value))
	            value = _drawContexts[sectionDrawContext.PageIdentifier] = new List<SectionDrawContext>();

			value.Add(sectionDrawContext);
        }

		public List<SectionDrawContext> GetDrawContexts(Document.Section.Page page)
		{
			// Querying a page with no records stores an empty list for it, so lookups also add
			// entries.
			if (!_drawContexts.TryGetValue(page.Identifier, out List<SectionDrawContext> value))
				value = _drawContexts[page.Identifier] = new List<SectionDrawContext>();

			// Sorting a copy leaves the stored insertion order intact and lets callers change the
			// result without affecting the log; order comes from the default comparer of
			// SectionDrawContext.
			value = new List<SectionDrawContext>(value);
			value.Sort();

			return value;
		}

		public List<SectionDrawContext> GetDrawContexts(Document.Section.Page page, SectionType type)
		{
			List<SectionDrawContext> result = new List<SectionDrawContext>();
			foreach (var sdc in GetDrawContexts(page))
				if (sdc.SectionType == type)
					result.Add(sdc);
			return result;
		}

		public List<SectionDrawContext> GetDrawContexts(Document.Section.Page page, int sectionIdentity)
		{
			List<SectionDrawContext> result = new List<SectionDrawContext>();
			foreach (var sdc in GetDrawContexts(page))
				if (sdc.SectionIdentity == sectionIdentity)
					result.Add(sdc);
			return result;
		}

		public List<SectionDrawContext> GetDrawContexts(Document.Section.Page page, CrossSectionCoordinate coordinate)
		{
			// A coordinate is matched only through its section identity.
			return GetDrawContexts(page, coordinate.SectionIdentity);
		}

		public int[] GetSectionsStructure()
		{
			// Example: sections with identities 5, 2 and 9 give the array [5, 2, 9], in collection
			// order.
			var secStructure = new int[_sections.Count];
			for (int i = 0; i < _sections.Count; i++)
			{
				var sec = _sections[i];
				secStructure[i] = _sections[i].Identity;
			}
			return secStructure;
		}

        public void Dispose()
        {
            Clear();
        }

        /// <summary>
        /// Only the recorded contexts are dropped; the section collection is left untouched.
        /// </summary>
        public void Clear()
        {
            _drawContexts.Clear();
        }
    }
}
