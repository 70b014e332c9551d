using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Describes a template tag parsed from the text of a document.
    /// </summary>
    internal class TemplateTag
    {
        /// <exclude />
        internal const string ValueSuffix = ".value";

        private TemplateScope scope;

        /// <summary>
        /// The key used to locate the source data.
        /// </summary>
        private string key;

        /// <summary>
        /// The text of the tag as matched.
        /// </summary>
        private string rawText;

        private TemplateValueFilter formatter;

        private string rootName;

        private Guid sourceId;

        private Guid targetId;

        private bool isResolved;

        private object data;

        private TemplateType type;

        private TemplateCopyModeEnum copyMode;

        private bool isDisabled;

        private Guid uniqueId = Guid.NewGuid();

        public TemplateTag()
        {
        }

        /// <summary>
        /// Creates a new tag from a regular expression match.
        /// </summary>
        /// <param name="match">A Regex match.</param>
        /// <param name="culture">The culture used to format the source data.</param>
        /// <param name="data">An IDictionary containing the data sources.</param>
        /// <param name="onError">An action receiving errors of the formatter chain.</param>
        public TemplateTag(Match match, CultureInfo culture, IDictionary<string, object> data, Action<string> onError = null) : this(match.Groups["key"].Value, match.Groups["type"].Value, match.Groups["formatter"].Value, match.Value, culture, data, onError)
        {
        }

        /// <summary>
        /// Creates a new tag with the specified key.
        /// </summary>
        /// <param name="key">The key used to locate the source data.</param>
        /// <param name="type">"#" for a range start, "/" for a range end, anything else for a value.</param>
        /// <param name="formatter">The text of the formatter chain.</param>
        /// <param name="rawText">The text of the tag as matched.</param>
        /// <param name="culture">The culture used to format the source data.</param>
        /// <param name="data">An IDictionary containing the data sources.</param>
        /// <param name="onError">An action receiving errors of the formatter chain.</param>
        public TemplateTag(string key, string type, string formatter, string rawText, CultureInfo culture, IDictionary<string, object> data, Action<string> onError = null)
        {
            // Hyperlink sources are read through their ".value" member; the suffix is added once
            // and never duplicated.
            if (TemplateTag.ResolveKind(key, data) == FieldKind.Hyperlink && !key.EndsWith(".value"))
            {
                key += ".value";
            }
            this.Key = key;
            this.RawText = rawText;
            // The root name is the text before the first dot, for example "Order" for
            // "Order.Items.Name", and is used to find the data source.
            if (key.Contains('.'))
            {
                this.RootName = key.Substring(0, key.IndexOf('.'));
            }
            else
            {
                this.RootName = key;
            }
            // Only "#" and "/" are recognized; anything else, including an empty group, makes a
            // value tag.
            switch (type)
            {
                case "#":
                    this.Type = TemplateType.Range;
                    break;
                case "/":
                    this.Type = TemplateType.End;
                    break;
                default:
                    this.Type = TemplateType.Value;
                    break;
            }
            // The formatter chain is parsed after Type is set, because the chain receives the tag
            // type.
            this.Formatter = TemplateFactory.ParseChain(formatter, culture, this.RawText, this.Type, onError);
        }

        /// <summary>
        /// Creates a new tag by copying another tag.
        /// </summary>
        /// <param name="other">The tag to copy.</param>
        public TemplateTag(TemplateTag other)
        {
            this.Key = other.Key;
            this.RawText = other.RawText;
            this.Formatter = other.Formatter;
            this.Type = other.Type;
            if (other.HasScope)
            {
                // The scope is copied rather than shared, so changes to the copy's scope leave the
                // original untouched.
                this.scope = new TemplateScope(other.Scope);
            }
            // The copy keeps the original's UniqueId instead of the new one made by the field
            // initializer.
            this.UniqueId = other.UniqueId;
            this.SourceId = other.SourceId;
            this.TargetId = other.TargetId;
            this.RootName = other.RootName;
            this.IsResolved = other.IsResolved;
            this.CopyMode = other.CopyMode;
            this.Data = other.Data;
        }

        /// <summary>
        /// The key used to locate the source data.
        /// </summary>
        public string Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }

        public string RawText
        {
            get
            {
                return this.rawText;
            }
            set
            {
                this.rawText = value;
            }
        }

        public TemplateValueFilter Formatter
        {
            get
            {
                return this.formatter;
            }
            set
            {
                this.formatter = value;
            }
        }

        public string RootName
        {
            get
            {
                return this.rootName;
            }
            set
            {
                this.rootName = value;
            }
        }

        public TemplateScope Scope
        {
            get
            {
                if (this.scope == null)
                {
                    this.scope = new TemplateScope();
                }
                return this.scope;
            }
        }

        public Guid SourceId
        {
            get
            {
                return this.sourceId;
            }
            set
            {
                this.sourceId = value;
            }
        }

        public Guid TargetId
        {
            get
            {
                return this.targetId;
            }
            set
            {
                this.targetId = value;
            }
        }

        public bool IsResolved
        {
            get
            {
                return this.isResolved;
            }
            set
            {
                this.isResolved = value;
            }
        }

        public object Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }

        public TemplateType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        public Guid UniqueId
        {
            get
            {
                return this.uniqueId;
            }
            set
            {
                this.uniqueId = value;
            }
        }

        public TemplateCopyModeEnum CopyMode
        {
            get
            {
                return this.copyMode;
            }
            set
            {
                this.copyMode = value;
            }
        }

        /// <summary>
        /// Type, CopyMode, Data, Scope and RootName are kept.
        /// </summary>
        public void Clear()
        {
            this.Key = null;
            this.RawText = null;
            this.Formatter = null;
            this.UniqueId = default(Guid);
            this.SourceId = default(Guid);
            this.TargetId = default(Guid);
            this.IsResolved = false;
        }

        public void ClearAndDisable()
        {
            this.Clear();
            // IsDisabled can only be set here, so a disabled tag is always also cleared.
            this.IsDisabled = true;
        }

        public bool IsDisabled
        {
            get
            {
                return this.isDisabled;
            }
            private set
            {
                this.isDisabled = value;
            }
        }

        /// <summary>
        /// Checks whether the formatter chain holds a filter of the given type.
        /// </summary>
        /// <param name="type">The filter type to look for.</param>
        public bool HasAncestorOfType(Type type)
        {
            TemplateValueFilter filter = this.Formatter;
            while (filter != null)
            {
                // Matches exact types only; a subclass of the given type does not count.
                if (filter.GetType() == type)
                {
                    return true;
                }
                filter = filter.Next;
            }
            return false;
        }

        /// <summary>
        /// Specifies if the scope of the tag has been created.
        /// </summary>
        internal bool HasScope
        {
            get
            {
                return this.scope != null;
            }
        }

        /// <summary>
        /// Returns the kind of the data source named by the first part of the key.
        /// </summary>
        /// <param name="key">The key to test.</param>
        /// <param name="data">The data sources.</param>
        internal static FieldKind ResolveKind(string key, IDictionary<string, object> data)
        {
            // A key without dots is its own root.
            string root = key.Split(new char[] { '.' })[0];
            if (data.TryGetValue(root, out object value))
            {
                // Entries that are not value sources give FieldKind.None, the same as a missing
                // key.
                if (value is ValueSourceBase source)
                {
                    return source.Kind;
                }
            }
            return FieldKind.None;
        }
    }
}
