/*
 * Deletes the paragraphs that hold a template node's start or end tag when nothing else of
 * substance is in them. The constructor decides which paragraphs qualify, using a
 * ParagraphStartRule to test the text before and after each tag. Dispose then deletes them
 * according to the node's copy mode, so the decision is made on the document as it stood when the
 * object was created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    using Text = GrapeCity.Documents.Word.Text;
    /// <summary>
    /// Removes the paragraphs that enclose a template node when they hold nothing else.
    /// </summary>
    internal class ParagraphCleanup : IDisposable
    {
        private TemplateNode node;
        private Paragraph startParagraph;
        private Paragraph endParagraph;
        /// <summary>
        /// True when the start and end tags share one paragraph. In that case endParagraph is
        /// always that paragraph, and deletion depends only on the start check.
        /// </summary>
        private bool sameParagraph;

        /// <param name="node">The template node whose start and end texts are examined.</param>
        public ParagraphCleanup(TemplateNode node)
        {
            this.node = node;
            this.sameParagraph = node.Text.FindAncestor<Paragraph>() == node.EndText.FindAncestor<Paragraph>();
            // Analyse reads sameParagraph, so that field must be set first.
            Analyse();
        }

        /// <summary>
        /// Removes the paragraphs found to be empty unless the node copies runs only.
        /// </summary>
        public void Dispose()
        {
            // RunOnly leaves both paragraphs in place, and copy modes other than RunOnly, Default
            // and ParagraphOnly throw.
            switch (node.CopyMode)
            {
                case TemplateCopyModeEnum.RunOnly:
                    return;
                default:
                    throw new NotImplementedException();
                case TemplateCopyModeEnum.Default:
                case TemplateCopyModeEnum.ParagraphOnly:
                    Adjust();
                    return;
            }
        }

        /// <summary>
        /// In a shared paragraph, startParagraph differs from endParagraph only when the start
        /// check failed, and then nothing is deleted; when it passed, the paragraph is deleted
        /// once. For two paragraphs, each one that passed its check is deleted on its own. For
        /// example, a start paragraph holding plain text such as "Name: " before {{#items}} is
        /// kept, while an end paragraph holding only {{/items}} is removed.
        /// </summary>
        private void Adjust()
        {
            if (sameParagraph && startParagraph != endParagraph)
                return;
            if (startParagraph != null)
                startParagraph.Delete();
            if (endParagraph != null && startParagraph != endParagraph)
                endParagraph.Delete();
        }

        /// <summary>
        /// Disabled tags never mark a paragraph. The start paragraph needs blank text before the
        /// tag and removable text after it; the end paragraph needs removable text before it and
        /// blank text after it.
        /// </summary>
        private void Analyse()
        {
            Paragraph first = node.Text.FindAncestor<Paragraph>();
            Paragraph last = node.EndText.FindAncestor<Paragraph>();
            IRangeRules rules = new ParagraphStartRule(node);
            if (!node.Text.State.IsDisabled && CheckBegin(rules, first, node.Text))
                startParagraph = first;
            // When both tags share a paragraph, the suffix check on the start tag already scanned
            // to the paragraph end, past the end tag, so the end check is skipped.
            if (sameParagraph)
            {
                endParagraph = last;
                return;
            }
            if (!node.EndText.State.IsDisabled && CheckEnd(rules, last, node.EndText))
                endParagraph = last;
        }

        private bool CheckBegin(IRangeRules rules, Paragraph paragraph, Text text)
        {
            return rules.IsPrefixBlank(paragraph, text) && rules.IsSuffixRemovable(paragraph, text);
        }

        private bool CheckEnd(IRangeRules rules, Paragraph paragraph, Text text)
        {
            return rules.IsPrefixRemovable(paragraph, text) && rules.IsSuffixBlank(paragraph, text);
        }

        /// <summary>
        /// Each base check returns false when the paragraph, the text or the text's State is null,
        /// so a missing tag never leads to deletion.
        /// </summary>
        private class RangeRuleBase : IRangeRules
        {
            protected TemplateNode context;
            protected bool sameParagraph;
            /// <summary>
            /// Kinds that make a range count as occupied even when its text is blank, so paragraphs
            /// holding comments, bookmarks, fields, hyperlinks, content controls and the like are
            /// kept.
            /// </summary>
            private static HashSet<ContentKind> trackedKinds = new HashSet<ContentKind>(new ContentKind[] { ContentKind.Comment, ContentKind.Bookmark, ContentKind.MoveFrom, ContentKind.MoveTo, ContentKind.Permission, ContentKind.Field, ContentKind.Hyperlink, ContentKind.ContentControl, ContentKind.Section2, ContentKind.Table2 });

            public RangeRuleBase(TemplateNode node)
            {
                this.context = node;
                sameParagraph = node.Text.FindAncestor<Paragraph>() == node.EndText.FindAncestor<Paragraph>();
            }

            protected bool HasTrackedContent(Range range)
            {
                // Walks markers from Start up to, but not including, End.
                for (Marker marker = range.Start; marker != range.End; marker = marker.Next)
                {
                    ContentObject content = marker.Content;
                    if (content != null && RangeRuleBase.trackedKinds.Contains(content.ContentKind))
                        return true;
                }
                return false;
            }

            /// <summary>
            /// The base version accepts any prefix once the null checks pass; ParagraphStartRule
            /// replaces it with a real scan.
            /// </summary>
            public virtual bool IsPrefixRemovable(Paragraph paragraph, Text text)
            {
                if (paragraph == null || text == null || text.State == null)
                    return false;
                return true;
            }

            public virtual bool IsPrefixBlank(Paragraph paragraph, Text text)
            {
                if (paragraph == null || text == null || text.State == null)
                    return false;
                // Covers the paragraph from its start to the marker just before the tag.
                PersistentRange persistentRange = new PersistentRange(paragraph.ParentBody, paragraph.Start, text.Start.Previous);
                if (HasTrackedContent(persistentRange))
                    return false;
                foreach (Text current in persistentRange.Texts)
                {
                    if (current.HasState)
                    {
                        // Texts in a scope are ignored, except that an If scope makes the prefix
                        // non-blank.
                        if (current.State.HasScope && current.State.Scope.Kind != MarkerKind.None)
                        {
                            if (current.State.Scope.Kind != MarkerKind.If)
                                continue;
                            return false;
                        }
                        // Outside a scope, end tags are ignored. Value tags count only if their
                        // text is not whitespace, and range tags block deletion only when they
                        // copy runs only. Any other type throws.
                        switch (current.State.Type)
                        {
                            case TemplateType.End:
                                continue;
                            case TemplateType.Value:
                                if (string.IsNullOrWhiteSpace(current.Value))
                                    continue;
                                return false;
                            case TemplateType.Range:
                                if (current.State.CopyMode != TemplateCopyModeEnum.RunOnly)
                                    continue;
                                return false;
                            default:
                                throw new NotImplementedException();
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(current.Value))
                        return false;
                }
                // A prefix with no texts at all counts as blank.
                return true;
            }

            public virtual bool IsSuffixBlank(Paragraph paragraph, Text text)
            {
                if (paragraph == null || text == null || text.State == null)
                    return false;
                // Covers the paragraph from the marker after the tag to the paragraph end.
                PersistentRange persistentRange = new PersistentRange(paragraph.ParentBody, text.Start.Next, paragraph.End);
                if (HasTrackedContent(persistentRange))
                    return false;
                foreach (Text current in persistentRange.Texts)
                {
                    if (current.HasState)
                    {
                        // Unlike the prefix check, only Else and EndIf scopes are skipped here. A
                        // scope of kind None, any opening scope or a Value scope makes the suffix
                        // non-blank, and an unknown kind throws.
                        if (current.State.HasScope)
                        {
                            switch (current.State.Scope.Kind)
                            {
                                case MarkerKind.Else:
                                    continue;
                                case MarkerKind.EndIf:
                                    continue;
                                case MarkerKind.None:
                                case MarkerKind.If:
                                case MarkerKind.ElseIf:
                                case MarkerKind.IfNot:
                                case MarkerKind.ElseIfNot:
                                case MarkerKind.Value:
                                    return false;
                                default:
                                    throw new NotImplementedException();
                            }
                        }
                        TemplateType type = current.State.Type;
                        // Compares by enum order. Among types after Range, only End is skipped and
                        // the rest throw; types at or below Range pass only when their text is
                        // whitespace.
                        if (type > TemplateType.Range)
                        {
                            if (type == TemplateType.End)
                                continue;
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(current.Value))
                                continue;
                            return false;
                        }
                        throw new NotImplementedException();
                    }
                    else if (!string.IsNullOrWhiteSpace(current.Value))
                        return false;
                }
                return true;
            }

            public virtual bool IsSuffixRemovable(Paragraph paragraph, Text text)
            {
                if (paragraph == null || text == null || text.State == null)
                    return false;
                PersistentRange persistentRange = new PersistentRange(paragraph.ParentBody, text.Start.Next, paragraph.End);
                if (HasTrackedContent(persistentRange))
                    return false;
                foreach (Text current in persistentRange.Texts)
                {
                    if (current.HasState)
                    {
                        // Only texts in an EndIf scope are skipped outright. Every other tagged
                        // text goes through the type test, so, unlike IsSuffixBlank, scope kinds
                        // do not block removal by themselves.
                        if (!current.State.HasScope || current.State.Scope.Kind != MarkerKind.EndIf)
                        {
                            TemplateType type = current.State.Type;
                            if (type > TemplateType.Range)
                            {
                                if (type == TemplateType.End)
                                    continue;
                            }
                            else
                            {
                                if (string.IsNullOrWhiteSpace(current.Value))
                                    continue;
                                return false;
                            }
                            throw new NotImplementedException();
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(current.Value))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Overrides only the prefix-removable check, which CheckEnd applies to the end tag's
        /// paragraph.
        /// </summary>
        private class ParagraphStartRule : RangeRuleBase, IRangeRules
        {
            public ParagraphStartRule(TemplateNode node) : base(node)
            {
            }

            public override bool IsPrefixRemovable(Paragraph paragraph, Text text)
            {
                if (paragraph == null || text == null)
                    return false;
                // In a shared paragraph where the end tag directly follows the start tag, there is
                // nothing between them to check.
                if (sameParagraph && context.Text.End.Next == text.Start)
                    return true;
                // In a shared paragraph only the text between the two tags is scanned; otherwise
                // everything from the paragraph start up to the tag.
                PersistentRange persistentRange = sameParagraph
                    ? new PersistentRange(paragraph.ParentBody, context.Text.End.Next, text.Start.Previous)
                    : new PersistentRange(paragraph.ParentBody, paragraph.Start, text.Start.Previous);
                if (HasTrackedContent(persistentRange))
                    return false;
                foreach (Text current in persistentRange.Texts)
                {
                    if (current.State != null)
                    {
                        if (current.State.HasScope)
                        {
                            // Else, ElseIf, ElseIfNot and EndIf scopes are skipped. None, If,
                            // IfNot and Value scopes block removal, and unknown kinds throw.
                            switch (current.State.Scope.Kind)
                            {
                                case MarkerKind.ElseIf:
                                    continue;
                                case MarkerKind.Else:
                                    continue;
                                case MarkerKind.ElseIfNot:
                                    continue;
                                case MarkerKind.EndIf:
                                    continue;
                                case MarkerKind.None:
                                case MarkerKind.If:
                                case MarkerKind.IfNot:
                                case MarkerKind.Value:
                                    return false;
                                default:
                                    throw new NotImplementedException();
                            }
                        }
                        // An unscoped tagged text blocks removal only if it is a value tag,
                        // whatever its text.
                        if (current.State.Type != TemplateType.Value)
                            continue;
                        return false;
                    }
                    if (!string.IsNullOrWhiteSpace(current.Value))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Applies the base checks unchanged.
        /// </summary>
        private class DefaultRangeRule : RangeRuleBase, IRangeRules
        {
            public DefaultRangeRule(TemplateNode node) : base(node)
            {
            }
        }

        /// <summary>
        /// CheckBegin pairs IsPrefixBlank with IsSuffixRemovable, and CheckEnd pairs
        /// IsPrefixRemovable with IsSuffixBlank.
        /// </summary>
        internal interface IRangeRules
        {
            bool IsPrefixBlank(Paragraph p, Text t);
            bool IsSuffixRemovable(Paragraph p, Text t);
            bool IsPrefixRemovable(Paragraph p, Text t);
            bool IsSuffixBlank(Paragraph p, Text t);
        }
    }
}
