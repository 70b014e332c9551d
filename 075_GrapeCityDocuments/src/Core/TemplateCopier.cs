/*
 * Reconciles and checks the copy modes of template nodes, where each mode is Default,
 * ParagraphOnly or RunOnly. CopyByMode picks a handler from the source's mode, treating a null
 * source as Default. That handler then picks a Set method from the target's current mode, and the
 * Set method writes the resulting mode into target.CopyMode. ParagraphOnly is only allowed for
 * text inside a table cell. ValidateCopy separately checks a start/end node pair, together with
 * the node before it, against the start's mode and throws the exception the matching validator
 * builds. Cells are compared by the reference FindAncestor<Cell> returns, so two texts count as
 * sharing a cell only when they resolve to the same Cell object.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Word;

#pragma warning disable 1591

namespace GrapeCity.Documents.Core
{
    internal static class TemplateCopier
    {
        public static void CopyByMode(TemplateNode source, TemplateNode target)
        {
            // A missing source acts as Default. SetParagraphOnly reads source through ?. so that
            // the null can be passed on.
            if (source == null)
            {
                CopyFromDefault(null, target);
                return;
            }

            switch (source.CopyMode)
            {
                case TemplateCopyModeEnum.Default:
                    CopyFromDefault(source, target);
                    return;
                case TemplateCopyModeEnum.ParagraphOnly:
                    CopyFromParagraphOnly(source, target);
                    return;
                case TemplateCopyModeEnum.RunOnly:
                    CopyFromRunOnly(source, target);
                    return;
                default:
                    // Only the three known modes are handled; any other enum value is rejected
                    // here.
                    throw new InvalidOperationException();
            }
        }

        public static void ValidateCopy(TemplateNode previous, TemplateNode start, TemplateNode end)
        {
            // Unlike CopyByMode, an unknown mode here returns silently without validating.
            switch (start.CopyMode)
            {
                case TemplateCopyModeEnum.Default:
                    if (!ValidateDefault(previous, start, end, out var ex))
                    {
                        throw ex;
                    }

                    break;
                case TemplateCopyModeEnum.ParagraphOnly:
                    if (!ValidateParagraphOnly(previous, start, end, out ex))
                    {
                        throw ex;
                    }

                    break;
                case TemplateCopyModeEnum.RunOnly:
                    if (!ValidateRunOnly(previous, start, end, out ex))
                    {
                        throw ex;
                    }

                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// A Default or missing source leaves the target's own mode in charge, so each target mode
        /// is simply confirmed through its Set method.
        /// </summary>
        private static void CopyFromDefault(TemplateNode source, TemplateNode target)
        {
            switch (target.CopyMode)
            {
                case TemplateCopyModeEnum.Default:
                    SetDefault(source, target);
                    return;
                case TemplateCopyModeEnum.ParagraphOnly:
                    SetParagraphOnly(source, target);
                    return;
                case TemplateCopyModeEnum.RunOnly:
                    SetRunOnly(source, target);
                    return;
                default:
                    throw new InvalidOperationException();
            }
        }

        private static void CopyFromParagraphOnly(TemplateNode source, TemplateNode target)
        {
            switch (target.CopyMode)
            {
                case TemplateCopyModeEnum.Default:
                    // The target keeps ParagraphOnly only when it shares a cell with the source.
                    // If neither text is in a cell, both ancestors are null and compare equal, so
                    // SetParagraphOnly runs and throws because the target has no cell.
                    if (target.Text.FindAncestor<Cell>() == source.Text.FindAncestor<Cell>())
                    {
                        SetParagraphOnly(source, target);
                    }
                    else
                    {
                        SetDefault(source, target);
                    }
                    return;
                case TemplateCopyModeEnum.ParagraphOnly:
                    SetParagraphOnly(source, target);
                    return;
                case TemplateCopyModeEnum.RunOnly:
                    SetRunOnly(source, target);
                    return;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// A RunOnly source forces a Default target to RunOnly, and it cannot coexist with a
        /// ParagraphOnly target.
        /// </summary>
        private static void CopyFromRunOnly(TemplateNode source, TemplateNode target)
        {
            switch (target.CopyMode)
            {
                case TemplateCopyModeEnum.Default:
                    SetRunOnly(source, target);
                    return;
                case TemplateCopyModeEnum.ParagraphOnly:
                    throw new InvalidTemplateStructureException(
                        ErrorMessages.ForNode(target, LocalizedMessages.Label070));
                case TemplateCopyModeEnum.RunOnly:
                    SetRunOnly(source, target);
                    return;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// The source plays no part here; the target simply ends up in Default.
        /// </summary>
        private static void SetDefault(TemplateNode source, TemplateNode target)
        {
            target.CopyMode = TemplateCopyModeEnum.Default;
        }

        private static void SetParagraphOnly(TemplateNode source, TemplateNode target)
        {
            // This check comes before the source mode is read, so a target outside any table cell
            // is rejected even when the source is null or Default.
            if (target.Text.FindAncestor<Cell>() == null)
            {
                throw new InvalidTemplateStructureException(ErrorMessages.ForNode(
                    target, LocalizedMessages.Label067));
            }

            // A null source is read as Default, the case that arises when CopyByMode gets no
            // source.
            switch (source?.CopyMode ?? TemplateCopyModeEnum.Default)
            {
                case TemplateCopyModeEnum.RunOnly:
                    throw new InvalidTemplateStructureException(
                        ErrorMessages.ForNode(
                            target, LocalizedMessages.Label070));
                case TemplateCopyModeEnum.Default:
                case TemplateCopyModeEnum.ParagraphOnly:
                    target.CopyMode = TemplateCopyModeEnum.ParagraphOnly;
                    return;
                default:
                    throw new InvalidOperationException();
            }
        }

        private static void SetRunOnly(TemplateNode source, TemplateNode target)
        {
            // The result is always RunOnly; the guard only avoids rewriting a value that is
            // already set.
            if (target.CopyMode != TemplateCopyModeEnum.RunOnly)
            {
                target.CopyMode = TemplateCopyModeEnum.RunOnly;
            }
        }

        /// <summary>
        /// Returns true when the pair is acceptable; otherwise it returns false and puts the
        /// exception in ex for ValidateCopy to throw.
        /// </summary>
        private static bool ValidateDefault(TemplateNode previous, TemplateNode start, TemplateNode end, out Exception ex)
        {
            ex = null;

            if (previous == null)
            {
                return true;
            }

            // Only a ParagraphOnly predecessor can conflict with a Default range; a missing or
            // differently moded predecessor always passes.
            if (previous.CopyMode != TemplateCopyModeEnum.ParagraphOnly)
            {
                return true;
            }

            var cellA = previous.Text.FindAncestor<Cell>();
            var cellB = start.Text.FindAncestor<Cell>();
            var cellC = end.Text.FindAncestor<Cell>();

            // The check fails when the range spans two cells and the predecessor shares a cell
            // with either end. Example: previous and start in cell X with end in cell Y fails,
            // while start and end both in Y passes.
            if (cellB != cellC)
            {
                if (cellA == cellB || cellA == cellC)
                {
                    // The message names the expression when the start has no text, and otherwise
                    // points at the node itself.
                    ex = start.Text == null
                        ? new InvalidTemplateStructureException(
                            string.Format(LocalizedMessages.Label068, start.Expression))
                        : new InvalidTemplateStructureException(
                            ErrorMessages.ForNode(
                                start, LocalizedMessages.Label067));

                    return false;
                }
            }

            return true;
        }

        private static bool ValidateParagraphOnly(TemplateNode previous, TemplateNode start, TemplateNode end, out Exception ex)
        {
            var cellB = start.Text.FindAncestor<Cell>();
            var cellC = end.Text.FindAncestor<Cell>();

            // A ParagraphOnly range must start and end inside one and the same table cell; text
            // outside any table fails because its cell is null.
            if (cellB == null || cellB != cellC)
            {
                ex = start.Text == null
                    ? new InvalidTemplateStructureException(
                        string.Format(LocalizedMessages.Label068, start.Expression))
                    : new InvalidTemplateStructureException(
                        ErrorMessages.ForNode(
                            start, LocalizedMessages.Label067));
                return false;
            }

            ex = null;
            return true;
        }

        private static bool ValidateRunOnly(TemplateNode previous, TemplateNode start, TemplateNode end, out Exception ex)
        {
            // Takes the single content object in the document body that covers the range from the
            // start text's beginning to the end text's end.
            var oc = start.Text.Document.Document.Body
                .subcontent<ContentObject>(start.Text.Start, end.Text.End, null, false);

            if (oc == null)
            {
                ex = new InvalidTemplateStructureException(
                    ErrorMessages.ForNode(start, LocalizedMessages.Label069));
                return false;
            }

            // The range is accepted only when it covers one paragraph item, a table or a table
            // row; no enclosing object, or any other kind, fails.
            switch (oc.ContentKind)
            {
                case ContentKind.ParagraphItem:
                case ContentKind.Table:
                case ContentKind.TableRow:
                    ex = null;
                    return true;
            }

            ex = new InvalidTemplateStructureException(
                ErrorMessages.ForNode(start, LocalizedMessages.Label069));
            return false;
        }
    }
}
