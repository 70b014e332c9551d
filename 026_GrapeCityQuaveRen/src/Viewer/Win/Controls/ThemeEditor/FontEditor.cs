/*
 * Lets the user edit the family, size and style of a report font object inside a theme editor. The
 * object assigned to EditedFont has its empty fields filled with defaults, and the three lists are
 * then selected to match it. From then on, list selection handlers and the typed size's validation
 * write the choices back into that object, set a dirty flag when a value changes, and refresh a
 * preview label drawn in the resulting font. Bold and italic are kept as separate Weight and Style
 * strings on the font, and ResolveFontStyle and OnFontStyleChanged convert between those strings
 * and the four styles the style list offers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.PageReportModel;
using FontStyle = System.Drawing.FontStyle;
using Length = GrapeCity.QuaveRen.Extensibility.Definition.Components.Length;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
    [Obfuscation(Feature = "renaming", Exclude = true)]
    internal sealed partial class FontEditor : UserControl
    {
        /// <summary>
        /// Names that a font's Weight string is parsed against, ignoring case; only the names
        /// matter, because ResolveFontStyle turns SemiBold and every heavier name, plus Bolder,
        /// into Bold, and all other names into no bold.
        /// </summary>
        enum FontWeight
        {
            Lighter = 0,
            Thin,
            ExtraLight,
            Light,
            Normal,
            Medium,
            SemiBold,
            Bold,
            ExtraBold,
            Heavy,
            Bolder,
        }

        #region FontFamilyWrapper

        /// <summary>
        /// Wrapper over FontFamily for overriding ToString method of original FontFamily.
        /// </summary>
        private sealed class FontFamilyWrapper
        {
            private readonly FontFamily _fontFamily;

            public FontFamilyWrapper(FontFamily fontFamily)
            {
                _fontFamily = fontFamily;
            }

            /// <summary>
            /// Gets Wrapped FontFamily object.
            /// </summary>
            /// <value>The wrapped object.</value>
            public FontFamily WrappedObject
            {
                get { return _fontFamily; }
            }

            /// <summary>
            /// Overridden ToString method which returns name of a FontFamily.
            /// </summary>
            /// <returns>Name of a FontFamily object.</returns>
            public override string ToString()
            {
                // The family list shows this text, UpdateFamiliesList matches EditedFont.Family
                // against it, and OnFontFamilyChanged stores it back into the font, so all three
                // rely on it being the bare family name.
                return _fontFamily.Name;
            }
        }

        #endregion

        /// <summary>
        /// Sizes in points offered by the size list, each added as a Length such as "8pt"; any
        /// other size between 1 and 200 points can still be typed into the size box.
        /// </summary>
        private static readonly int[] DefaultSizes =
            new[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };

        /// <summary>
        /// Width in pixels of the column at the left of each family row where the "ab" sample is
        /// drawn in that family's own font; the family name is drawn in the rest of the row.
        /// </summary>
        private const int ABTextWidth = 30;
        private const string DefaultFontFamily = "Arial";
        /// <summary>
        /// Besides being the default, this string is how italic is written into Style and
        /// recognized in it, in both ResolveFontStyle and OnFontStyleChanged.
        /// </summary>
        private const string DefaultFontStyle = "Italic";
        private const string DefaultFontSize = "10pt";
        /// <summary>
        /// "Thin" parses to a weight that ResolveFontStyle does not treat as bold, so a font with
        /// no weight starts out without bold.
        /// </summary>
        private const string DefaultFontWeight = "Thin";

        /// <summary>
        /// Sets the caption label to the title followed by a colon, and also uses the title as the
        /// preview text.
        /// </summary>
        public string FontTitle
        {
            get { return _fontTitle; }
            set
            {
                _fontTitle = value;
                lblFontTitle.Text = string.Format(CultureInfo.CurrentCulture, "{0}:", _fontTitle);
                txtFontPreview.Text = _fontTitle;
            }
        }

        [Browsable(false)]
        internal GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Font EditedFont
        {
            get
            {
                return _font;
            }

            // Keeps the given font object and fills in whichever of Family, Style, Size and Weight
            // are empty or undefined, so that the list matching and the preview always have a
            // value to work with.
            set
            {
                _font = value;
                if (string.IsNullOrEmpty(_font.Family))
                {
                    _font.Family = DefaultFontFamily;
                }

                if (string.IsNullOrEmpty(_font.Style))
                {
                    _font.Style = DefaultFontStyle;
                }

                if (_font.Size.IsUndefined)
                {
                    _font.Size = (Length)DefaultFontSize;
                }

                if (string.IsNullOrEmpty(_font.Weight))
                {
                    _font.Weight = DefaultFontWeight;
                }

                // Changing a selection here can raise the lists' change handlers, which then write
                // the selected values back into the same font object.
                UpdateLists();
            }
        }

        /// <summary>
        /// Set by the handlers when a chosen value differs from the stored one, and on every
        /// accepted typed size; only ResetIsDirtyState clears it.
        /// </summary>
        public bool IsDirty { get => _isDirty; }

        public void ResetIsDirtyState() { _isDirty = false; }

        private GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Font _font = new GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Font();
        private string _fontTitle;

        public FontEditor()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because it fills the lists that InitializeComponent
            // creates.
            InitializeLists();
        }

        private void InitializeLists()
        {
            foreach (FontFamily fontFamily in FontFamily.Families)
            {
                listFontFamilies.Items.Add(new FontFamilyWrapper(fontFamily));
            }

            foreach (var size in DefaultSizes)
            {
                listFontSizes.Items.Add(new Length(size + "pt"));
            }

            // These four entries are exactly the values ResolveFontStyle can return, so
            // UpdateStylesList always finds a match.
            listFontStyles.Items.Add(FontStyle.Regular);
            listFontStyles.Items.Add(FontStyle.Bold);
            listFontStyles.Items.Add(FontStyle.Italic);
            listFontStyles.Items.Add(FontStyle.Bold | FontStyle.Italic);
        }

        private void UpdateLists()
        {
            UpdateFamiliesList();
            UpdateSizesList();
            UpdateStylesList();
        }

        /// <summary>
        /// Selects the list entry equal to the style resolved from the font's Style and Weight
        /// strings; if nothing matched, Regular would be selected.
        /// </summary>
        private void UpdateStylesList()
        {
            FontStyle style = ResolveFontStyle(EditedFont);
            FontStyle selectedStyle = FontStyle.Regular;
            foreach (FontStyle item in listFontStyles.Items)
            {
                if (item == style)
                {
                    selectedStyle = item;
                }
            }

            listFontStyles.SelectedItem = selectedStyle;
        }

        /// <summary>
        /// Matches by value in points rather than by text, so a valid size equal to one of the
        /// list's point sizes selects that entry; an invalid size, or one not in the list, assigns
        /// a Length built from a null string instead.
        /// </summary>
        private void UpdateSizesList()
        {
            Length selectedSize = (Length)(string)null;
            Length editedLength = EditedFont.Size;
            if (editedLength.IsValid)
            {
                foreach (Length item in listFontSizes.Items)
                {
                    if (item.ToPoints() == editedLength.ToPoints())
                    {
                        selectedSize = item;
                    }
                }
            }

            listFontSizes.SelectedItem = selectedSize;
        }

        /// <summary>
        /// Selects the installed family whose name equals EditedFont.Family, ignoring case; when
        /// none matches, the current selection is left as it is.
        /// </summary>
        private void UpdateFamiliesList()
        {
            FontFamilyWrapper selectedFamilyWrapper = null;
            foreach (FontFamilyWrapper item in listFontFamilies.Items)
            {
                if (string.Equals(item.ToString(), EditedFont.Family, StringComparison.InvariantCultureIgnoreCase))
                {
                    selectedFamilyWrapper = item;
                }
            }

            if (selectedFamilyWrapper != null)
            {
                listFontFamilies.SelectedItem = selectedFamilyWrapper;
            }
        }

        /// <summary>
        /// Turns the font's string fields into a drawing style, with italic coming only from Style
        /// and bold only from Weight. For example, Style "italic" with Weight "SemiBold" gives Bold
        /// | Italic, while Style "Normal" with the default "Thin" gives Regular.
        /// </summary>
        private static FontStyle ResolveFontStyle(GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes.Font font)
        {
            FontStyle fontStyle = FontStyle.Regular;
            if (string.Equals(font.Style, DefaultFontStyle, StringComparison.InvariantCultureIgnoreCase))
            {
                fontStyle = FontStyle.Italic;
            }

            FontWeight weight = FontWeight.Normal;
            string fontWeight = font.Weight;
            if (!string.IsNullOrEmpty(fontWeight))
            {
                try
                {
                    // Case-insensitive parse; a name that is not in FontWeight throws
                    // ArgumentException, which falls back to Normal, meaning no bold.
                    weight = (FontWeight)Enum.Parse(typeof(FontWeight), fontWeight, true);
                }
                catch (ArgumentException)
                {
                    weight = FontWeight.Normal;
                }
            }

            switch (weight)
            {
                case FontWeight.SemiBold:
                case FontWeight.Bold:
                case FontWeight.ExtraBold:
                case FontWeight.Heavy:
                case FontWeight.Bolder:
                    fontStyle |= FontStyle.Bold;
                    break;
            }

            return fontStyle;
        }

        /// <summary>
        /// Owner-draw handler for the family list: it paints the background (highlighted when
        /// selected), then the "ab" sample in the family's font, then the family name in the list's
        /// own font, and finally the focus rectangle.
        /// </summary>
        private void OnDrawFontFamily(object sender, DrawItemEventArgs e)
        {
            var list = sender as ListBox;

            bool selected = (e.State & DrawItemState.Selected) != 0;

            if (selected)
            {
                Rectangle rc = e.Bounds;
                using (Brush b = new SolidBrush(SystemColors.Highlight))
                {
                    e.Graphics.FillRectangle(b, rc);
                }
            }
            else
            {
                e.DrawBackground();
            }

            // Checked because the index can be out of range, for example -1 when there is no item
            // to draw; only the background and focus rectangle are painted then.
            if (e.Index >= 0 && e.Index < list.Items.Count)
            {
                var ffw = list.Items[e.Index] as FontEditor.FontFamilyWrapper;

                if (ffw != null)
                {
                    string text = ffw.ToString();
                    Color itemForeColor = selected ? SystemColors.HighlightText : SystemColors.ControlText;

                    using (Brush abBrush = new SolidBrush(itemForeColor))
                    {
                        e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;

                        // The sample column starts at the row's left edge and spans ABTextWidth
                        // pixels over the row's full height.
                        var abBounds = new RectangleF(e.Bounds.X, e.Bounds.Y, ABTextWidth, e.Bounds.Height);

                        DrawSampleText(text, e, "ab", abBrush, abBounds);
                    }

                    using (Brush itemBrush = new SolidBrush(itemForeColor))
                    {
                        // The name occupies the row's remaining width, starting at ABTextWidth.
                        var itemBounds = new RectangleF(
                            ABTextWidth,
                            e.Bounds.Y,
                            e.Bounds.Width - ABTextWidth,
                            e.Bounds.Height);
                        e.Graphics.DrawString(text, e.Font, itemBrush, itemBounds);
                    }
                }
            }

            e.DrawFocusRectangle();
        }

        /// <summary>
        /// Draws sampleText centred in abBounds, without wrapping and in right-to-left order when
        /// the control is right-to-left, using a 10-point font of the named family.
        /// </summary>
        private void DrawSampleText(
            string name,
            DrawItemEventArgs e,
            string sampleText,
            Brush abBrush,
            RectangleF abBounds)
        {
            using (var format = new StringFormat())
            {
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                format.FormatFlags = StringFormatFlags.NoWrap;

                if (RightToLeft == RightToLeft.Yes)
                    format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

                // Some families have no regular face, so ValidateStyle swaps in a style the family
                // does provide before the font is created.
                FontStyle fontStyle = ValidateStyle(name, FontStyle.Regular);

                using (var font = new Font(name, 10f, fontStyle))
                {
                    e.Graphics.DrawString(sampleText, font, abBrush, abBounds, format);
                }
            }
        }

        /// <summary>
        /// Validates the font style and attempts to find valid replacement.
        /// </summary>
        /// <remarks>
        /// Note that GDI+ may report resulting style is really bold (or italic, etc) even if the style
        /// is set to Regular.
        /// It may, depending on GDI+ version, cause an exception or not, but resulting text will
        /// appear bold (or italic, etc.) anyway. That's why we substitute bold style for a regular one
        /// if a font family does not support the regular one. Same goes to other styles.
        /// </remarks>
        /// <param name="fontName">Font family name</param>
        /// <param name="fontStyle">Styleto validate</param>
        /// <returns>Validated or replacement font style</returns>
        private static FontStyle ValidateStyle(string fontName, FontStyle fontStyle)
        {
            FontFamily fontFamily;

            try
            {
                fontFamily = new FontFamily(fontName);
            }
            catch (ArgumentException)
            {
                // A name GDI+ cannot resolve to a family returns the requested style unchanged.
                return fontStyle;
            }

            // Tries Regular, Bold, Italic and Bold | Italic in that order, then restores any
            // underline and strikeout. For example, asking for Regular | Underline from a family
            // that offers only Bold gives Bold | Underline; if no face is available at all, the
            // requested style is kept.
            if (!fontFamily.IsStyleAvailable(fontStyle))
            {
                bool underline = (fontStyle & FontStyle.Underline) != 0;
                bool strikeout = (fontStyle & FontStyle.Strikeout) != 0;
                if (fontFamily.IsStyleAvailable(FontStyle.Regular))
                {
                    fontStyle = FontStyle.Regular;
                }
                else if (fontFamily.IsStyleAvailable(FontStyle.Bold))
                {
                    fontStyle = FontStyle.Bold;
                }
                else if (fontFamily.IsStyleAvailable(FontStyle.Italic))
                {
                    fontStyle = FontStyle.Italic;
                }
                else if (fontFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic))
                {
                    fontStyle = FontStyle.Bold | FontStyle.Italic;
                }

                if (underline)
                {
                    fontStyle |= FontStyle.Underline;
                }

                if (strikeout)
                {
                    fontStyle |= FontStyle.Strikeout;
                }
            }

            return fontStyle;
        }

        /// <summary>
        /// Rebuilds the preview label's font from the current family, the size converted to points,
        /// and the resolved style after it is checked against the faces the family provides.
        /// </summary>
        internal void UpdatePreview()
        {
            string fontFamilyName = EditedFont.Family;
            float fontSizeInPts = EditedFont.Size.ToPoints();
            FontStyle fontStyle = ResolveFontStyle(EditedFont);
            fontStyle = ValidateStyle(fontFamilyName, fontStyle);
            txtFontPreview.Font = new Font(fontFamilyName, fontSizeInPts, fontStyle);
        }

        /// <summary>
        /// Copies the chosen family name into the font and the read-only name box; the font is
        /// marked dirty only if the name differs from the stored one, ignoring case.
        /// </summary>
        private void OnFontFamilyChanged(object sender, EventArgs e)
        {
            string newValue = listFontFamilies.SelectedItem.ToString();
            if (String.Compare(EditedFont.Family, newValue, true) != 0)
                _isDirty = true;
            EditedFont.Family = newValue;
            txtFontName.Text = EditedFont.Family;
            UpdatePreview();
        }

        /// <summary>
        /// Maps the chosen style back to two strings that ResolveFontStyle reads the same way
        /// again: Regular gives Normal/Normal, Italic gives Italic/Normal, Bold gives Normal/Bold,
        /// and Bold | Italic gives Italic/Bold.
        /// </summary>
        private void OnFontStyleChanged(object sender, EventArgs e)
        {
            var fontStyle = (FontStyle)listFontStyles.SelectedItem;
            string style = string.Empty;
            string weight = string.Empty;

            switch (fontStyle)
            {
                case FontStyle.Regular:
                    style = "Normal";
                    weight = "Normal";
                    break;

                case FontStyle.Italic:
                    style = DefaultFontStyle; // Italic
                    weight = "Normal";
                    break;

                case FontStyle.Bold:
                    style = "Normal";
                    weight = "Bold";
                    break;

                case FontStyle.Bold | FontStyle.Italic:
                    style = DefaultFontStyle; // Italic
                    weight = "Bold";
                    break;
            }

            // Compared without regard to case, so the same value stored in different letter case
            // does not mark the font dirty.
            if (String.Compare(EditedFont.Style, style, true) != 0 || String.Compare(EditedFont.Weight, weight, true) != 0)
                _isDirty = true;
            EditedFont.Style = style;
            EditedFont.Weight = weight;
            // Shows the enum's text, for example "Bold, Italic" for the combined entry.
            txtFontStyle.Text = fontStyle.ToString();
            UpdatePreview();
        }

        /// <summary>
        /// An empty selection stores Length.Empty; the font is marked dirty only when the size
        /// differs from the stored one.
        /// </summary>
        private void OnFontSizeChanged(object sender, EventArgs e)
        {
            Length size = listFontSizes.SelectedItem != null ? (Length)listFontSizes.SelectedItem : Length.Empty;
            if (size != EditedFont.Size)
                _isDirty = true;
            EditedFont.Size = size;
            txtFontSize.Text = EditedFont.Size.ToString();
            UpdatePreview();
        }

        /// <summary>
        /// Validates the typed size. Setting Cancel keeps focus in the box and shows the error icon
        /// until the size parses and lies between 1 and 200 points inclusive.
        /// </summary>
        private void OnFontSizeValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string text = txtFontSize.Text.Trim();

            // A bare number gets a point unit, so "13" becomes "13pt". The check only looks for a
            // trailing "pt", so text such as "1in" also gets "pt" appended.
            if (!text.EndsWith("pt"))
            {
                text += "pt";
            }

            Length length;
            try
            {
                length = new Length(text);
            }
            catch (ArgumentException)
            {
                e.Cancel = true;
                errorProvider.SetError(txtFontSize, GrapeCity.QuaveRen.Viewer.Win.Properties.ThemeEditorResources.InvalidFontSize);
                return;
            }
            catch (OverflowException)
            {
                e.Cancel = true;
                errorProvider.SetError(txtFontSize, GrapeCity.QuaveRen.Viewer.Win.Properties.ThemeEditorResources.InvalidFontSize);
                return;
            }
            catch (FormatException)
            {
                e.Cancel = true;
                errorProvider.SetError(txtFontSize, GrapeCity.QuaveRen.Viewer.Win.Properties.ThemeEditorResources.InvalidFontSize);
                return;
            }

            // For example, "13" becomes "13pt" and is accepted, while "250" becomes "250pt", which
            // is above 200, and is rejected.
            if (length.IsValid && length.ToPoints() >= 1 && length.ToPoints() <= 200)
            {
                e.Cancel = false;
                errorProvider.SetError(txtFontSize, string.Empty);
                txtFontSize.Text = text;
                EditedFont.Size = (Length)length.ToString(); // ensure fixed format of explicitly entered value
                UpdateSizesList();
                UpdatePreview();
                // Every accepted typed size marks the font dirty, even if it equals the stored
                // one.
                _isDirty = true;
            }
            else
            {
                e.Cancel = true;
                errorProvider.SetError(txtFontSize, GrapeCity.QuaveRen.Viewer.Win.Properties.ThemeEditorResources.InvalidFontSize);
            }
        }

        /// <summary>
        /// Lays the columns out once the labels have their loaded text.
        /// </summary>
        private void FontEditor_Load(object sender, EventArgs e)
        {
            ResetLayout();
        }

        /// <summary>
        /// resets the layout according to the current size of the intenal labels
        /// </summary>
        internal void ResetLayout()
        {
            // Moves a label to the given left edge, then shifts its column's controls by the gap
            // between the label's right edge and the first control's left edge, narrowing them by
            // the same amount so their right edges stay put. For example, a label ending at 60
            // with the first control at 50 moves every control 10 to the right and makes each 10
            // narrower; a negative gap widens them instead.
            Action<Label, Control[], int> reLayout = (label, reLayoutControls, labelLeftPosition) => {
                label.Left = labelLeftPosition;

                int shrink = label.Right - reLayoutControls[0].Left;
                if (0 != shrink)
                {
                    Array.ForEach(reLayoutControls, control => {
                        control.Left += shrink;
                        control.Width -= shrink;
                    });
                }
            };

            reLayout(lblFontName, new Control[] { txtFontName, txtFontPreview, listFontFamilies }, 0);
            // The order matters: each column's label is placed 10 pixels to the right of the text
            // box in the column before it, after that column has already been adjusted.
            reLayout(lblFontStyle, new Control[] { txtFontStyle, listFontStyles }, txtFontName.Right + 10);
            reLayout(lblFontSize, new Control[] { txtFontSize, listFontSizes }, txtFontStyle.Right + 10);

            lblFontTitle.Left = lblFontName.Left;
        }
    }
}
