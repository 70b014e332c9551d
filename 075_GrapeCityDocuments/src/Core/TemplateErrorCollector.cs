/*
 * Gathers template errors into two groups. Whole-text errors are kept in insertion order, and
 * their template text goes into a set that the uniqueness checks consult, so callers can skip
 * templates already reported. Errors of every other supported mode are grouped by range, with
 * RangeEqualityComparer deciding which ranges count as the same. Errors is enumerated lazily, so
 * it reflects errors added after it was obtained.
 */
using GrapeCity.Documents.Word.Templates;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Core
{
    internal class TemplateErrorCollector
    {
        /// <summary>
        /// Equal ranges share one list, so several errors reported for the same place stay
        /// together.
        /// </summary>
        private Dictionary<GrapeCity.Documents.Word.Range, List<GrapeCity.Documents.Word.Templates.TemplateError>> errorsByRange = new Dictionary<GrapeCity.Documents.Word.Range, List<GrapeCity.Documents.Word.Templates.TemplateError>>((IEqualityComparer<GrapeCity.Documents.Word.Range>)new RangeEqualityComparer());
        /// <summary>
        /// Template texts of whole-text errors only; range errors never enter this set.
        /// </summary>
        private HashSet<string> errorTexts = new HashSet<string>();
        private List<GrapeCity.Documents.Word.Templates.TemplateError> textErrors = new List<GrapeCity.Documents.Word.Templates.TemplateError>();
        public IEnumerable<GrapeCity.Documents.Word.Templates.TemplateError> Errors => this.EnumerateErrors();

        /// <summary>
        /// Returns true if an error is already recorded for the item.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsRangeHandled(TemplateNode item) => this.errorsByRange.ContainsKey(item.Text.GetRange()) || !this.IsUniqueTemplate(item);

        /// <summary>
        /// Returns true if does not contain error yet.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool IsUniqueTemplate(TemplateNode item) => !this.errorTexts.Contains(item.Expression);

        /// <summary>
        /// Same check as IsUniqueTemplate, but on a raw string such as a matched tag.
        /// </summary>
        public bool IsUniqueText(string text) => !this.errorTexts.Contains(text);

        /// <summary>
        /// Add item (not set)
        /// </summary>
        /// <param name="item"></param>
        public void Add(GrapeCity.Documents.Word.Templates.TemplateError item)
        {
            List<GrapeCity.Documents.Word.Templates.TemplateError> list;
            // Whole errors return early and never reach the range dictionary or the shared Add at
            // the end.
            switch (item.Origin)
            {
                case MatchMode.Whole:
                    this.errorTexts.Add(item.TemplateText);
                    this.textErrors.Add(item);
                    return;
                case MatchMode.Suffix:
                case MatchMode.Any:
                case MatchMode.Prefix:
                case MatchMode.Regex:
                    // The first error for a range creates its list; both paths then fall through
                    // to the shared Add below.
                    if (!this.errorsByRange.TryGetValue(item.TemplateRange, out list))
                    {
                        list = new List<GrapeCity.Documents.Word.Templates.TemplateError>();
                        this.errorsByRange[item.TemplateRange] = list;
                        break;
                    }
                    break;
                default:
                    // Any other mode throws, which is what guarantees the list is assigned before
                    // it is used.
                    throw new NotSupportedException();
            }
            list.Add(item);
        }

        private IEnumerable<GrapeCity.Documents.Word.Templates.TemplateError> EnumerateErrors()
        {
            // Whole-text errors come first in insertion order, then each range group; Dictionary
            // enumeration order is not specified.
            foreach (var item in this.textErrors)
                yield return item;
            foreach (var list in this.errorsByRange.Values)
            {
                foreach (var item in list)
                    yield return item;
            }
        }
    }
}
