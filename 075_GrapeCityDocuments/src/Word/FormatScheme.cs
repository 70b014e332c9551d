/*
 * A theme's format scheme that stores its own properties in a flat key-to-object dictionary and
 * implements IFormattingSource2 over that dictionary. The Fills, BackgroundFills, Lines and
 * Effects lists are created on first access and are given this object as their source, so what
 * they store lands in the same dictionary. The fill lists use RootKey plus "Fills" or
 * "BackgroundFills", while Lines and Effects use RootKey unchanged. Four further dictionaries hold
 * fill and line definitions and names, and they are exposed internally as live objects. A lookup
 * resolves at level 0 when its key is stored here and at int.MaxValue otherwise.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a format scheme in the GdDocument theme.
    /// </summary>
    public class FormatScheme : FormattingBag, IFormattingSource2, ISchemeIndexed
    {
        DocumentBase document;
        LineFormatList line;
        FillFormatList fill;
        FillFormatList backgroundFill;
        ShapeEffectsList effects;
        /// <summary>
        /// The definition and name maps are separate from dictProps, so IFormattingSource2 lookups
        /// never see them.
        /// </summary>
        Dictionary<string, FormatDefinition> fillDefinitions;
        Dictionary<string, string> fillNames;
        Dictionary<string, FormatDefinition> lineDefinitions;
        Dictionary<string, string> lineNames;
        /// <summary>
        /// Backing value for ISchemeIndexed.Level. It is set and read only through that interface.
        /// </summary>
        private int level;
        /// <summary>
        /// Holds every direct formatting value of this scheme, including Name and whatever the
        /// format lists write.
        /// </summary>
        Dictionary<string, object> dictProps = new Dictionary<string, object>();

        internal FormatScheme(DocumentBase document)
        {
            this.document = document;
            fillDefinitions = new Dictionary<string, FormatDefinition>();
            fillNames = new Dictionary<string, string>();
            lineDefinitions = new Dictionary<string, FormatDefinition>();
            lineNames = new Dictionary<string, string>();
        }

        /// <summary>
        /// The chained constructor first creates empty maps. Direct formatting is then copied into
        /// this instance, and the four maps are replaced with new dictionaries holding the source's
        /// entries, so adding or removing keys in one scheme does not change the other.
        /// </summary>
        internal FormatScheme(DocumentBase document, FormatScheme formatScheme) : this(document)
        {
            ((IFormattingSource2)formatScheme).CopyDirectFormattingTo(this);
            this.fillDefinitions = new Dictionary<string, FormatDefinition>(formatScheme.fillDefinitions);
            this.fillNames = new Dictionary<string, string>(formatScheme.fillNames);
            this.lineDefinitions = new Dictionary<string, FormatDefinition>(formatScheme.lineDefinitions);
            this.lineNames = new Dictionary<string, string>(formatScheme.lineNames);
        }

        /// <summary>
        /// Name of the format scheme.
        /// </summary>
        public string Name
        {
            // Returns null when no name has been stored.
            get => this.GetPropertyFormatting<string>(null);
            set => this.SetPropertyFormatting(value);
        }

        /// <summary>
        /// The background fill style list.
        /// </summary>
        public FillFormatList BackgroundFills
        {
            get
            {
                if (this.backgroundFill == null)
                {
                    // Created once and reused, so every caller shares the same list object.
                    this.backgroundFill = new FillFormatList(this, ConcateKeys(RootKey, "BackgroundFills"));
                }
                return this.backgroundFill;
            }
        }

        /// <summary>
        /// The fill style list.
        /// </summary>
        public FillFormatList Fills
        {
            get
            {
                if (this.fill == null)
                {
                    this.fill = new FillFormatList(this, ConcateKeys(RootKey, "Fills"));
                }
                return this.fill;
            }
        }

        /// <summary>
        /// The line style list.
        /// </summary>
        public LineFormatList Lines
        {
            get
            {
                if (this.line == null)
                {
                    // Unlike the fill lists, Lines and Effects are built directly on RootKey with
                    // no extra key segment.
                    this.line = new LineFormatList(this, RootKey);
                }
                return this.line;
            }
        }

        /// <summary>
        /// The effect style list.
        /// </summary>
        public ShapeEffectsList Effects
        {
            get
            {
                if (this.effects == null)
                {
                    this.effects = new ShapeEffectsList(this, this.RootKey);
                }
                return this.effects;
            }
        }

        /// <summary>
        /// This and the next three properties return the live dictionaries, so callers can change
        /// the scheme's maps in place.
        /// </summary>
        internal Dictionary<string, FormatDefinition> FillDefinitions
        {
            get { return fillDefinitions; }
        }

        internal Dictionary<string, string> FillNames
        {
            get { return fillNames; }
        }

        internal Dictionary<string, FormatDefinition> LineDefinitions
        {
            get { return lineDefinitions; }
        }

        internal Dictionary<string, string> LineNames
        {
            get { return lineNames; }
        }

        int ISchemeIndexed.Level
        {
            get => this.level;
            set => this.level = value;
        }

        DocumentBase IFormattingSource2.Document => document;

        Dictionary<string, object> IFormattingSource2.DirectFormatting => dictProps;

        /// <summary>
        /// Adds the key or overwrites the value already stored under it.
        /// </summary>
        void IFormattingSource2.SetDirectFormatting(string key, object value) => ((IFormattingSource2)this).DirectFormatting[key] = value;

        void IFormattingSource2.RemoveDirectFormatting(string key) => ((IFormattingSource2)this).DirectFormatting.Remove(key);

        /// <summary>
        /// Returns at once when nothing is stored. Otherwise each key is copied into the target's
        /// dictionary through FormattingBag.CopyFormattingEntry.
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

        /// <summary>
        /// Returns this scheme only for a key stored here, and null for any other key.
        /// </summary>
        IFormattingSource2 IFormattingSource2.GetFormattingSource(string key)
        {
            if (!dictProps.ContainsKey(key))
            {
                return null;
            }
            return this;
        }

        /// <summary>
        /// 0 means the value is stored here, and int.MaxValue means it is not found at any level.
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
        /// A null or empty key asks whether anything is stored at all. Any other key is passed
        /// through WrapKey and matched as a prefix of each stored key.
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
            // The stored object is cast to T, so asking for a different type than the one stored
            // throws InvalidCastException.
            if (dictProps.ContainsKey(key))
            {
                treeLevel = 0;
                return (T)dictProps[key];
            }
            treeLevel = int.MaxValue;
            return defaultValue;
        }

        /// <summary>
        /// Matches stored keys by a plain StartsWith on rootKey, without WrapKey. It returns a new
        /// dictionary, so editing the result does not change the scheme.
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
