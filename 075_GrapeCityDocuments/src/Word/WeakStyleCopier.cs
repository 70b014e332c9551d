/*
 * Copies styles used in one document into another as a formatting handler. With no styles, merger
 * stays null and every method leaves names unchanged. Initialize maps each style id: a same-id,
 * same-type target style is reused, a missing one is copied, and a type clash yields a copy under
 * a compatible id. It records source to target ids in the merger's AliasMap, then ApplyMappings
 * registers the copies. MapStyle relies on that map, so Initialize must run first. Both
 * CopyFormatting overloads do nothing.
 */
using System.Linq;

namespace GrapeCity.Documents.Word
{
    public class WeakStyleCopier : GrapeCity.Documents.Core.IFormattingHandler
    {
        private enum CopyOutcome
        {
            Reused,
            NotFound,
            TypeMismatch
        }

        private readonly DocumentBase sourceDocument;

        private readonly DocumentBase targetDocument;

        private Core.StyleMerger merger;

        private System.Collections.Generic.IEnumerable<Style> styles;

        public WeakStyleCopier(System.Collections.Generic.IEnumerable<Style> usedStyles, DocumentBase toDocument)
        {
            styles = usedStyles;
            // Null when usedStyles is empty.
            sourceDocument = styles.FirstOrDefault()?.Document;
            targetDocument = toDocument;
            if (!styles.Any())
            {
                return;
            }
            merger = new Core.StyleMerger(styles.First().Owner, toDocument.Styles);
        }

        void Core.IFormattingHandler.Initialize()
        {
            if (!styles.Any())
            {
                return;
            }

            foreach (Style style in styles)
            {
                MapStyle(style.StyleIdKey, style.Owner, targetDocument.Styles);
                OnStyleMapped(style);
            }
            // Runs only after every id is mapped, so base and link keys can be rewritten against
            // the complete map.
            merger.ApplyMappings();
        }

        void Core.IFormattingHandler.CopyFormatting(Run run)
        {
        }

        void Core.IFormattingHandler.CopyFormatting(Paragraph paragraph)
        {
        }

        string Core.IFormattingHandler.MapStyle(string name)
        {
            if (merger == null)
            {
                return name;
            }
            // The dictionary indexer throws KeyNotFoundException for a name Initialize did not
            // map.
            return merger.AliasMap[name];
        }

        /// <summary>
        /// 如果存在，使用styleId查询源样式和目标样式的类型是否一致
        /// </summary>
        private CopyOutcome CheckTarget(string styleId, StyleCollection target, out Style existing)
        {
            existing = target.FindStyle(styleId);
            if (existing == null)
            {
                return CopyOutcome.NotFound;
            }
            // The source type is read from sourceDocument by the same id.
            if (sourceDocument.Styles.FindStyle(styleId).Type != existing.Type)
            {
                return CopyOutcome.TypeMismatch;
            }
            return CopyOutcome.Reused;
        }

        private void MapStyle(string styleId, StyleCollection source, StyleCollection target)
        {
            switch (CheckTarget(styleId, target, out Style existing))
            {
                case CopyOutcome.Reused:
                    merger.AliasMap[styleId] = existing.StyleIdKey;
                    break;
                case CopyOutcome.NotFound:
                    // Copy keeps the source id because the target has no style with it.
                    var cn = CopyStyle(styleId, source, target);
                    merger.AliasMap[styleId] = cn.StyleIdKey;
                    break;
                case CopyOutcome.TypeMismatch:
                    var cn1 = CopyWithUniqueName(styleId, source, target);
                    merger.AliasMap[styleId] = cn1.StyleIdKey;
                    break;
            }
        }

        private Style CopyStyle(string styleId, StyleCollection source, StyleCollection target)
        {
            Style style = new Style(source.FindStyle(styleId), target);
            merger.StyleSet.Add(style);
            return style;
        }

        /// <summary>
        /// Returns the first candidate that is unused or held by a style of the same type; if the
        /// target holds a different type under name, suffixed names from AppendSuffix are tried in
        /// turn, with id passed by ref so it advances each time.
        /// </summary>
        private string FindCompatibleName(string name, StyleType type, StyleCollection target)
        {
            string text = name;
            int id = 0;
            while (true)
            {
                Style style = target.FindStyle(text);
                if (style == null)
                {
                    break;
                }
                if (style.Type == type)
                {
                    return text;
                }
                text = StyleCollection.AppendSuffix(name, ref id);
            }
            return text;
        }

        private Style CopyWithUniqueName(string styleId, StyleCollection source, StyleCollection target)
        {
            Style styleById = sourceDocument.Styles.FindStyle(styleId);
            string text = FindCompatibleName(styleById.StyleIdKey, styleById.Type, target);
            Style style;
            // A same-type style already under the candidate is reused and nothing is copied.
            if ((style = target.FindStyle(text)) != null)
            {
                return style;
            }
            Style cn = CopyStyle(styleId, source, target);
            // The copy receives its new id after creation and stays unregistered until
            // ApplyMappings.
            cn.StyleIdKey = text;
            return cn;
        }

        /// <summary>
        /// Hook called after each style is mapped; it does nothing here.
        /// </summary>
        private void OnStyleMapped(Style style)
        {
        }
    }
}
