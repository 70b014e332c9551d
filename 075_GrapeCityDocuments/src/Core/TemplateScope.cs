using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    /// <summary>
    /// Contains contextual information of a text's location within the document.
    /// </summary>
    internal class TemplateScope
    {
        private Dictionary<string, TemplateNode> values;
        private HashSet<string> valueKeys;
        private MarkerKind kind;
        private SizeMode state;
        private bool isEnabled;

        /// <summary>
        /// Instantiates a new scope.
        /// </summary>
        public TemplateScope()
        {
        }

        /// <summary>
        /// Instantiates a copy of the given scope.
        /// </summary>
        /// <param name="source">The scope to copy.</param>
        public TemplateScope(TemplateScope source)
        {
            source.CopyTo(this);
        }

        /// <summary>
        /// Copies the values of this scope to the given one.
        /// </summary>
        /// <param name="target">The instance of class to modify.</param>
        public void CopyTo(TemplateScope target)
        {
            // IsEnabled is not copied.
            target.kind = kind;
            target.state = state;
            if (HasValues)
            {
                // Adds into the target's existing dictionary; a key already present in the target
                // makes Dictionary.Add throw.
                CopyValues(Values, target.Values);
                // Value keys are copied only when values exist.
                CopyValueKeys(ValueKeys, target.ValueKeys);
            }
        }

        public MarkerKind Kind
        {
            get { return kind; }
            set { kind = value; }
        }

        public SizeMode State
        {
            get { return state; }
            set { state = value; }
        }

        /// <summary>
        /// The template nodes stored by their keys.
        /// </summary>
        public Dictionary<string, TemplateNode> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, TemplateNode>();
                }
                return values;
            }
        }

        /// <summary>
        /// The keys that are looked up with the ".value" suffix.
        /// </summary>
        public HashSet<string> ValueKeys
        {
            get
            {
                if (valueKeys == null)
                {
                    valueKeys = new HashSet<string>();
                }
                return valueKeys;
            }
        }

        /// <summary>
        /// Finds a stored template node whose key ends with the given key.
        /// </summary>
        /// <param name="key">The key to look for.</param>
        /// <param name="isIdentity">Not used by the lookup.</param>
        /// <returns>The template node if found, null if not.</returns>
        public TemplateNode FindByKey(string key, bool isIdentity = false)
        {

            // Checking HasValues first avoids creating the dictionary just to find it empty.
            if (!HasValues || !Values.Any())
            {
                return null;
            }

            // Keys registered as value keys are matched with the ".value" suffix, for example
            // "link" becomes "link.value".
            if (ValueKeys.Contains(key))
            {
                key += ".value";
            }

            // Returns the first stored key ending with the given key, so "a.name" matches a search
            // for "name"; with several matches the one returned follows dictionary order.
            foreach (KeyValuePair<string, TemplateNode> pair in Values)
            {
                if (pair.Key.EndsWith(key))
                {
                    return pair.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// The copy mode given to this scope; None unless set.
        /// </summary>
        public TemplateCopyModeEnum CopyMode { get; set; } = TemplateCopyModeEnum.None;

        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }

        /// <summary>
        /// A value indicating if the values dictionary has been created.
        /// </summary>
        internal bool HasValues
        {
            get { return values != null; }
        }

        /// <summary>
        /// A value indicating if the value keys set has been created.
        /// </summary>
        internal bool HasValueKeys
        {
            get { return valueKeys != null; }
        }

        /// <summary>
        /// Adds all key-value pairs from one dictionary to another. The source remains intact.
        /// </summary>
        /// <param name="source">An existing dictionary containing values.</param>
        /// <param name="target">An existing dictionary.</param>
        public static void CopyValues(Dictionary<string, TemplateNode> source, Dictionary<string, TemplateNode> target)
        {
            foreach (KeyValuePair<string, TemplateNode> kvp in source)
            {
                target.Add(kvp.Key, kvp.Value);
            }
        }

        /// <summary>
        /// Adds all members from one hashset to another. The source remains intact.
        /// </summary>
        /// <param name="source">An existing hashset containing values.</param>
        /// <param name="target">An existing hashset.</param>
        public static void CopyValueKeys(HashSet<string> source, HashSet<string> target)
        {
            foreach (string val in source)
            {
                target.Add(val);
            }
        }
    }
}
