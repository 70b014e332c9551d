/*
 * Buffers names reported while a tag is being matched and, once the matched text exists in the
 * document, records one whole-text error per name, tied to that text's value and range.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.Word.Templates;

namespace GrapeCity.Documents.Core
{
    internal class PendingNameReporter
    {
        private TemplateErrorCollector collector;
        private List<string> pendingNames;

        public PendingNameReporter(TemplateErrorCollector collector)
        {
            this.collector = collector;
            pendingNames = new List<string>();
        }

        public bool HasPendingNames => this.pendingNames.Count > 0;

        public void AddPendingName(string name) => pendingNames.Add(name);

        public void ClearPendingNames() => pendingNames.Clear();

        public void Report(GrapeCity.Documents.Word.Text text)
        {
            // The list is not emptied here; the matching code clears it at the start of each
            // match, so each name is reported only for the text it came from.
            if (!HasPendingNames)
                return;
            var range = text.GetRange();
            foreach (var item in pendingNames)
                collector.Add(new TemplateError(text.Value, range, item, MatchMode.Whole));
        }
    }
}
