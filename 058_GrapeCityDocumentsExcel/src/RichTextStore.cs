/*
 * Keeps lists of text runs keyed by shared-string id, beside a SharedStringSink that holds each
 * id's plain text. The Add methods join the run texts into the sink; Add with an id also flags it
 * as rich text. SetRuns touches only the map. GetText falls back to the sink when an id has no
 * runs, and ids can be renumbered or pruned.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class RichTextStore
    {
        Dictionary<int, List<RichTextRun>> runs = new Dictionary<int, List<RichTextRun>>();
        private readonly SharedStringSink strings;

        /// <summary>
        /// True only while no id has runs stored.
        /// </summary>
        public bool BuildText
        {
            get { return runs.Count == 0; }
        }

        public RichTextStore(SharedStringSink strings)
        {
            this.strings = strings;
        }

        public void SetRuns(int id, List<RichTextRun> items)
        {
            runs[id] = items;
        }

        public void RemoveRuns(int id)
        {
            runs.Remove(id);
        }

        public void Add(int id, List<RichTextRun> runs)
        {
            string value = JoinRuns(runs);
            strings.SetString(id, value);
            strings.SetRichText(id, true);
            this.runs[id] = runs;
        }

        /// <summary>
        /// The sink's returned id becomes the key for the runs.
        /// </summary>
        public int Add(List<RichTextRun> runs)
        {
            string text = JoinRuns(runs);
            int num = strings.Add(text, true, true);
            this.runs[num] = runs;
            return num;
        }

        /// <summary>
        /// Concatenates run texts in order, skipping null runs; a null Text adds nothing, and an
        /// empty list gives an empty string.
        /// </summary>
        private string JoinRuns(List<RichTextRun> items)
        {
            string text = "";
            foreach (RichTextRun item in items)
            {
                if (item != null)
                {
                    text += item.Text;
                }
            }
            return text;
        }

        public List<RichTextRun> GetRuns(int id)
        {
            List<RichTextRun> value = null;
            runs.TryGetValue(id, out value);
            return value;
        }

        /// <summary>
        /// Returns the joined runs when id has a non-empty list; otherwise returns the sink's
        /// string for id.
        /// </summary>
        public string GetText(int id)
        {
            List<RichTextRun> value = null;
            if (runs.TryGetValue(id, out value) && value.Count > 0)
            {
                return JoinRuns(value);
            }
            return strings.GetString(id);
        }

        public bool HasRuns(int id)
        {
            List<RichTextRun> value = null;
            if (runs.TryGetValue(id, out value) && value.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keys in map move to their new id and the rest keep theirs; if two lists meet at one id,
        /// the later-enumerated one wins.
        /// </summary>
        public void RemapRuns(Dictionary<int, int> map)
        {
            Dictionary<int, List<RichTextRun>> dictionary = new Dictionary<int, List<RichTextRun>>();
            foreach (KeyValuePair<int, List<RichTextRun>> item in runs)
            {
                if (map.ContainsKey(item.Key))
                {
                    dictionary[map[item.Key]] = runs[item.Key];
                }
                else
                {
                    dictionary[item.Key] = item.Value;
                }
            }
            this.runs = dictionary;
        }

        /// <summary>
        /// Drops the runs at each id i whose used[i] is false; ids at or past used.Length are kept.
        /// </summary>
        public void RemoveUnused(bool[] used)
        {
            for (int i = 0; i < used.Length; i++)
            {
                if (!used[i])
                {
                    runs.Remove(i);
                }
            }
        }
    }
}
