/*
 * Fills each selected range from its edge cells in one direction. BeforeExecute runs first and
 * refuses the whole command when sheet protection is on and any range holds a locked cell.
 * ExecuteCoreInternal then runs the fill for every range and merges the categories the fills
 * report into the command result.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using I18N = GrapeCity.Spreadsheet.Localization.Localizer;

namespace GrapeCity.Spreadsheet.Commands
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class FillDirectionCommand : RangeActionsCommand
    {
        /// <summary>
        /// Direction chosen at construction. Down, Left and Right each pick their own fill; every
        /// other value, Up included, takes the fill-up branch in ExecuteCoreInternal.
        /// </summary>
        private Direction _fillDir;

        public FillDirectionCommand(IWorksheet worksheet, Reference[] ranges, Direction fillDirection)
            : base((Worksheet)worksheet, ranges, ManipulationOptions.All)
        {
            _fillDir = fillDirection;
        }

        /// <summary>
        /// The first range found with a locked cell stops the loop before any fill runs. The
        /// failure carries the localized locked-cell message in _customData, and the base step is
        /// not reached.
        /// </summary>
        protected internal override CommandResult BeforeExecute(bool redo)
        {
            Reference[] references = _references;
            Worksheet sheet = targetWorksheet;
            for (int i = 0; i < references.Length; i++)
            {
                Reference range = references[i];
                if (sheet._protection._enabled && sheet.ContainsLockedCell(range.Row, range.Column, range.Row2, range.Column2))
                    return new CommandResult() { Success = false, _customData = I18N.Exceptions.GetLocalizedText("Worksheet.CellLocked", null) };
            }

            return base.BeforeExecute(redo);
        }

        public override string ToString()
        {
            // Down and Right share the generic fill label. Any value outside the four cases falls
            // back to the base description.
            switch (_fillDir)
            {
                case Direction.Down:
                case Direction.Right:
                    return I18N.ResourceStrings.GetLocalizedText("Action.Description.Home.Fill", null);
                case Direction.Left:
                    return I18N.ResourceStrings.GetLocalizedText("Action.Description.Home.Editing.Fill.Left", null);
                case Direction.Up:
                    return I18N.ResourceStrings.GetLocalizedText("Action.Description.Home.Editing.Fill.Up", null);
                default:
                    return base.ToString();
            }
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            Reference[] references = _references;
            Worksheet sheet = targetWorksheet;

            // Starts at General and ORs in each range's category, so two ranges whose fills report
            // different flags leave both flags set.
            var action = ActionCategory.General;

            switch (_fillDir)
            {
                case Direction.Down:
                    for (int i = 0; i < references.Length; i++)
                    {
                        Reference range = references[i];
                        var a = action |
                            (sheet.Range(ref range)).FillDownInternal().Category;
                        action = a;
                    }
                    break;
                case Direction.Left:
                    for (int i = 0; i < references.Length; i++)
                    {
                        Reference range = references[i];
                        var a = action |
                            sheet.Range(ref range).FillLeftInternal().Category;
                        action = a;
                    }

                    break;
                case Direction.Right:
                    for (int i = 0; i < references.Length; i++)
                    {
                        Reference range = references[i];
                        var a = action |
                            sheet.Range(ref range).FillRightInternal().Category;
                        action = a;
                    }

                    break;
                default:
                    for (int i = 0; i < references.Length; i++)
                    {
                        Reference range = references[i];
                        var a = action |
                            sheet.Range(ref range).FillUpInternal().Category;
                        action = a;
                    }
                    break;
            }

            // Merged into, not replacing, whatever category the result already holds.
            commandResult.ActionCategory |= action;
        }
    }
}
