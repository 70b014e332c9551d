/*
 * Holds the Latin, East Asian and complex-script font entries of a theme font, plus optional
 * per-script supplements. GetTypeface and MatchesTypeface share one priority order, which depends
 * on the culture's cg flag: supplement, then East Asian, then Latin, then complex script when set;
 * otherwise Latin first. Clone produces a deep copy of all entries and supplements.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal class FontSet
    {
        public FontEntry Latin;

        public FontEntry EastAsian;

        public FontEntry ComplexScript;

        public List<ScriptFont> Supplements;
        
        /// <summary>
        /// The constructor creates all three entries, so the null checks in the lookups only fail
        /// if a caller later assigns null.
        /// </summary>
        public FontSet()
        {
            this.Latin = new FontEntry();
            this.EastAsian = new FontEntry();
            this.ComplexScript = new FontEntry();
        }

        public string GetTypeface(WorkbookContext3 context, bool eastAsianOnly = false)
        {
            InvariantFormats cultureInfo = context.Culture;
            // When cg is set, a supplement for script cf wins. A non-empty East Asian typeface
            // comes next, and an empty one is skipped. With eastAsianOnly, the method then gives
            // up with null instead of falling back.
            if (cultureInfo.cg)
            {
                string text = cultureInfo.cf;
                ScriptFont fontItem = this.FindSupplement(text);
                if (fontItem != null)
                {
                    return fontItem.Typeface;
                }
                if (this.EastAsian != null && !string.IsNullOrEmpty(EastAsian.Typeface)) return this.EastAsian.Typeface;
                if (eastAsianOnly) return null;
                // Latin is non-null by default, so this normally returns even if its Typeface is
                // null or empty, and ComplexScript is reached only after Latin was set to null.
                if (this.Latin != null) return this.Latin.Typeface;
                if (this.ComplexScript != null) return this.ComplexScript.Typeface;
            }
            else
            {
                // Outside the cg branch, eastAsianOnly has no effect, and the first non-null entry
                // is returned even if its typeface is empty.
                if (this.Latin != null) return this.Latin.Typeface;
                if (this.EastAsian != null) return this.EastAsian.Typeface;
                if (this.ComplexScript != null) return this.ComplexScript.Typeface;
            }
            
            // string.Empty is reached only when all three entries have been set to null.
            return string.Empty;
        }

        private ScriptFont FindSupplement(string script)
        {
            ScriptFont fontItem = null;
            if (script != null && this.Supplements != null)
            {
                // The loop does not stop at the first hit, so with duplicate Script values the
                // last matching supplement wins. The match is ordinal and case-sensitive.
                foreach (ScriptFont current in this.Supplements)
                {
                    if (current.Script == script)
                    {
                        fontItem = current;
                    }
                }
            }
            return fontItem;
        }

        /// <summary>
        /// Compares against only the entry chosen in the same priority order as
        /// GetTypeface; comparison is ordinal and case-sensitive.
        /// </summary>
        public bool MatchesTypeface(string typeface, WorkbookContext3 context)
        {
            // A null or empty candidate never matches, even if the chosen entry's typeface is also
            // empty.
            if (string.IsNullOrEmpty(typeface)) return false;
            if (context.Culture.cg)
            {
                ScriptFont fontItem = this.FindSupplement(context.Culture.cf);
                if (fontItem != null) return typeface.Equals(fontItem.Typeface);
                if (this.EastAsian != null && !string.IsNullOrEmpty(EastAsian.Typeface)) return typeface.Equals(this.EastAsian.Typeface);
                if (this.Latin != null) return typeface.Equals(this.Latin.Typeface);
                if (this.ComplexScript != null) return typeface.Equals(this.ComplexScript.Typeface);
            }
            else
            {
                if (this.Latin != null) return typeface.Equals(this.Latin.Typeface);
                if (this.EastAsian != null) return typeface.Equals(this.EastAsian.Typeface);
                if (this.ComplexScript != null) return typeface.Equals(this.ComplexScript.Typeface);
            }
            return false;
        }

        public FontSet Clone()
        {
            // Because the new set's constructor already creates fresh entries, a null entry in
            // this set becomes an empty entry in the clone rather than null.
            FontSet newScheme = new FontSet();
            if (this.Latin != null) newScheme.Latin = this.Latin.Clone();
            if (this.EastAsian != null) newScheme.EastAsian = this.EastAsian.Clone();
            if (this.ComplexScript != null) newScheme.ComplexScript = this.ComplexScript.Clone();
            if (this.Supplements != null)
            {
                // Supplements stay null in the clone if they are null here, and otherwise each
                // ScriptFont is cloned into a new list.
                newScheme.Supplements = new List<ScriptFont>();
                foreach (ScriptFont current in this.Supplements)
                {
                    newScheme.Supplements.Add(current.Clone());
                }
            }
            return newScheme;
        }
    }
}
