/// <summary>
/// Keeps a minimal diff between an original text and the latest text passed to SetText, as a common
/// prefix length plus a removed length in the original. Each snapshot pairs a text with a region
/// (start, length). Apply always compares the new text against the original, never against
/// intermediate texts. Matching only covers characters outside both the previous and the new
/// region, and once a diff exists its prefix and suffix can only shrink. CurrentText, RemovedText
/// and InsertedText stay empty until the text first changes.
/// </summary>
internal class TextChangeTracker {
    private int removedLength;
    private Snapshot original;
    private Snapshot current;
    /// <summary>
    /// Stays -1 until a text change is applied; HasDiff and the prefix and suffix limits in Apply
    /// test for this.
    /// </summary>
    private int prefixLength = -1;
    private System.Collections.Generic.List<Snapshot> history = new System.Collections.Generic.List<Snapshot>();
    public TextChangeTracker(string text, int start, int length) {
        this.original = new Snapshot(text, start, length);
        this.current = this.original;
        this.history.Add(this.current);
    }
    public bool HasDiff {
        get {
            return !(prefixLength == -1);
        }
    }
    public int PrefixLength {
        get {
            return prefixLength;
        }
    }
    public int RemovedLength {
        get {
            return removedLength;
        }
    }
    public string OriginalText {
        get {
            return this.original.Text;
        }
    }
    public string CurrentText {
        get {
            if (this.HasDiff) {
                return this.current.Text;
            }
            return string.Empty;
        }
    }
    public string RemovedText {
        get {
            if (this.HasDiff) {
                return this.OriginalText.Substring(this.PrefixLength, this.RemovedLength);
            }
            return string.Empty;
        }
    }
    public string InsertedText {
        get {
            if (this.HasDiff) {
                string originalText = this.OriginalText;
                string currentText = this.CurrentText;
                // The inserted span is the current length minus prefix and suffix, and the suffix
                // equals original length minus prefix minus removed, which gives this sum.
                return currentText.Substring(this.PrefixLength, this.RemovedLength + currentText.Length - originalText.Length);
            }
            return string.Empty;
        }
    }
    private void Apply(Snapshot snapshot) {
        // Only the same snapshot instance is skipped here, compared by reference.
        if (snapshot == null || (object)this.current == (object)snapshot) {
            return;
        }
        // A snapshot with equal text only moves the region; the existing diff is kept as is.
        if (snapshot.Text != this.current.Text) {
            string originalText = this.original.Text;
            string currentText = this.current.Text;
            string newText = snapshot.Text;
            int prefix = 0;
            int prefixBound = System.Math.Min(this.current.Start, snapshot.Start);
            int prefixLimit, suffix, suffixBound, suffixLimit;
            {
                // Capping by the previous prefix stops the prefix from growing back over
                // characters already found changed.
                prefixLimit = prefixLength == -1 ? prefixBound : System.Math.Min(prefixLength, prefixBound);
                int index = 0;
                for (; index < prefixLimit; index++) {
                    if (originalText[index] == newText[index]) {
                        prefix++;
                    } else {
                        break;
                    }
                }
            }
            suffix = 0;
            suffixBound = System.Math.Min(currentText.Length - this.current.End, newText.Length - snapshot.End);
            {
                // The first term is the previous suffix length, so the suffix is capped the same
                // way.
                suffixLimit = prefixLength == -1 ? suffixBound : System.Math.Min(originalText.Length - (removedLength + prefixLength), suffixBound);
                int index = 0;
                for (; index < suffixLimit; index++) {
                    if (originalText[originalText.Length - 1 - index] == newText[newText.Length - 1 - index]) {
                        suffix++;
                    } else {
                        break;
                    }
                }
            }
            prefixLength = prefix;
            // Example: original "abcd" with region (2,0), then SetText("abXd", 3, 0): prefix limit
            // min(2,3)=2 matches "ab", suffix limit min(2,1)=1 matches "d", so removed is 4-1-2=1,
            // giving RemovedText "c" and InsertedText "X".
            removedLength = originalText.Length - suffix - prefix;
        }
        this.current = snapshot;
        this.history.Add(this.current);
    }
    public void SetText(string text, int start, int length) {
        this.Apply(new Snapshot(text, start, length));
    }
    private class Snapshot {
        public string Text;
        public int Start;
        public int Length;
        public Snapshot(string text, int start, int length) {
            // A null text is stored as empty, so Text is never null.
            this.Text = text ?? string.Empty;
            this.Start = start;
            this.Length = length;
        }
        public int End {
            get {
                return this.Start + this.Length;
            }
        }
        public override bool Equals(object obj) {
            Snapshot other = obj as Snapshot;
            if (other != null && other.Text == this.Text && other.Start == this.Start && other.Length == this.Length) {
                return true;
            }
            return false;
        }
        public override int GetHashCode() {
            return base.GetHashCode();
        }
    }
}
