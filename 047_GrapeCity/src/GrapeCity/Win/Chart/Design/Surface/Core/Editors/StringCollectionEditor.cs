using System;
using Microsoft.DotNet.DesignTools.Editors;

namespace GrapeCity.Win.Chart.Design.Surface.Core.Editors
{
    /// <summary>
    /// Represents the string collection editor.
    /// </summary>
    public class StringCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// Gets the display text.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>The display text.</returns>
        protected override string GetDisplayText(object value)
        {
            // All strings share one label, so entries cannot be told apart by their display text.
            return value is string
                ? "String"
                : base.GetDisplayText(value);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StringCollectionEditor"/> class.
        /// </summary>
        /// <param name="serviceProvider">The service provider.</param>
        /// <param name="collectionType">The type of the collection.</param>
        public StringCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            : base(serviceProvider, collectionType)
        {
        }

        /// <summary>
        /// Creates the collection view model.
        /// </summary>
        /// <returns>The view model.</returns>
        protected override CollectionEditorViewModel CreateCollectionViewModel() => new StringCollectionViewModel(this);

        /// <summary>
        /// The factory is found through its export name, which must match the designer's string
        /// collection editor name.
        /// </summary>
        [ExportCollectionEditorFactory("FarPoint.Win.Chart.Design.StringCollectionEditor")]
        // ReSharper disable once UnusedMember.Local
        private class Factory : CollectionEditorFactory
        {
            protected override CollectionEditor CreateCollectionEditor(IServiceProvider serviceProvider, Type collectionType)
            {
                return new StringCollectionEditor(serviceProvider, collectionType);
            }
        }

        /// <summary>
        /// Represents the string collection view model.
        /// </summary>
        internal class StringCollectionViewModel : CollectionEditorViewModel
        {
            private string _text;

            /// <summary>
            /// Initializes a new instance of the <see cref="StringCollectionViewModel"/> class.
            /// </summary>
            /// <param name="editor">The string collection editor.</param>
            public StringCollectionViewModel(CollectionEditor editor)
                : base(editor)
            {
            }

            /// <summary>
            /// Gets the text.
            /// </summary>
            /// <returns>The text.</returns>
            public string GetText()
            {
                return this._text;
            }

            /// <summary>
            /// Called when the [ok] button is clicked.
            /// </summary>
            /// <param name="text">The text.</param>
            /// <returns>
            /// true, if the items are modified.
            /// </returns>
            public bool OKClick(string text)
            {
                var newLine = new[] { '\n' };
                var carrierRet = new char[] { '\r' };
                // A null text falls back to the last text built from the items. Lines are split on
                // LF alone and any CR is trimmed next, so both CRLF and LF line endings work.
                var lines = (text ?? this._text).Split(newLine);
                var items = this.Items;

                var count = lines.Length;
                for (var i = 0; i < count; i++)
                {
                    // Trim removes CR from both ends of the line, not only the end.
                    lines[i] = lines[i].Trim(carrierRet);
                }

                var modified = true;

                // The items count as unchanged only when the line count matches and every line
                // equals its item's encoded text; an empty text still gives one empty line.
                if (count == items.Length)
                {
                    var j = 0;
                    for (; j < count; j++)
                    {
                        // A null item compares as an empty string, so a blank line over a null
                        // item does not count as a change.
                        var value = items[j] != null ? items[j].ToString() : string.Empty;
                        value = EncodeSpecialChar(value);
                        if (!lines[j].Equals(value))
                        {
                            break;
                        }
                    }

                    // j reaches count only when no line differed.
                    if (j == count)
                    {
                        modified = false;
                    }
                }

                if (modified)
                {
                    var value = new object[count];
                    for (var i = 0; i < count; i++)
                    {
                        // Each item is stored as a string, so null items or non-string items
                        // become strings once any change is made.
                        value[i] = DecodeSpecialChar(lines[i]);
                    }

                    this.Items = value;
                }

                return modified;
            }

            protected override void OnEditValueChanged()
            {
                var items = this.Items;
                var text = string.Empty;
                for (var i = 0; i < items.Length; i++)
                {
                    if (items[i] == null)
                    {
                        // Null items add nothing but still take a line of their own.
                        text += string.Empty;
                    }
                    else if (items[i] is string)
                    {
                        // Items that are neither null nor string add no text but keep their line,
                        // so that the line count still matches the item count.
                        var value = items[i] != null ? items[i].ToString() : string.Empty;
                        value = EncodeSpecialChar(value);
                        text += value;
                    }

                    if (i != items.Length - 1)
                    {
                        // CRLF goes only between items, so n items give n - 1 separators and no
                        // empty trailing line.
                        text += "\r\n";
                    }
                }

                this._text = text;
            }

            private string DecodeSpecialChar(string input)
            {
                var c = "\n";
                var r = "\\n";
                // Turns each two-character sequence backslash-n back into a real line feed, so one
                // item can hold several lines.
                if (input.IndexOf(r) != -1)
                {
                    input = input.Replace(r, c);
                }

                return input;
            }

            private string EncodeSpecialChar(string input)
            {
                var c = "\n";
                var r = "\\n";
                // Turns each line feed into backslash-n so that a multi-line item stays on one
                // line of the edit text. A literal backslash-n already in an item also decodes to
                // a line feed.
                if (input.IndexOf(c) != -1)
                {
                    input = input.Replace(c, r);
                }

                return input;
            }
        }
    }
}
