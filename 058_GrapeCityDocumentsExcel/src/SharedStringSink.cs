using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The workbook's shared text table: cells keep an index into it instead of the text. Equal
    /// texts share one index; a load writes texts at the indices the file gives them and the
    /// lookup by text is rebuilt when the load ends.
    /// </summary>
    internal class SharedStringSink
    {
        private readonly List<string> texts = new List<string>();
        private readonly List<bool> flags = new List<bool>();
        private readonly Dictionary<string, int> indexByText = new Dictionary<string, int>();
        private bool loading;

        /// <summary>Number of indices in use, the highest index plus one.</summary>
        public int Count => this.texts.Count;

        public string GetString(int id)
        {
            return id >= 0 && id < this.texts.Count ? this.texts[id] : null;
        }

        public bool IsEmpty(int id)
        {
            return string.IsNullOrEmpty(this.GetString(id));
        }

        public int GetLength(int id)
        {
            string text = this.GetString(id);
            return text == null ? 0 : text.Length;
        }

        /// <summary>
        /// Returns the index of the text, adding it when the table doesn't hold it yet; a flagged
        /// text (rich or phonetic) keeps its flag on the index.
        /// </summary>
        public int Add(string text, bool flagged, bool reuse)
        {
            text = text ?? string.Empty;
            int id;
            if (!reuse || !this.indexByText.TryGetValue(text, out id))
            {
                id = this.texts.Count;
                this.texts.Add(text);
                this.flags.Add(false);
                if (!this.indexByText.ContainsKey(text))
                    this.indexByText[text] = id;
            }
            if (flagged)
                this.flags[id] = true;
            return id;
        }

        public void SetString(int id, string text)
        {
            while (this.texts.Count <= id)
            {
                this.texts.Add(string.Empty);
                this.flags.Add(false);
            }
            this.texts[id] = text ?? string.Empty;
            if (!this.loading && !this.indexByText.ContainsKey(this.texts[id]))
                this.indexByText[this.texts[id]] = id;
        }

        public void SetRichText(int id, bool flagged)
        {
            if (id >= 0 && id < this.flags.Count)
                this.flags[id] = flagged;
        }

        /// <summary>Index of the text, or -1 when the table doesn't hold it.</summary>
        public int IndexOf(string text)
        {
            int id;
            return text != null && this.indexByText.TryGetValue(text, out id) ? id : -1;
        }

        /// <summary>
        /// The offset used when parsing, kept with the table for IWorkbook2.ParseOffset, its only
        /// reader and writer (written from that caller: no field of the table holds it).
        /// </summary>
        public int ParseOffset { get; set; }

        /// <summary>Whether the table holds an empty text, so that empty text cells exist.</summary>
        public bool HasEmptyText => this.indexByText.ContainsKey(string.Empty);

        public void BeginLoad()
        {
            this.loading = true;
        }

        public void EndLoad()
        {
            this.loading = false;
            this.indexByText.Clear();
            for (int i = 0; i < this.texts.Count; i++)
            {
                if (!this.indexByText.ContainsKey(this.texts[i]))
                    this.indexByText[this.texts[i]] = i;
            }
        }

        /// <summary>
        /// Drops the texts whose flag in <paramref name="used"/> is false and returns the map from
        /// old to new index, or null when nothing moved.
        /// </summary>
        public int[] Compact(bool[] used, bool force)
        {
            int[] map = new int[this.texts.Count];
            bool moved = false;
            int next = 0;
            for (int i = 0; i < this.texts.Count; i++)
            {
                if (i < used.Length && !used[i])
                {
                    map[i] = -1;
                    moved = true;
                    continue;
                }
                map[i] = next++;
            }
            if (!moved && !force)
                return null;
            var keptTexts = new List<string>(next);
            var keptFlags = new List<bool>(next);
            for (int i = 0; i < this.texts.Count; i++)
            {
                if (map[i] < 0)
                    continue;
                keptTexts.Add(this.texts[i]);
                keptFlags.Add(this.flags[i]);
            }
            this.texts.Clear();
            this.texts.AddRange(keptTexts);
            this.flags.Clear();
            this.flags.AddRange(keptFlags);
            this.EndLoad();
            return moved ? map : null;
        }
    }
}
