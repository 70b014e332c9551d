/*
 * Replaces the conditional formats on the command's references with a given list of (references,
 * rule) pairs. It first deletes every condition on those references, then adds each pair through
 * FormatConditionalCommand.Process, and finally refreshes the UI for each pair's references.
 */
using GrapeCity.Spreadsheet.API;
using GrapeCity.Spreadsheet.UI;
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet.Commands
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class FormatConditionalManagerCommand : MultiRangeCommand
    {
        private Tuple<Reference[], BuiltInCfRule>[] _conditionalFormats;
        public FormatConditionalManagerCommand(Worksheet worksheet, Reference[] references, Tuple<Reference[], BuiltInCfRule>[] conditionalFormats) : base(worksheet, references)
        {
            _conditionalFormats = conditionalFormats;
        }

        internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
        {
            var refs = GetReferences();
            
            Worksheet worksheet = (Worksheet)(this.Worksheet);
            // When the command has no references, nothing is deleted and the pairs are only added
            // on top of what is already there.
            if (refs != null && refs.Length != 0)
            {
                worksheet.Range(refs).FormatConditions.Delete();
            }
            // Pairs are walked from last to first. Process calls SetFirstPriority on every
            // condition it adds, so the array's first entry is the one processed last.
            int length = _conditionalFormats.Length;
            for (int i = length - 1; i >= 0; --i)
            {
                Tuple<Reference[], BuiltInCfRule> pair = _conditionalFormats[i];
                FormatConditionalCommand.Process(worksheet, pair.Item1, pair.Item2);
            }
            // Refreshing is a separate pass so that it runs only after every pair has been added.
            foreach (Tuple<Reference[], BuiltInCfRule> pair in _conditionalFormats)
            {
                worksheet.RefreshUI(pair.Item1, ActionCategory.ConditionalFormatting);
            }
        }

        protected internal override void SaveUndoStateCore()
        {
        }
    }
}
