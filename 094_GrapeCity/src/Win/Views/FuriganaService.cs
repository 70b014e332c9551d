/*
 * Keeps a list of furigana segments, each a piece of the target control's text with its reading,
 * and patches it as the control's source reports edits. CreateService checks the control type and
 * picks a matching IFuriganaSource. Assigning the source subscribes to TextSourceChanged and calls
 * Initiate, which may report existing text straight away. Each report cuts the replaced range out
 * of the list, splitting segments that cross its edges, then inserts segments for the new text.
 * Those come from the IME when it offers matching ones and are otherwise derived by
 * FuriganaHelper. FuriganaChanged follows every update and every KanaMode assignment.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Input;
using GrapeCity.Win.Spread.InputMan.CellType;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// the <see cref="FuriganaService"/> provides ways to extract Furigana after conversion 
    /// </summary>
    internal class FuriganaService : IDisposable
    {
        private IFuriganaSource _furiganaSource;
        /// <summary>
        /// Segments are kept in text order. UpdateChangedSegments finds edits by summing their Text
        /// lengths from zero, so the joined Text must stay aligned with the control text.
        /// </summary>
        private FuriganaSegments _furiganaSegments;
        private Control _targetControl;

        private KanaMode _kanaMode = KanaMode.Hiragana;

        /// <summary>
        /// Only CreateService constructs instances, so every service gets its target and source set
        /// there.
        /// </summary>
        private FuriganaService()
        {
            _furiganaSegments = new FuriganaSegments();
        }

        private IFuriganaSource FuriganaSource
        {
            get
            {
                return _furiganaSource;
            }
            set
            {
                // The subscription is made before Initiate so that the report of the control's
                // existing text reaches FuriganaSource_TextSourceChanged and seeds the segments.
                if (value != _furiganaSource)
                {
                    if (_furiganaSource != null)
                        _furiganaSource.TextSourceChanged -= FuriganaSource_TextSourceChanged;
                    _furiganaSource = value;

                    if (_furiganaSource != null)
                    {
                        _furiganaSource.TextSourceChanged += FuriganaSource_TextSourceChanged;
                        _furiganaSource.Initiate();
                    }
                }
            }
        }

        public FuriganaSegments FuriganaSegments
        {
            get
            {
                return _furiganaSegments;
            }
        }

        /// <summary>
        /// Recomputed on each read from the current segments and kana mode.
        /// </summary>
        public string Furigana
        {
            get
            {
                return FuriganaHelper.ConvertString(_furiganaSegments.Furigana, _kanaMode);
            }
        }

        public KanaMode KanaMode
        {
            get
            {
                return _kanaMode;
            }
            set
            {
                // Raises FuriganaChanged on every assignment, even when the mode is unchanged.
                _kanaMode = value;
                OnFuriganaChanged(EventArgs.Empty);
            }
        }

        internal Control TargetControl
        {
            get
            {
                return _targetControl;
            }
        }

        /// <summary>
        /// Accepts types assignable to the four listed control classes. The three editing controls
        /// are accepted by exact full type name only, so their subclasses are not accepted.
        /// </summary>
        public static bool IsSupportedType(Type type)
        {
            if (typeof(TextBox).IsAssignableFrom(type))
                return true;
            else if (typeof(RichTextBox).IsAssignableFrom(type))
                return true;
            else if (typeof(GcTextBox).IsAssignableFrom(type))
                return true;
            else if (typeof(GcRichTextBox).IsAssignableFrom(type))
                return true;
            else if (type.FullName == "GrapeCity.Win.Spread.InputMan.CellType.GcTextBoxEditingControl")
                return true;
            else if (type.FullName == "FarPoint.Win.Spread.CellType.RichTextEditor")
                return true;
            else if (type.FullName == "GrapeCity.Win.MultiRow.InputMan.GcTextBoxEditingControl")
                return true;
            return false;
        }

        /// <summary>
        /// Returns null for a null or unsupported control. A service can still come back without a
        /// source when none can be built; in that case the editing calls do nothing and the
        /// segments stay empty.
        /// </summary>
        public static FuriganaService CreateService(Control target)
        {
            if (target == null || !IsSupportedType(target.GetType()))
                return null;

            FuriganaService furiganaService = new FuriganaService();
            furiganaService._targetControl = target;
            furiganaService.FuriganaSource = CreateFuriganaSource(target);

            return furiganaService;
        }

        private static IFuriganaSource CreateFuriganaSource(Control target)
        {
            Type t = target.GetType();
            // The checks run in this order, so a type assignable to more than one listed class
            // gets the first match.
            if (typeof(TextBox).IsAssignableFrom(t))
            {
                return new TextBoxFuriganaSource(target as TextBox);
            }
            else if (typeof(GcTextBox).IsAssignableFrom(t))
            {
                return new GcTextBoxFuriganaSource(target as GcTextBox);
            }
            else if (typeof(RichTextBox).IsAssignableFrom(t))
            {
                return new RichTextBoxFuriganaSource(target as RichTextBox);
            }
            else if (typeof(GcRichTextBox).IsAssignableFrom(t))
            {
                return new GcRichTextBoxFuriganaSource(target as GcRichTextBox);
            }
            else if (t.FullName == "GrapeCity.Win.Spread.InputMan.CellType.GcTextBoxEditingControl"
                || t.FullName == "GrapeCity.Win.MultiRow.InputMan.GcTextBoxEditingControl")
            {
                // The editing-control source throws when the control lacks a public int
                // SelectionStart or SelectionLength. That case yields no source instead of failing
                // the caller.
                try
                {
                    return new GcTextBoxEditingControlFuriganaSource(target);
                }
                catch (Exception)
                {
                    return null;
                }
            }
            return null;
        }

        public void StartEditing(Ime ime)
        {
            if (FuriganaSource != null)
                FuriganaSource.StartEditing(ime);
        }

        public void EndEditing()
        {
            if (FuriganaSource != null)
                FuriganaSource.EndEditing();
        }

        public void UpdateImeDevice(Ime ime)
        {
            if (FuriganaSource != null)
                FuriganaSource.UpdateImeDevice(ime);
        }

        public void Dispose()
        {
            GC.SuppressFinalize(this);

            if (_furiganaSource != null)
                _furiganaSource.Dispose();
        }

        private void FuriganaSource_TextSourceChanged(object sender, TextSourceChangedEventArgs e)
        {
            UpdateChangedText(e.ChangedPosition, e.ChangedOffset, e.ChangedNewText);
        }

        private void UpdateChangedText(int changedPosition, int changedOffset, string changedNewText)
        {
            // Empty new text means a pure deletion: the range is removed and nothing is inserted.
            if (string.IsNullOrEmpty(changedNewText))
            {
                UpdateChangedSegments(changedPosition, changedOffset, null);
                OnFuriganaChanged(EventArgs.Empty);
                return;
            }

            FuriganaSegments preferredFuriganaSegments = this.FuriganaSource.PreferredFuriganaSegments;

            if (preferredFuriganaSegments != null)
            {
                UpdateChangedSegments(changedPosition, changedOffset, preferredFuriganaSegments);
            }
            else
            {
                // Without IME segments, the text is split at punctuation. Each punctuation
                // character becomes its own segment with itself as its reading, and each run
                // between them goes through GetPreferredFuriganaSegments. For example, "ab,cd"
                // yields the segments for "ab", then "," read as ",", then the segments for "cd".
                FuriganaSegments changedNewSegments = new FuriganaSegments();

                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                string text = changedNewText;

                for (int i = 0; i < text.Length; i++)
                {
                    char ch = text[i];
                    if (char.IsPunctuation(ch))
                    {
                        if (sb.Length > 0)
                        {
                            changedNewSegments.AddRange(FuriganaHelper.GetPreferredFuriganaSegments(sb.ToString()));
                        }

                        changedNewSegments.Add(new FuriganaSegment(ch.ToString(), ch.ToString()));
                        sb = new System.Text.StringBuilder();
                    }
                    else
                    {
                        sb.Append(ch);
                    }
                }

                if (sb.Length > 0)
                {
                    FuriganaSegments fsList = FuriganaHelper.GetPreferredFuriganaSegments(sb.ToString());
                    if (fsList != null)
                    {
                        changedNewSegments.AddRange(fsList);
                    }
                }

                UpdateChangedSegments(changedPosition, changedOffset, changedNewSegments);
            }

            OnFuriganaChanged(EventArgs.Empty);
        }

        /// <summary>
        /// changedOffset is treated as the length of the replaced range in the old text. Segments
        /// ending at or before changedPosition, or starting at or after the range end, are kept
        /// whole. A segment crossing an edge keeps only its part outside the range, re-read by the
        /// prefix or suffix helper and carrying the old FromIme flag. Example: "ab","cd","ef" with
        /// position 3 and offset 2 become "ab","c","f".
        /// </summary>
        private void UpdateChangedSegments(int changedPosition, int changedOffset, FuriganaSegments changedNewSegments)
        {
            FuriganaSegments newFurigana = new FuriganaSegments();
            int currentPosition = 0;

            foreach (FuriganaSegment fs in _furiganaSegments)
            {
                int newCurrentPosition = currentPosition + fs.Text.Length;

                if (newCurrentPosition <= changedPosition)
                {
                    newFurigana.Add(fs);
                    currentPosition = newCurrentPosition;
                    continue;
                }

                if (currentPosition >= changedPosition + changedOffset)
                {
                    newFurigana.Add(fs);
                    currentPosition = newCurrentPosition;
                    continue;
                }

                if (currentPosition < changedPosition)
                {
                    string sourceText = fs.Text.Substring(0, changedPosition - currentPosition);

                    FuriganaSegments prefixPreferredSegments = FuriganaHelper.GetPrefixPreferredFuriganaSegments(sourceText, fs.Furigana);

                    if (prefixPreferredSegments != null)
                    {
                        foreach (FuriganaSegment curFs in prefixPreferredSegments)
                        {
                            newFurigana.Add(new FuriganaSegment(curFs.Text, curFs.PreferredFurigana, fs.FromIme));
                        }
                    }
                }

                if (newCurrentPosition > changedPosition + changedOffset)
                {
                    string sourceText = fs.Text.Substring(changedPosition + changedOffset - currentPosition);

                    FuriganaSegments suffixPreferredSegments = FuriganaHelper.GetSuffixPreferredFuriganaSegments(sourceText, fs.Furigana);

                    if (suffixPreferredSegments != null)
                    {
                        foreach (FuriganaSegment curFs in suffixPreferredSegments)
                        {
                            newFurigana.Add(new FuriganaSegment(curFs.Text, curFs.PreferredFurigana, fs.FromIme));
                        }
                    }

                }

                currentPosition = newCurrentPosition;
            }

            // At position 0 the new segments go first. Otherwise they are inserted after the first
            // segment whose running end reaches changedPosition; in the example above, that is
            // after "c".
            if (changedNewSegments != null)
            {
                if (changedPosition == 0)
                {
                    newFurigana.InsertRange(0, changedNewSegments);
                }
                else
                {
                    currentPosition = 0;
                    for (int i = 0; i < newFurigana.Count; i++)
                    {
                        currentPosition += newFurigana[i].Text.Length;

                        if (currentPosition >= changedPosition)
                        {
                            newFurigana.InsertRange(i + 1, changedNewSegments);
                            break;
                        }
                    }
                }
            }

            _furiganaSegments = newFurigana;
        }

        public event EventHandler FuriganaChanged;

        protected virtual void OnFuriganaChanged(EventArgs args)
        {
            if (FuriganaChanged != null)
                FuriganaChanged(this, args);
        }
    }
}
