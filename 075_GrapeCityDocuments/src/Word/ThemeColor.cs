/*
 * A color scheme entry identified by a ThemeColorSchemeId that keeps its own direct formatting in
 * a flat dictionary and serves it through IFormattingSource2. ResolveRgb recomputes the final RGB
 * only when ChangeCount has moved since the last resolve or caching is off. RefreshRgb marks the
 * color as customized, and Reset clears that mark. The copy constructor keeps the id and copies
 * direct formatting and the customized flag into an instance bound to another document.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the theme color in the GdDocument.
    /// </summary>
    public class ThemeColor : ColorBase, IFormattingSource2
    {
        DocumentBase document;
        private readonly ThemeColorSchemeId id;
        /// <summary>
        /// Set by RefreshRgb and cleared by Reset.
        /// </summary>
        private bool isCustomized;
        /// <summary>
        /// Starts at -2, so the first ResolveRgb applies the color unless ChangeCount happens to
        /// equal -2.
        /// </summary>
        private int lastChangeCount = -2;
        Dictionary<string, object> dictProps = new Dictionary<string, object>();

        internal ThemeColor(DocumentBase document, ThemeColorSchemeId id)
        {
            this.document = document;
            this.id = id;
        }

        /// <summary>
        /// The id comes from the source through the chained constructor. Stored formatting entries
        /// and the customized flag are then copied; the cached change count is not, so the copy
        /// recomputes on first resolve.
        /// </summary>
        internal ThemeColor(DocumentBase document, ThemeColor themeColor) : this(document, themeColor.Id)
        {
            ((IFormattingSource2)themeColor).CopyDirectFormattingTo(this);
            this.isCustomized = themeColor.isCustomized;
        }

        /// <summary>
        /// Refers to the color scheme's color id.
        /// </summary>
        /// <seealso cref="ColorScheme"/>
        /// <seealso cref="ThemeColorSchemeId" />
        public ThemeColorSchemeId Id
        {
            get => this.id;
        }

        internal bool IsCustomized
        {
            get => this.isCustomized;
            set => this.isCustomized = value;
        }

        /// <summary>
        /// The base reset runs first, and then the customized mark is cleared.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();
            IsCustomized = false;
        }

        /// <summary>
        /// Example: if lastChangeCount and ChangeCount are both 3 and UseCache is true, the stored
        /// FinalRgb is returned without ApplyRgb. If ChangeCount has become 4, ApplyRgb runs and 4
        /// is remembered for the next call.
        /// </summary>
        internal override int ResolveRgb()
        {
            if (lastChangeCount != ChangeCount || !UseCache)
                ApplyRgb(IntRgb);
            lastChangeCount = ChangeCount;
            return FinalRgb;
        }

        /// <summary>
        /// The flag is set after the base refresh, so any refresh marks the color as customized.
        /// </summary>
        internal override void RefreshRgb()
        {
            base.RefreshRgb();
            IsCustomized = true;
        }

        DocumentBase IFormattingSource2.Document => document;

        Dictionary<string, object> IFormattingSource2.DirectFormatting => dictProps;

        void IFormattingSource2.SetDirectFormatting(string key, object value) => ((IFormattingSource2)this).DirectFormatting[key] = value;

        void IFormattingSource2.RemoveDirectFormatting(string key) => ((IFormattingSource2)this).DirectFormatting.Remove(key);

        /// <summary>
        /// Does nothing when the dictionary is empty. Otherwise each entry is copied into the
        /// target through FormattingBag.CopyFormattingEntry.
        /// </summary>
        void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 parent)
        {
            if (!((IFormattingSource2)this).HasDirectFormatting(null))
            {
                return;
            }
            var thisProps = ((IFormattingSource2)this).DirectFormatting;
            var parentProps = parent.DirectFormatting;
            foreach (var key in thisProps.Keys)
            {
                FormattingBag.CopyFormattingEntry(thisProps, parentProps, key);
            }
        }

        IFormattingSource2 IFormattingSource2.GetFormattingSource(string key)
        {
            if (!dictProps.ContainsKey(key))
            {
                return null;
            }
            return this;
        }

        /// <summary>
        /// 0 means the key is stored on this color, and int.MaxValue means it is absent.
        /// </summary>
        int IFormattingSource2.GetFormattingLevel(string key)
        {
            if (!dictProps.ContainsKey(key))
            {
                return int.MaxValue;
            }
            return 0;
        }

        /// <summary>
        /// A null or empty key checks for any stored entry. Other keys are wrapped with WrapKey and
        /// compared as prefixes of the stored keys.
        /// </summary>
        bool IFormattingSource2.HasDirectFormatting(string key)
        {
            if (dictProps.Count == 0)
            {
                return false;
            }
            if (string.IsNullOrEmpty(key))
            {
                return true;
            }
            key = FormattingBag.WrapKey(key);
            foreach (var key1 in dictProps.Keys)
            {
                if (key1.StartsWith(key))
                {
                    return true;
                }
            }
            return false;
        }

        T IFormattingSource2.GetProperty<T>(string key, T defaultValue)
        {
            int level;
            return ((IFormattingSource2)this).GetProperty(key, defaultValue, out level);
        }

        T IFormattingSource2.GetProperty<T>(string key, T defaultValue, out int treeLevel)
        {
            // The stored object is cast to T, so a type mismatch throws InvalidCastException.
            if (dictProps.ContainsKey(key))
            {
                treeLevel = 0;
                return (T)dictProps[key];
            }
            treeLevel = int.MaxValue;
            return defaultValue;
        }

        /// <summary>
        /// Uses a plain StartsWith on rootKey with no WrapKey, and returns a new dictionary that is
        /// independent of dictProps.
        /// </summary>
        Dictionary<string, object> IFormattingSource2.GetProperties(string rootKey)
        {
            var newDict = new Dictionary<string, object>();
            foreach (var key in dictProps.Keys)
            {
                if (key.StartsWith(rootKey))
                {
                    newDict[key] = dictProps[key];
                }
            }
            return newDict;
        }
    }
}
