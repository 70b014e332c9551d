/*
 * Merges style copies into a target style collection. The constructor snapshots every name and
 * alias already in the target. Callers put new copies into StyleSet and record source id to target
 * id pairs in AliasMap. ApplyMappings then registers each copy, rewrites its base and link keys
 * through AliasMap, and gives each list style its own list template.
 */
using System.Linq;

namespace GrapeCity.Documents.Core
{
    internal class StyleMerger
    {
        private Word.StyleCollection sourceStyles;
        private Word.StyleCollection targetStyles;
        /// <summary>
        /// Names and aliases of the target taken at construction; styles registered later by
        /// ApplyMappings are not added.
        /// </summary>
        private System.Collections.Generic.SortedSet<string> existingNames;
        private System.Collections.Generic.HashSet<Word.Style> styleSet;
        /// <summary>
        /// Maps a source style id to the id used in the target; an entry mapping an id to itself
        /// means the style kept its id.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> aliasMap;

        public StyleMerger(Word.StyleCollection source, Word.StyleCollection target)
        {
            sourceStyles = source;
            targetStyles = target;
            existingNames = CollectNames(target);
        }

        public System.Collections.Generic.HashSet<GrapeCity.Documents.Word.Style> StyleSet
        {
            get
            {
                if (styleSet == null)
                {
                    styleSet = new System.Collections.Generic.HashSet<Word.Style>(ReferenceComparer.Instance);
                }
                return styleSet;
            }
        }

        public bool IsRenamed(string name)
        {
            return aliasMap.ContainsKey(name) && aliasMap[name] != name;
        }

        /// <summary>
        /// Target styles are searched first, then pending copies; First throws
        /// InvalidOperationException when no copy has the id.
        /// </summary>
        public Word.Style ResolveStyle(string styleId) => targetStyles.FindStyle(styleId) ?? styleSet.First(s => s.StyleIdKey == styleId);

        public System.Collections.Generic.Dictionary<string, string> AliasMap
        {
            get
            {
                if (aliasMap == null)
                {
                    aliasMap = new System.Collections.Generic.Dictionary<string, string>();
                }
                return aliasMap;
            }
        }

        public void ApplyMappings()
        {
            foreach (Word.Style style in StyleSet)
            {
                // Aliases are stripped before Register so the registered copy carries none that
                // already exists as a name or alias in the target.
                RemoveConflictingAliases(style);
                targetStyles.Register(style, style.BuiltIn);
                // Keys with no map entry are left unchanged.
                if (style.LinkStyleKey != null && AliasMap.ContainsKey(style.LinkStyleKey))
                {
                    style.LinkStyleKey = AliasMap[style.LinkStyleKey];
                }
                if (style.BaseStyleKey != null && AliasMap.ContainsKey(style.BaseStyleKey))
                {
                    style.BaseStyleKey = AliasMap[style.BaseStyleKey];
                }
                if (style.Type == Word.StyleType.List)
                {
                    CloneListTemplate(style, sourceStyles, AliasMap);
                }
            }
        }

        private static void CloneListTemplate(Word.Style target, Word.StyleCollection source, System.Collections.Generic.Dictionary<string, string> map)
        {
            // Reverse lookup: the first map key whose value is this copy's id, so an entry "A" to
            // "B" makes copy "B" clone the template of source style "A".
            Word.Style style = source.FindStyle(map.FirstOrDefault(pair => pair.Value == target.StyleIdKey).Key);
            var lt = new Word.ListTemplate(target.Document);
            lt.MergeFrom(style.ListTemplate);
            // The clone takes a fresh id and cleared style links instead of the source template's;
            // the definition id is set only after the template is added and attached.
            lt.Id = target.Document.ListTemplates.NextTemplateId();
            lt.Code = 0;
            lt.ListIndex = -1;
            lt.StyleDefinitionId = null;
            lt.StyleReferenceId = null;
            target.Document.ListTemplates.AddTemplate(lt);
            target.EnsureParagraphFormat().ListFormatInternal.Template = lt;
            lt.StyleDefinitionId = target.StyleIdKey;
        }

        private void RemoveConflictingAliases(Word.Style style)
        {
            if (!style.HasAliases || !style.Aliases.Any())
            {
                return;
            }
            foreach (string text in existingNames.Intersect(style.Aliases))
            {
                if (style.Aliases.Contains(text))
                {
                    style.Aliases.Remove(text);
                }
            }
        }

        private static System.Collections.Generic.SortedSet<string> CollectNames(Word.StyleCollection styles)
        {
            // Aliases of styles that have them plus every style name, with duplicates collapsed.
            System.Collections.Generic.SortedSet<string> sortedSet = new System.Collections.Generic.SortedSet<string>(styles.EnumerateStyles().Where(x => x.HasAliases).SelectMany(x => x.Aliases));
            foreach (Word.Style style in styles.EnumerateStyles())
            {
                sortedSet.Add(style.Name);
            }
            return sortedSet;
        }
    }
}
