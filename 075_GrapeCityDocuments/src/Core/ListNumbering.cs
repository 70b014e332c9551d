/*
 * Restarts the numbering of a numbered list at a chosen paragraph. RestartNumbering rejects
 * paragraphs that are not in a list or that use a bullet level. It then takes one of four paths: a
 * list that comes from the paragraph's style, a hybrid template, a multilevel template or a
 * single-level one. Except when a multilevel paragraph is already first in its list, each path
 * registers the source template if it has no definition yet, clones it, sets start values on the
 * clone and points paragraphs at the clone. Earlier paragraphs keep the old numbering. With a null
 * startAt no start value is overridden, but the list is still split onto the clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal static class ListNumbering
    {
        public class ListRestart
        {
            /// <summary>
            /// The order of the checks decides the path: a list from the style wins even if its
            /// template is also hybrid or multilevel, and hybrid is tested before multilevel.
            /// </summary>
            public static void RestartNumbering(Word.Paragraph listParagraph, int? startAt)
            {
                // Validation comes first, so every path below can read the paragraph's list level
                // without checking for a missing template.
                ValidateParagraph(listParagraph);
                DocumentBase d = listParagraph.ParentBody.Document;
                if (listParagraph.Style.ListFormat.HasDirectTemplateId)
                {
                    RestartStyleList(d, listParagraph, startAt);
                }
                else if (listParagraph.ListFormat.Template.IsHybrid)
                {
                    RestartHybridList(d, listParagraph, startAt);
                }
                else if (listParagraph.ListFormat.Template.IsMultiLevel)
                {
                    RestartMultiLevelList(d, listParagraph, startAt);
                }
                else
                {
                    RestartSingleLevelList(d, listParagraph, startAt);
                }
            }

            /// <summary>
            /// Clones the style's template with true as CloneTemplate's second argument, unlike the
            /// other paths, and attaches the clone to this paragraph's direct list format only. No
            /// later paragraph is touched here.
            /// </summary>
            private static void RestartStyleList(DocumentBase document, GrapeCity.Documents.Word.Paragraph listParagraph, int? startAt)
            {
                var x = listParagraph.Style.ListFormat.Template;
                EnsureRegistered(x, document.ListTemplates);
                var y = document.ListTemplates.CloneTemplate(x, true);
                int z = listParagraph.Style.ListFormat.LevelNumber;
                // Only the levels below lim get a start value and RealLevel set: 8 of them for a
                // multilevel template, otherwise level 0 alone.
                int lim = y.IsMultiLevel ? 8 : 1;
                startAt = NormalizeStartAt(startAt, y.ListLevels[z].NumberStyle);
                for (int i = 0; i != lim; i++)
                {
                    // The requested start goes to the style's level z, and every other level keeps
                    // the source's StartAt.
                    if (startAt != null && i == z)
                        y.ListLevels[i].StartAt = startAt.Value;
                    else
                        y.ListLevels[i].StartAt = x.ListLevels[i].StartAt;
                    y.ListLevels[i].RealLevel = true;
                }
                // SetStartValues overwrites the levels counted before this paragraph, so it has to
                // run after the loop, which would otherwise undo it.
                if (startAt != null)
                    SetStartValues(listParagraph, x.Id, y, startAt.Value);
                listParagraph.ListFormat.Template = y;
                if (startAt != null)
                    listParagraph.ListFormat.LevelNumber = z;
            }

            /// <summary>
            /// Returns a new template copied from template, after EnsureRegistered has given the
            /// source a definition if it had none.
            /// </summary>
            private static GrapeCity.Documents.Word.ListTemplate CopyTemplate(
              DocumentBase document,
              GrapeCity.Documents.Word.ListTemplate template)
            {
                EnsureRegistered(template, document.ListTemplates);
                return document.ListTemplates.CloneTemplate(template, false);
            }

            /// <summary>
            /// Returns a copy whose level 0 takes the place of the given level. Example: the given
            /// level has left indent 72 and the old level 0 has 36, so num is 36. Every level moves
            /// 36 to the right, then level 0 moves back so it keeps 72.
            /// </summary>
            private static GrapeCity.Documents.Word.ListTemplate CopyTemplateFromLevel(
              DocumentBase document,
              GrapeCity.Documents.Word.ListTemplate template,
              int level)
            {
                GrapeCity.Documents.Word.ListTemplate listTemplate1 = CopyTemplate(document, template);
                if (!template.IsMultiLevel || level == 0)
                    return listTemplate1;
                // Read before ClearFormatting and CopyTo replace level 0's format.
                float leftIndent = (float)listTemplate1.ListLevels[0].ParagraphFormat.Indentation.LeftIndent;
                listTemplate1.ListLevels[0].ClearFormatting();
                listTemplate1.ListLevels[level].CopyTo(listTemplate1.ListLevels[0]);
                // Level 0 now stands for the old level, so the placeholders of deeper levels are
                // renumbered to match.
                listTemplate1.ListLevels[0].NumberFormat = ShiftLevelPlaceholders(level, listTemplate1.ListLevels[0].NumberFormat);
                float num = (float)listTemplate1.ListLevels[0].ParagraphFormat.Indentation.LeftIndent - leftIndent;
                foreach (GrapeCity.Documents.Word.ListLevel listLevel in listTemplate1.ListLevels)
                    listLevel.ParagraphFormat.Indentation.LeftIndent = listLevel.ParagraphFormat.Indentation.LeftIndent + num;
                // The loop also shifted level 0, and this undoes it so level 0 keeps the copied
                // level's indent.
                listTemplate1.ListLevels[0].ParagraphFormat.Indentation.LeftIndent = listTemplate1.ListLevels[0].ParagraphFormat.Indentation.LeftIndent - num;
                return listTemplate1;
            }

            /// <summary>
            /// Moves the paragraph and the items after it onto a copy rebased at the paragraph's
            /// level. A nested start (num != 0), or a level-0 start that follows a less-indented
            /// list item, bounds the walk by indent and leaves deeper levels on the old template.
            /// Otherwise every later item with the same template id moves and keeps its level. In
            /// both modes the walk ends at an item of another template indented no more than the
            /// start.
            /// </summary>
            private static void RestartHybridList(DocumentBase document, GrapeCity.Documents.Word.Paragraph listParagraph, int? startAt)
            {
                GrapeCity.Documents.Word.Paragraph p = listParagraph;
                int id = p.ListFormat.Template.Id;
                GrapeCity.Documents.Word.ListTemplate listTemplate = CopyTemplateFromLevel(document, p.ListFormat.Template, p.ListFormat.LevelNumber);
                // The start is normalized against level 0 of the copy, which now holds the
                // paragraph's original level.
                startAt = NormalizeStartAt(startAt, listTemplate.ListLevels[0].NumberStyle);
                if (startAt != null)
                    listTemplate.ListLevels[0].StartAt = startAt.Value;
                int num = p.ListFormat.LevelNumber;
                float leftIndent1 = (float)p.ListFormat.Level.ParagraphFormat.Indentation.LeftIndent;
                // A level-0 item under a less-indented earlier item is handled like a nested one.
                bool flag = num == 0 && HasLowerIndentBefore(p);
                using (GrapeCity.Documents.Word.PersistentRange persistentRange = new GrapeCity.Documents.Word.PersistentRange(p.ParentBody, p.Start, p.ParentBody.End))
                {
                    foreach (GrapeCity.Documents.Word.Paragraph paragraph in (IEnumerable<GrapeCity.Documents.Word.Paragraph>)persistentRange.Paragraphs)
                    {
                        // Paragraphs that are not in a list are skipped and do not end the walk.
                        if (IsListParagraph(paragraph))
                        {
                            float leftIndent2 = (float)paragraph.ListFormat.Level.ParagraphFormat.Indentation.LeftIndent;
                            if (num != 0 | flag)
                            {
                                // An item indented less than the start ends the nested run, and
                                // the return leaves the rest of the body unchanged.
                                if ((double)leftIndent2 < (double)leftIndent1)
                                    return;
                                if (paragraph.ListFormat.LevelNumber > num)
                                    continue;
                            }
                            if (paragraph.ListFormat.TemplateId == id)
                            {
                                paragraph.ListFormat.TemplateId = listTemplate.Id;
                                // In the rebased copy the start's level is level 0, so the moved
                                // items are set to it.
                                if (num != 0)
                                    paragraph.ListFormat.LevelNumber = 0;
                            }
                            else if ((double)leftIndent1 >= (double)leftIndent2)
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// If the paragraph is the first of its list and a start is given, the template's level
            /// is changed in place, because no earlier item shares it. Otherwise a full copy is
            /// made and seeded from the running counts when a start is given. Every later item of
            /// the same template, at any level, then moves to the copy.
            /// </summary>
            private static void RestartMultiLevelList(DocumentBase document, GrapeCity.Documents.Word.Paragraph listParagraph, int? startAt)
            {
                GrapeCity.Documents.Word.Paragraph p = listParagraph;
                int id = p.ListFormat.Template.Id;
                bool isFirst = IsFirstInList(p, id);
                // Normalized against the paragraph's own level in the source template.
                startAt = NormalizeStartAt(startAt, p.ListFormat.Template.ListLevels[p.ListFormat.LevelNumber].NumberStyle);
                if (isFirst && startAt != null)
                {
                    p.ListFormat.Template.ListLevels[p.ListFormat.LevelNumber].StartAt = startAt.Value;
                    return;
                }
                GrapeCity.Documents.Word.ListTemplate listTemplate = CopyTemplate(document, p.ListFormat.Template);
                if (startAt != null)
                    SetStartValues(p, id, listTemplate, startAt.Value);
                using (GrapeCity.Documents.Word.PersistentRange persistentRange = new GrapeCity.Documents.Word.PersistentRange(p.ParentBody, p.Start, p.ParentBody.End))
                {
                    foreach (GrapeCity.Documents.Word.Paragraph paragraph in (IEnumerable<GrapeCity.Documents.Word.Paragraph>)persistentRange.Paragraphs)
                    {
                        if (IsListParagraph(paragraph) && paragraph.ListFormat.TemplateId == id)
                            paragraph.ListFormat.TemplateId = listTemplate.Id;
                    }
                }
            }

            /// <summary>
            /// Every later paragraph of the same template, up to the end of the body, moves to the
            /// copy regardless of indent or any list in between.
            /// </summary>
            private static void RestartSingleLevelList(DocumentBase document, GrapeCity.Documents.Word.Paragraph listParagraph, int? startAt)
            {
                GrapeCity.Documents.Word.Paragraph p = listParagraph;
                int id = p.ListFormat.Template.Id;
                GrapeCity.Documents.Word.ListTemplate listTemplate = CopyTemplate(document, p.ListFormat.Template);
                startAt = NormalizeStartAt(startAt, listTemplate.ListLevels[0].NumberStyle);
                if (startAt != null)
                    listTemplate.ListLevels[0].StartAt = startAt.Value;
                using (GrapeCity.Documents.Word.PersistentRange persistentRange = new GrapeCity.Documents.Word.PersistentRange(p.ParentBody, p.Start, p.ParentBody.End))
                {
                    foreach (GrapeCity.Documents.Word.Paragraph paragraph in (IEnumerable<GrapeCity.Documents.Word.Paragraph>)persistentRange.Paragraphs)
                    {
                        if (IsListParagraph(paragraph) && paragraph.ListFormat.TemplateId == id)
                            paragraph.ListFormat.TemplateId = listTemplate.Id;
                    }
                }
            }

            /// <summary>
            /// Scans from the start of the body through this paragraph, and the first list
            /// paragraph with templateId decides the answer. It throws InvalidOperationException
            /// when no paragraph in that range has the id.
            /// </summary>
            private static bool IsFirstInList(GrapeCity.Documents.Word.Paragraph listParagraph, int templateId)
            {
                using (GrapeCity.Documents.Word.PersistentRange persistentRange = new GrapeCity.Documents.Word.PersistentRange(listParagraph.ParentBody, listParagraph.ParentBody.Start, listParagraph.End))
                {
                    foreach (GrapeCity.Documents.Word.Paragraph paragraph in (IEnumerable<GrapeCity.Documents.Word.Paragraph>)persistentRange.Paragraphs)
                    {
                        if (IsListParagraph(paragraph) && paragraph.ListFormat.TemplateId == templateId)
                            return ReferenceEquals(paragraph, listParagraph);
                    }
                }
                throw new InvalidOperationException();
            }

            /// <summary>
            /// Counts the items of templateId level by level, from the start of the body through
            /// this paragraph, and seeds the copy so that outer levels continue their numbers.
            /// Example: items at levels 0, 1, 1 and 0 before a level-1 paragraph give counts [2,
            /// 1], so level 0 starts at 2 and level 1 at startAt.
            /// </summary>
            private static void SetStartValues(GrapeCity.Documents.Word.Paragraph listParagraph, int templateId, GrapeCity.Documents.Word.ListTemplate template, int startAt)
            {
                LevelCounter counter = new LevelCounter();
                int level = listParagraph.ListFormat.LevelNumber;
                using (GrapeCity.Documents.Word.PersistentRange persistentRange = new GrapeCity.Documents.Word.PersistentRange(listParagraph.ParentBody, listParagraph.ParentBody.Start, listParagraph.End))
                {
                    foreach (GrapeCity.Documents.Word.Paragraph paragraph in (IEnumerable<GrapeCity.Documents.Word.Paragraph>)persistentRange.Paragraphs)
                    {
                        if (IsListParagraph(paragraph) && paragraph.ListFormat.TemplateId == templateId)
                            counter.Advance(paragraph.ListFormat.LevelNumber);
                    }
                }
                int[] values = counter.Values;
                for (int i = 0; i != values.Length; i++)
                    template.ListLevels[i].StartAt = Math.Max(1, values[i]);
                // Set last, so the requested value replaces the count for the paragraph's own
                // level.
                template.ListLevels[level].StartAt = startAt;
            }

            /// <summary>
            /// Looks back only through the unbroken run of earlier paragraphs that have direct list
            /// formatting and a template. The first paragraph outside that run ends the search with
            /// false.
            /// </summary>
            private static bool HasLowerIndentBefore(GrapeCity.Documents.Word.Paragraph listParagraph)
            {
                float leftIndent = listParagraph.ListFormat.Level.ParagraphFormat.Indentation.LeftIndent;
                GrapeCity.Documents.Word.Paragraph previous = listParagraph.Previous;
                while (previous != null && previous.Format.IsListFormatDirect && previous.ListFormat.Template != null)
                {
                    if (previous.ListFormat.Level.ParagraphFormat.Indentation.LeftIndent < leftIndent)
                        return true;
                    previous = previous.Previous;
                }
                return false;
            }

            /// <summary>
            /// Both failures throw ArgumentException before any template is read or changed.
            /// </summary>
            private static void ValidateParagraph(GrapeCity.Documents.Word.Paragraph listParagraph)
            {
                if (!IsListParagraph(listParagraph))
                    throw new ArgumentException(LocalizedMessages.Message186);
                if (IsBullet(listParagraph))
                    throw new ArgumentException(LocalizedMessages.Message187);
            }

            /// <summary>
            /// Raises a start below 1 to the style's minimum, except for Custom styles. Example: -3
            /// becomes 0 for Decimal and 1 for a style in GetMinimumStart's default branch, and
            /// null stays null.
            /// </summary>
            private static int? NormalizeStartAt(int? startAt, NumberStyle numberStyle)
            {
                if (!startAt.HasValue)
                    return startAt;
                int value = startAt.Value;
                if (value < 1 && numberStyle != NumberStyle.Custom)
                    value = GetMinimumStart(numberStyle);
                return value;
            }

            /// <summary>
            /// A list-type style or a style that carries a template is enough. The paragraph's own
            /// ListFormat counts only when its list format is set directly.
            /// </summary>
            private static bool IsListParagraph(GrapeCity.Documents.Word.Paragraph listParagraph)
            {
                if (listParagraph.Style.Type == StyleType.List)
                    return true;
                if (listParagraph.Style.ListFormat.Template != null)
                    return true;
                if (!listParagraph.Format.IsListFormatDirect)
                    return false;
                return listParagraph.ListFormat.Template != null;
            }

            /// <summary>
            /// The styles listed here accept 0 as a start, and all others begin at 1.
            /// </summary>
            private static int GetMinimumStart(NumberStyle numberStyle)
            {
                switch (numberStyle)
                {
                    case NumberStyle.Decimal:
                    case NumberStyle.Hex:
                    case NumberStyle.IdeographDigital:
                    case NumberStyle.DecimalFullWidth:
                    case NumberStyle.DecimalHalfWidth:
                    case NumberStyle.DecimalZero:
                    case NumberStyle.KoreanDigital:
                    case NumberStyle.KoreanDigital2:
                    case NumberStyle.HindiCounting:
                    case NumberStyle.ThaiNumbers:
                        return 0;
                    default:
                        return 1;
                }
            }

            private static bool IsBullet(GrapeCity.Documents.Word.Paragraph listParagraph)
            {
                return listParagraph.ListFormat.Level.NumberStyle == NumberStyle.Bullet;
            }

            /// <summary>
            /// A ListIndex of -1 marks a template with no definition in the collection. Such a
            /// template receives the next key, and a clone of it is added as the definition.
            /// </summary>
            private static void EnsureRegistered(GrapeCity.Documents.Word.ListTemplate template, ListTemplateCollection templates)
            {
                if (template.ListIndex == -1)
                {
                    template.ListIndex = templates.NextDefinitionKey();
                    templates.AddDefinition(template.Clone());
                }
            }

            /// <summary>
            /// Lowers each %N placeholder deeper than level by level. Example: level 2 turns %3.%4
            /// into %1.%2. The ascending order matters because each new number is below i and has
            /// already been handled, so nothing is shifted twice. %1 to %level are left as they
            /// are.
            /// </summary>
            private static string ShiftLevelPlaceholders(int level, string numberFormat)
            {
                string result = numberFormat;
                for (int i = level + 1; i < 10; i++)
                    result = result.Replace(string.Format("%{0}", i), string.Format("%{0}", i - level));
                return result;
            }

            /// <summary>
            /// A stack of running counts whose top is the deepest level seen so far.
            /// </summary>
            private class LevelCounter
            {
                private readonly Stack<int> _counts = new Stack<int>();

                /// <summary>
                /// Pops deeper counts, so a shallower item resets them, and pushes zeros for
                /// skipped levels before adding one at level. Example: Advance(0) then Advance(2)
                /// gives [1, 0, 1].
                /// </summary>
                public void Advance(int level)
                {
                    while (_counts.Count - 1 > level)
                        _counts.Pop();
                    while (_counts.Count - 1 < level)
                        _counts.Push(0);
                    _counts.Push(_counts.Pop() + 1);
                }

                /// <summary>
                /// A stack enumerates from the top, so Reverse puts level 0 at index 0.
                /// </summary>
                public int[] Values
                {
                    get { return _counts.Reverse().ToArray(); }
                }
            }
        }
    }
}
