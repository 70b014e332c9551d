/*
 * Implements the text-effect formatting interface over one or more drawing shapes: reads come from
 * the first shape in the stored array, while writes go to every shape that supports text or is a
 * group. Each setter funnels into the instance SetTextFormatInfor, which wraps the static
 * per-shape worker in UI notifications and layout-cache clearing. The worker recurses into group
 * children and container elements, handles cell-comment rich text separately, and otherwise edits
 * each paragraph's default format and each run's own format. Fifty preset styles are built by the
 * CreateTextEffectN methods, selected by index through CreatePreset. The same builders serve both
 * directions: SetPresetTextEffect writes a preset into formats, and GetPresetTextEffect rebuilds
 * every preset to find one whose fill, stroke and effect list equal those of the text.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Drawing.Internals
{
    using PatternType = GrapeCity.Drawing.PatternType;
    /// <summary>
    /// Getters read only the first element of the shape array, so an empty or null array makes
    /// every getter throw, while setters quietly do nothing in that case. Setters apply the change
    /// to each shape in turn and let each shape report its own auto-size result to the UI.
    /// </summary>
    internal sealed class TextEffectFormatImpl : ITextEffectFormat
    {
        #region Properties
        /// <summary>
        /// Holds the exact array given to the constructor, not a copy, so later changes the caller
        /// makes to that array are seen here.
        /// </summary>
        private Shape[] _shapes;
        #endregion

        #region Init
        /// <summary>
        /// No check is made on the array; a null array is tolerated by the setters but not by the
        /// getters, which index element 0 directly.
        /// </summary>
        public TextEffectFormatImpl(Shape[] shapes)
        {
            _shapes = shapes;
        }
        #endregion

        #region Interface
        /// <summary>
        /// Selects the kind of change the static SetTextFormatInfor makes and decides which boxed
        /// type the accompanying value must hold: bool for the bold, italic and kerning cases,
        /// string for the name and text cases, double for FontSize, TextUnderline, Font,
        /// TextWarpPreset, PresetTextEffect and TextEffectAlignment for the rest.
        /// </summary>
        internal enum UpdateTextEffectFormatType
        {
            Alignment,
            FontBold,
            FontItalic,
            FontName,
            FontSize,
            FontUnderline,
            KernedPairs,
            PresetShape,
            Text,
            PresetTextEffect,
            /// <summary>
            /// Applies a whole Font object to each paragraph default and then resets the
            /// paragraph's runs, unlike the single-attribute cases that copy one value into each
            /// run.
            /// </summary>
            Font,
            /// <summary>
            /// The two stepping cases ignore the passed value; the direction comes from which of
            /// these two values is chosen, and the size ladder lives inside the worker.
            /// </summary>
            IncreaseFontSize,
            DecreaseFontSize
        }
        #endregion

        #region Method

        /// <summary>
        /// Must equal the number of cases in CreatePreset. IndexTextEffect loops from 0 to this
        /// count and also returns the count itself to mean no preset matched, so adding a preset
        /// means raising it and adding a case together.
        /// </summary>
        const int BUILD_IN_COUNT = 50;
        #region Method

        #region CreatePreset
        /// <summary>
        /// Maps a zero-based index to the builder with the next number, so index 4 calls
        /// CreateTextEffect5. The builder changes the passed format object in place and returns it;
        /// the ref form keeps the same object in the caller. Indices outside 0 to 49 hit the
        /// default case, return null and leave the format untouched.
        /// </summary>
        static TextFormat CreatePreset(int index, ref TextFormat textFormat)
        {
            switch (index)
            {
                case 0:
                    return CreateTextEffect1(ref textFormat);
                case 1:
                    return CreateTextEffect2(ref textFormat);
                case 2:
                    return CreateTextEffect3(ref textFormat);
                case 3:
                    return CreateTextEffect4(ref textFormat);
                case 4:
                    return CreateTextEffect5(ref textFormat);
                case 5:
                    return CreateTextEffect6(ref textFormat);
                case 6:
                    return CreateTextEffect7(ref textFormat);
                case 7:
                    return CreateTextEffect8(ref textFormat);
                case 8:
                    return CreateTextEffect9(ref textFormat);
                case 9:
                    return CreateTextEffect10(ref textFormat);
                case 10:
                    return CreateTextEffect11(ref textFormat);
                case 11:
                    return CreateTextEffect12(ref textFormat);
                case 12:
                    return CreateTextEffect13(ref textFormat);
                case 13:
                    return CreateTextEffect14(ref textFormat);
                case 14:
                    return CreateTextEffect15(ref textFormat);
                case 15:
                    return CreateTextEffect16(ref textFormat);
                case 16:
                    return CreateTextEffect17(ref textFormat);
                case 17:
                    return CreateTextEffect18(ref textFormat);
                case 18:
                    return CreateTextEffect19(ref textFormat);
                case 19:
                    return CreateTextEffect20(ref textFormat);
                case 20:
                    return CreateTextEffect21(ref textFormat);
                case 21:
                    return CreateTextEffect22(ref textFormat);
                case 22:
                    return CreateTextEffect23(ref textFormat);
                case 23:
                    return CreateTextEffect24(ref textFormat);
                case 24:
                    return CreateTextEffect25(ref textFormat);
                case 25:
                    return CreateTextEffect26(ref textFormat);
                case 26:
                    return CreateTextEffect27(ref textFormat);
                case 27:
                    return CreateTextEffect28(ref textFormat);
                case 28:
                    return CreateTextEffect29(ref textFormat);
                case 29:
                    return CreateTextEffect30(ref textFormat);
                case 30:
                    return CreateTextEffect31(ref textFormat);
                case 31:
                    return CreateTextEffect32(ref textFormat);
                case 32:
                    return CreateTextEffect33(ref textFormat);
                case 33:
                    return CreateTextEffect34(ref textFormat);
                case 34:
                    return CreateTextEffect35(ref textFormat);
                case 35:
                    return CreateTextEffect36(ref textFormat);
                case 36:
                    return CreateTextEffect37(ref textFormat);
                case 37:
                    return CreateTextEffect38(ref textFormat);
                case 38:
                    return CreateTextEffect39(ref textFormat);
                case 39:
                    return CreateTextEffect40(ref textFormat);
                case 40:
                    return CreateTextEffect41(ref textFormat);
                case 41:
                    return CreateTextEffect42(ref textFormat);
                case 42:
                    return CreateTextEffect43(ref textFormat);
                case 43:
                    return CreateTextEffect44(ref textFormat);
                case 44:
                    return CreateTextEffect45(ref textFormat);
                case 45:
                    return CreateTextEffect46(ref textFormat);
                case 46:
                    return CreateTextEffect47(ref textFormat);
                case 47:
                    return CreateTextEffect48(ref textFormat);
                case 48:
                    return CreateTextEffect49(ref textFormat);
                case 49:
                    return CreateTextEffect50(ref textFormat);
                // An out-of-range index is not an error here; callers that ignore the return value
                // simply see no change to the format.
                default:
                    return null;
            }
        }
        #endregion

        /// <summary>
        /// Replaces the shape's text and then raises the text-changed notification; the
        /// notification comes second so that listeners see the new text.
        /// </summary>
        internal static void SetText(Shape shape, string text)
        {
            shape.SetText(text);
            shape.OnTextChanged();
        }
        
        /// <summary>
        /// Stepping needs no value because the worker reads each current size and looks it up in
        /// its own ladder, so null is passed.
        /// </summary>
        internal void IncreaseFontSize(bool increase)
        {
            SetTextFormatInfor(increase ? UpdateTextEffectFormatType.IncreaseFontSize : UpdateTextEffectFormatType.DecreaseFontSize, null);
        }
        
        /// <summary>
        /// Writes one preset into every paragraph of the shape: first into the paragraph default
        /// format, creating one if missing, then into each run that has its own format. The enum
        /// value is cast straight to the preset index, so PresetTextEffect's numeric values must
        /// line up with CreatePreset's cases; a value outside 0 to 49 leaves all formats as they
        /// were.
        /// </summary>
        internal static void SetPresetTextEffect(Shape shape, PresetTextEffect value)
        {
            // The body is read right after this with no null check, so this call has to come
            // first.
            WorksheetDrawing.CreateEmptySetting(shape);
            TextDocument textDocument = shape._txBody;
            int i = (int)value;

            for (int index = 0, length = textDocument.ParagraphCount; index < length; ++index)
            {
                TextParagraph textParagraph = textDocument[index];

                // A paragraph without a default format gets a fresh one attached before the preset
                // is written, so text with no run formats still shows the preset.
                TextFormat textFormat = textParagraph.DefaultFormat;
                if (textFormat == null)
                {
                    textFormat = new TextFormat();
                    textParagraph.DefaultFormat = textFormat;
                }
                // The return value is ignored because the builders edit the object in place; the
                // default format now holds the preset's fill, stroke and effects.
                CreatePreset(i, ref textFormat);

                for (int j = 0, size = textParagraph.TextRunCount; j < size; ++j)
                {
                    int startIndex, runLength;
                    // The textFormat variable is reused here to hold the format of each run. Runs
                    // whose format comes back null are skipped; they inherit from the default format.
                    textFormat = textParagraph.GetRun(j, out startIndex, out runLength);
                    if (textFormat != null)
                        CreatePreset(i, ref textFormat);
                }
            }
        }

        /// <summary>
        /// Per-shape worker behind every setter. Groups recurse into their text-capable or group
        /// children and return false without touching their own body. Comments take font and text
        /// changes through their rich text and return early. Other shapes, and comments for the
        /// remaining update kinds, fall through to the paragraph loop. The return value is the
        /// result of PerformAutoSize for update kinds that change text size or content, and false
        /// otherwise or when the shape is null.
        /// </summary>
        internal static bool SetTextFormatInfor(Shape shape, UpdateTextEffectFormatType updateType, object value)
        {
            bool isAutoSize = false;

            if (shape != null)
            {
                ShapeType shapeType = shape.Type;
                switch (shapeType)
                {
                    // A group has no text of its own here; only children that support text or are
                    // groups themselves get the change, so nested groups are walked to any depth.
                    // isAutoSize is still false when returned, so the caller never re-lays a group
                    // for auto-size.
                    case ShapeType.Group:
                        {
                            GroupShape groupShap = (GroupShape)shape;
                            // Reads the child list's backing array together with its size; slots
                            // past the size are not visited.
                            Shape[] childShape = groupShap._childShapes._innerArray;
                            int count = groupShap._childShapes._size;
                            for (int k = 0; k < count; k++)
                            {
                                Shape subShape = childShape[k];
                                if (subShape.IsSupportedText() || subShape is GroupShape)
                                    SetTextFormatInfor(subShape, updateType, value);
                            }
                            // Raised once for the group after all children are updated, in
                            // addition to the notification each child raises itself.
                            shape.OnUpdatedText();
                            return isAutoSize;
                        }
                    // Cell comments keep their text in a rich-text object rather than the shared
                    // text body, so the font and text cases are handled here and return before the
                    // paragraph loop.
                    case ShapeType.Comment:
                        {
                            CellNote cellNote = (CellNote)shape;
                            var richText = cellNote._comment._richText;
                            switch (updateType)
                            {
                                // These five cases build a partial Font holding only the one
                                // changed attribute and apply it to the comment's rich text.
                                case UpdateTextEffectFormatType.FontBold:
                                case UpdateTextEffectFormatType.FontItalic:
                                case UpdateTextEffectFormatType.FontName:
                                case UpdateTextEffectFormatType.FontSize:
                                case UpdateTextEffectFormatType.FontUnderline:
                                    SetRichTextFormatInfo(richText, updateType, value);
                                    shape.OnUpdatedText();
                                    return isAutoSize;
                                // The whole rich text, from position 0 to its full length, is
                                // overwritten with the new string; the value must be a string or
                                // null, anything else throws on the cast.
                                case UpdateTextEffectFormatType.Text:
                                    richText.Overwrite(0, richText.Length, (string)value);
                                    shape.OnUpdatedText();
                                    return isAutoSize;
                                // Other update kinds on a comment, such as Alignment or
                                // PresetTextEffect, break out of the switch and continue through
                                // the common text-body path below.
                                default:
                                    break;
                            }
                            break;
                        }
                    // Clears the control's cached rich text and then carries on with the common
                    // path, so the control's text is taken from the updated text body.
                    case ShapeType.FormControl:
                        {
                            ControlShape controlShape = (ControlShape)shape;
                            controlShape.Control._richText = null;
                            break;
                        }
                }

                // Shapes that also contain elements pass the same change to each element first,
                // and then the shape's own text body is updated as well.
                IShapeElementContainer diagram = shape as IShapeElementContainer;
                if (diagram != null)
                {
                    int count = diagram.Count;
                    for (int i = 0; i < count; ++i)
                        SetTextFormatInfor(diagram[i], updateType, value);
                }
                // Prepares the shape's text settings so that the paragraph loop can index the body
                // directly.
                WorksheetDrawing.CreateEmptySetting(shape);

                // Read once before the loop; the cases below operate on the paragraph at each
                // index up to this count.
                int paragraphCount = shape._txBody.ParagraphCount;
                for (int index = 0; index < paragraphCount; ++index)
                {
                #region Text Settings
                    switch (updateType)
                    {
                    #region Alignment
                        // The value must be a boxed TextEffectAlignment; it is unboxed to that
                        // type and then cast to TextAlign, so the two enums share numeric values.
                        // A boxed int or TextAlign would throw here.
                        case UpdateTextEffectFormatType.Alignment:
                            {
                                shape._txBody[index].ParagraphProperties.Alignment = (TextAlign)(TextEffectAlignment)value;
                            }
                            break;
                        #endregion

                        #region FontBold
                        // Sets bold on the paragraph default and then copies that same value into
                        // every run that has its own format, so runs that overrode bold no longer
                        // differ from the paragraph.
                        case UpdateTextEffectFormatType.FontBold:
                            {
                                TextParagraph paragraph = shape._txBody[index];
                                shape._txBody[index].DefaultFormat.Bold = (bool)value;
                                int size = paragraph.TextRunCount;
                                for (int j = 0; j < size; j++)
                                {
                                    // GetTextRun returns the run's text and its own format; a run
                                    // with no own format yields null and is left to inherit from
                                    // the default just set.
                                    string text = paragraph.GetTextRun(j, out TextFormat textFormat);
                                    if (textFormat != null)
                                        textFormat.Bold = shape._txBody[index].DefaultFormat.Bold;
                                }
                            }
                            break;
                        #endregion

                        #region FontItalic
                        // Same pattern as bold: the paragraph default takes the new italic flag
                        // and each run with its own format copies it.
                        case UpdateTextEffectFormatType.FontItalic:
                            {
                                TextParagraph paragraph = shape._txBody[index];
                                shape._txBody[index].DefaultFormat.Italic = (bool)value;
                                int size = paragraph.TextRunCount;
                                for (int j = 0; j < size; j++)
                                {
                                    string text = paragraph.GetTextRun(j, out TextFormat textFormat);
                                    if (textFormat != null)
                                        textFormat.Italic = shape._txBody[index].DefaultFormat.Italic;
                                }
                            }
                            break;
                        #endregion

                        #region FontName
                        // The font name goes into the default and is copied into each run with its
                        // own format; the cast requires a string or null.
                        case UpdateTextEffectFormatType.FontName:
                            {
                                TextParagraph paragraph = shape._txBody[index];
                                shape._txBody[index].DefaultFormat.FontName = (string)value;
                                int size = paragraph.TextRunCount;
                                for (int j = 0; j < size; j++)
                                {
                                    string text = paragraph.GetTextRun(j, out TextFormat textFormat);
                                    if (textFormat != null)
                                        textFormat.FontName = shape._txBody[index].DefaultFormat.FontName;
                                }
                            }
                            break;
                        #endregion

                        #region FontSize
                        // The value must be a boxed double; a boxed int would throw on this
                        // unboxing cast even though the numbers match.
                        case UpdateTextEffectFormatType.FontSize:
                            {
                                double fontSize = (double)value;
                                shape._txBody[index].DefaultFormat.FontSize = fontSize;
                                TextParagraph paragraph = shape._txBody[index];
                                int size = paragraph.TextRunCount;
                                for (int j = 0; j < size; j++)
                                {
                                    string text = paragraph.GetTextRun(j, out TextFormat textFormat);
                                    if (textFormat != null)
                                        textFormat.FontSize = fontSize;
                                }
                            }
                            break;
                        #endregion

                        #region IncreaseFontSize and DecreaseFontSize
                        // Steps font sizes up or down one place along a fixed ladder, separately
                        // for the paragraph default and for each run, so mixed sizes each move
                        // from their own starting point rather than all ending up the same.
                        case UpdateTextEffectFormatType.IncreaseFontSize:
                        case UpdateTextEffectFormatType.DecreaseFontSize:
                            {
                                bool increase = updateType == UpdateTextEffectFormatType.IncreaseFontSize;
                                // The ladder of allowed sizes, in ascending order from 8 to 4000;
                                // the stepping helpers in UIHelper pick the new size from this
                                // list.
                                double[] fontsizes = new double[] { 8, 9, 10, 10.5, 11, 12, 14, 16, 18, 20, 24, 28, 32, 36, 40, 44, 48, 54, 60, 66, 72, 80, 88, 96, 115.0f, 138.0f, 166.0f, 199.0f, 239.0f, 287.0f, 344.0f, 413.0f, 496.0f, 595.0f, 714.0f, 857.0f, 1028.0f, 1234.0f, 1481.0f, 1777.0f, 2132.0f, 2558.0f, 3070.0f, 3684.0f, 4000.0f };
                                double fontSize = shape._txBody[index].DefaultFormat.FontSize;
                                fontSize = increase ? UIHelper.IncreaseFontSize(fontSize, fontsizes, true) : UIHelper.DecreaseFontSize(fontSize, fontsizes);
                                // A NaN result means the helper produced no new size, so the
                                // current size is kept.
                                if (!double.IsNaN(fontSize))

                                    shape._txBody[index].DefaultFormat.FontSize = fontSize;
                                TextParagraph paragraph = shape._txBody[index];
                                int size = paragraph.TextRunCount;
                                // Each run with its own format is stepped from its own current
                                // size; fontSize is reused as a scratch variable, so the default's
                                // new size is not carried into runs.
                                for (int j = 0; j < size; j++)
                                {
                                    string text = paragraph.GetTextRun(j, out TextFormat textFormat);
                                    if (textFormat != null)
                                    {
                                        fontSize = increase ? UIHelper.IncreaseFontSize(textFormat.FontSize, fontsizes, true) : UIHelper.DecreaseFontSize(textFormat.FontSize, fontsizes);
                                        if (!double.IsNaN(fontSize))
                                            textFormat.FontSize = fontSize;
                                    }
                                }
                            }
                            break;
                        #endregion

                        #region FontUnderline
                        // The default format takes the given underline style. Runs that have their
                        // own format are not given the style value; they get the underline
                        // attribute bit added through AddAttrbuteBits.
                        case UpdateTextEffectFormatType.FontUnderline:
                            {
                                TextUnderline underlineStyle = (TextUnderline)value;
                                shape._txBody[index].DefaultFormat.Underline = underlineStyle;
                                TextParagraph paragraph = shape._txBody[index];
                                int size = paragraph.TextRunCount;
                                for (int j = 0; j < size; j++)
                                {
                                    string text = paragraph.GetTextRun(j, out TextFormat textFormat);
                                    if (textFormat != null)
                                        textFormat.AddAttrbuteBits(FontAttributes.Underline);
                                }
                            }
                            break;
                        #endregion

                        #region Font
                        // The Font is applied to the paragraph default using the workbook that
                        // owns this drawing, which the default needs to resolve the font; the
                        // paragraph's runs are then reset with ResetRuns instead of being edited
                        // one by one.
                        case UpdateTextEffectFormatType.Font:
                            Font font = (Font)value;
                            shape._txBody[index].DefaultFormat.ApplyFont(shape.WorksheetDrawing.Worksheet.Workbook, font);
                            shape._txBody[index].ResetRuns();
                            break;
                        #endregion

                        #region KernedPairs RemoveCharacterKerning
                        // Only a true value changes the default, setting its kerning to 100.
                        // Either way every run with its own format then copies the default's
                        // kerning, so false still makes runs match the paragraph.
                        case UpdateTextEffectFormatType.KernedPairs:
                            {
                                TextParagraph paragraph = shape._txBody[index];
                                bool removeCharacterKerning = (bool)value;
                                if (removeCharacterKerning)
                                    shape._txBody[index].DefaultFormat.Kerning = 100;
                                int size = paragraph.TextRunCount;
                                for (int j = 0; j < size; j++)
                                {
                                    string text = paragraph.GetTextRun(j, out TextFormat textFormat);
                                    if (textFormat != null)
                                        textFormat.Kerning = shape._txBody[index].DefaultFormat.Kerning;
                                }
                            }
                            break;
                        #endregion

                        #region PresetShape
                        // Sets the warp preset on the shared body properties; this ignores the
                        // paragraph index, so each pass of the loop writes the same value.
                        case UpdateTextEffectFormatType.PresetShape:
                            shape._txBody.BodyProperties.PresetWarp = (TextWarpPreset)value;
                            break;
                        #endregion

                        // Replaces the whole text of the shape through SetText, not the paragraph
                        // at this index; a null value is passed on as null text.
                        case UpdateTextEffectFormatType.Text:
                            SetText(shape, value == null ? null : (string)value);
                            break;

                        #region PresetTextEffect
                        // Applies the preset across all paragraphs of the shape, not only the one
                        // at this index; the value must be a boxed PresetTextEffect.
                        case UpdateTextEffectFormatType.PresetTextEffect:
                            SetPresetTextEffect(shape, (PresetTextEffect)value);
                            break;
                        #endregion
                    }
                    #endregion
                }

                // Auto-size runs once, after all paragraphs are updated, and only for changes that
                // can alter text size or content. Alignment, KernedPairs and PresetShape leave
                // isAutoSize false.
                switch (updateType)
                {
                    // The default case is listed first but is still only taken for values not
                    // named below; C# switch order does not affect matching.
                    default:
                        break;

                    case UpdateTextEffectFormatType.FontBold:
                    case UpdateTextEffectFormatType.FontItalic:
                    case UpdateTextEffectFormatType.FontName:
                    case UpdateTextEffectFormatType.FontSize:
                    case UpdateTextEffectFormatType.FontUnderline:
                    case UpdateTextEffectFormatType.Text:
                    case UpdateTextEffectFormatType.PresetTextEffect:
                    case UpdateTextEffectFormatType.Font:
                    case UpdateTextEffectFormatType.IncreaseFontSize:
                    case UpdateTextEffectFormatType.DecreaseFontSize:
                        isAutoSize = shape.PerformAutoSize();
                        break;
                }
            }

            // Reached by non-group shapes and by comments whose update kind was not handled early;
            // a null shape skips the notification and returns false.
            shape?.OnUpdatedText();
            return isAutoSize;

        }

        /// <summary>
        /// Applies one font attribute to a comment's rich text. When the rich text holds no runs
        /// and no characters, an empty string is appended carrying the font, so the attribute is
        /// stored for text typed later; otherwise the partial font is passed to Format.
        /// </summary>
        static void SetRichTextFormatInfo(RichText richText, UpdateTextEffectFormatType updateType, object value)
        {
            // Starts from an empty font so that only the attribute set by UpdateFont is present;
            // the other attributes stay unset.
            Font font = Font.Empty;
            UpdateFont(ref font, updateType, value);

            int runCount = richText.RunCount;
            int textLength = richText.Length;
            // Both conditions must hold; rich text with characters but no runs, or runs of zero
            // total length, goes to Format instead.
            if (runCount == 0 && textLength == 0)
            {
                richText.Append(string.Empty, font);
            }
            else
                richText.Format(ref font);
        }

        /// <summary>
        /// Sets one field of the font by update kind; kinds other than the five font attributes
        /// leave the font as it was. The casts require a bool, string, double or TextUnderline
        /// value to match the kind.
        /// </summary>
        static void UpdateFont(ref Font font, UpdateTextEffectFormatType updateType, object value)
        {
            switch (updateType)
            {
                default:
                    break;

                case UpdateTextEffectFormatType.FontBold:
                    font.Bold = (bool)value;
                    break;

                case UpdateTextEffectFormatType.FontItalic:
                    font.Italic = (bool)value;

                    break;

                case UpdateTextEffectFormatType.FontName:
                    font.Name = (string)value;
                    break;

                case UpdateTextEffectFormatType.FontSize:
                    font.Size = (double)value;

                    break;

                // TextUnderline values are mapped one by one to UnderlineStyle because the
                // rich-text font uses a different enum from the text-body format.
                case UpdateTextEffectFormatType.FontUnderline:
                    TextUnderline underlineStyle = (TextUnderline)value;
                    switch (underlineStyle)
                    {
                        default:
                            break;

                        case TextUnderline.Single:
                            font.Underline = UnderlineStyle.Single;
                            break;

                        case TextUnderline.Double:
                            font.Underline = UnderlineStyle.Double;
                            break;

                        case TextUnderline.None:
                            font.Underline = UnderlineStyle.None;
                            break;

                        // Words has no matching UnderlineStyle here, so the font's underline stays
                        // unset and the existing underline of the rich text is left unchanged.
                        case TextUnderline.Words:
                            break;
                    }
                    break;
            }
        }


        /// <summary>
        /// Applies one update to each stored shape in array order. Shapes that neither support text
        /// nor are groups are skipped with no notification. For each handled shape the UI is
        /// notified before the change, the worker runs, the painting layout cache is cleared and
        /// the UI is notified again, passing along whether auto-size changed the shape.
        /// </summary>
        internal void SetTextFormatInfor(UpdateTextEffectFormatType updateType, object value)
        {
            // A null array counts as empty, so setters do nothing instead of throwing.
            int count = _shapes == null ? 0 : _shapes.Length;
            if (count == 0)
                return;
            // The first shape is fetched before the loop and each next one at the bottom, so the
            // loop visits indices 0 to count minus 1 exactly once.
            Shape childShape = _shapes[0];
            int i = 0;
            while (true)
            {
                if (childShape.IsSupportedText() || childShape is GroupShape)
                {
                    // The first flag differs between the two calls, marking one call as before and
                    // one as after the change; the second call's middle flag carries the auto-size
                    // result.
                    childShape.NotifyUI(false, true, true);
                    bool isAutoSize = SetTextFormatInfor(childShape, updateType, value);
                    // Cleared after the text changes and before the second notification, so
                    // anything repainting in response does not reuse the old layout.
                    childShape.ClearCachePaintingLayout();
                    childShape.NotifyUI(true, isAutoSize, true);
                }
                i = i + 1;
                if (i >= count)
                    break;
                childShape = _shapes[i];
            }
        }
        #endregion
        #endregion Method
        #region ImplITextEffectFormat

        /// <summary>
        /// Reads from the first shape's first paragraph only; other paragraphs and shapes may hold
        /// other alignments. The TextAlign value is cast to TextEffectAlignment, so the enums must
        /// share numbers.
        /// </summary>
        public TextEffectAlignment Alignment
        {
            get
            {
                Shape shape = _shapes[0];
                // A shape with no text body or a first paragraph without paragraph properties
                // reports Unspecified.
                TextAlign outPut = shape._txBody != null && shape._txBody[0].ParagraphProperties != null ?
                    shape._txBody[0].ParagraphProperties.Alignment : TextAlign.Unspecified;
                return (TextEffectAlignment)outPut;
            }
            // The setter boxes a TextEffectAlignment, which is exactly the type the Alignment case
            // unboxes.
            set
            {
                SetTextFormatInfor(UpdateTextEffectFormatType.Alignment, value);
            }
        }

        /// <summary>
        /// Returns an effective text format for reading font attributes. Comments derive it from
        /// the common font of their rich text, or from the workbook's normal style font when the
        /// rich text is missing or has no runs. Other shapes use their plain text format, and when
        /// that is null a format is built from the first font given by Theme.GetMajorAndMinorFonts;
        /// the result is never null.
        /// </summary>
        internal static TextFormat GetTextFormat(Shape shape)
        {
            TextFormat textFormat;
            ShapeType shapeType = shape.Type;
            // The comment's workbook is fetched first because both the common-font and
            // normal-style paths need it.
            if (shapeType == ShapeType.Comment)
            {
                Workbook workbook = shape.WorksheetDrawing.Worksheet.Workbook;
                var richText = ((CellNote)shape).Comment.RichText;
                if (richText != null)
                {
                    // GetCommonFont is only called when there is at least one run; an empty run
                    // list drops through to the normal style font.
                    if (richText.RunCount > 0)
                    {
                        Font font = richText.GetCommonFont(workbook);
                        return TextFormat.CreateTextFormat(ref font);
                    }
                }

                Font currentFont = workbook.Styles.NormalStyle.Font;
                return TextFormat.CreateTextFormat(ref currentFont);
            }

            // GetPlainTextFormat reads from the body; the last argument is passed as true and the
            // second as null.
            textFormat = shape.GetPlainTextFormat(shape._txBody, null, true);
            if (textFormat == null)
            {
                Font font, linkFont;
                // Both theme fonts are fetched but only the first is used; the second out variable
                // is discarded.
                GrapeCity.Core.Theme.GetMajorAndMinorFonts(out font, out linkFont);
                return TextFormat.CreateTextFormat(ref font);
            }

            return textFormat;
        }

        /// <summary>
        /// Reads the flag from the effective format of the first shape, so a selection mixing bold
        /// and plain text reports the first shape's value.
        /// </summary>
        public bool FontBold
        {
            get
            {
                Shape childShape = _shapes[0];
                TextFormat textFormat = GetTextFormat(childShape);
                return textFormat.Bold;
            }
            set
            {
                SetTextFormatInfor(UpdateTextEffectFormatType.FontBold, value);
            }
        }

        /// <summary>
        /// Same lookup as FontBold: the first shape's effective format decides the answer.
        /// </summary>
        public bool FontItalic
        {
            get
            {
                Shape childShape = _shapes[0];
                TextFormat textFormat = GetTextFormat(childShape);
                return textFormat.Italic;
            }
            set
            {
                SetTextFormatInfor(UpdateTextEffectFormatType.FontItalic, value);
            }
        }

        /// <summary>
        /// Returns the font name as rendered, resolved against the first shape's workbook; the
        /// theme-font output of GetRenderFontName is not used.
        /// </summary>
        public string FontName
        {
            get
            {
                Shape shape = _shapes[0];
                TextFormat textFormat = GetTextFormat(shape);
                ThemeFont fontScheme;
                return textFormat.GetRenderFontName(shape.WorksheetDrawing.Worksheet.Workbook, out fontScheme);
            }
            set
            {
                SetTextFormatInfor(UpdateTextEffectFormatType.FontName, value);
            }
        }

        /// <summary>
        /// Returns the first shape's effective size; for a comment this is the common or
        /// normal-style font size turned into a TextFormat.
        /// </summary>
        public double FontSize
        {
            get
            {
                Shape childShape = _shapes[0];
                TextFormat textFormat = GetTextFormat(childShape);
                return textFormat.FontSize;
            }
            set
            {
                // The property type is double, so the boxed value matches the unboxing cast in the
                // FontSize case.
                SetTextFormatInfor(UpdateTextEffectFormatType.FontSize, value);
            }
        }
        #region ITextEffectFormat Members

        /// <summary>
        /// Casts the body's warp preset to PresetTextEffectShape, so the two enums must share
        /// numbers; a shape with no body reports Unspecified.
        /// </summary>
        public PresetTextEffectShape PresetShape
        {
            get
            {
                Shape shape = _shapes[0];
                return shape._txBody != null ? (PresetTextEffectShape)shape._txBody.BodyProperties.PresetWarp : PresetTextEffectShape.Unspecified;
            }
            set
            {
                SetTextFormatInfor(UpdateTextEffectFormatType.PresetShape, value);
            }
        }

        /// <summary>
        /// A comment's text comes from its comment object, or the empty string when there is none.
        /// Other shapes return the body text with each '\0' turned into '\n', and a missing or
        /// empty body returns the empty string rather than null.
        /// </summary>
        public string Text
        {
            get
            {
                Shape shape = _shapes[0];
                if (shape.Type == ShapeType.Comment)
                {
                    var comment = ((CellNote)shape)._comment;
                    if (comment != null)
                        return comment.GetText();
                    return "";
                }
                var text = shape._txBody?.Text;
                // The null-conditional read above yields null when there is no body; IsNullOrEmpty
                // covers that and the empty case together.
                return string.IsNullOrEmpty(text) ? "" : text.Replace('\0', '\n');
            }
            set
            {
                SetTextFormatInfor(UpdateTextEffectFormatType.Text, value);
            }
        }

        /// <summary>
        /// Reports which preset the first shape's text uses, or Unspecified when the text mixes
        /// presets or matches none.
        /// </summary>
        public PresetTextEffect PresetTextEffect
        {
            get
            {
                Shape shape = _shapes[0];
                return GetPresetTextEffect(shape);
            }
            set
            {
                SetTextFormatInfor(UpdateTextEffectFormatType.PresetTextEffect, value);
            }
        }
        #endregion

        #endregion
        #region TextEffect Methods

        /// <summary>
        /// Lists are equal only when they have the same length and each position holds equal
        /// effects, so the same effects in a different order compare unequal. Two empty lists are
        /// equal, which lets presets that add no effect match text with no effects.
        /// </summary>
        static bool EffectsEquals(DynamicArray<Effect> effects, DynamicArray<Effect> effects1)
        {
            // Length is checked first so that the indexed loop below never reads past the shorter
            // list.
            if (effects.Length != effects1.Length)
                return false;
            for (int i = effects.Length, index = 0; index < i; ++index)
            {
                if (!effects._innerArray[index].Equals(effects1._innerArray[index], null, default(SchemeColor)))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Finds the preset whose fill, stroke and effect list all equal those of the format, by
        /// building each preset afresh into a blank TextFormat and comparing. Bold and other
        /// attributes are not compared. It returns the first matching index from 0 to 49, or
        /// BUILD_IN_COUNT when nothing matches. Each call builds up to 50 formats.
        /// </summary>
        static int IndexTextEffect(TextFormat format)
        {
            for (int i = 0; i < BUILD_IN_COUNT; i++)
            {
                // A new blank format per preset, so one preset's settings never leak into the next
                // comparison.
                TextFormat build = new TextFormat();
                CreatePreset(i, ref build);
                // Fills match when both are null or when the format's fill equals the preset's; a
                // null fill on the format only matches a preset that also leaves fill null.
                if (format.Fill == null && build.Fill == null || format.Fill != null && format.Fill.Equals(build.Fill))
                {
                    // Strokes need both present and equal, or both null; a stroke on one side only
                    // fails the match.
                    if (format.Stroke == null && build.Stroke == null || (format.Stroke != null && build.Stroke != null && format.Stroke.Equals(build.Stroke)))
                    {
                        if (EffectsEquals(format.Effects, build.Effects))
                            return i;
                    }
                }
            }

            // No preset matched; callers cast this to PresetTextEffect, so the meaning of a miss
            // depends on how the enum numbers that value.
            return BUILD_IN_COUNT;
        }

        /// <summary>
        /// Walks every paragraph and run of the shape's body. All runs must resolve to the same
        /// preset: the first match sets the result, any later different match or any miss returns
        /// Unspecified. For example, runs matching indices 3, 3, 3 give preset 3, while 3 then 5
        /// gives Unspecified. A shape with no body or no paragraphs returns Unspecified.
        /// </summary>
        internal static PresetTextEffect GetPresetTextEffect(Shape shape)
        {

            // A missing body counts as zero paragraphs, so the loop is skipped and Unspecified is
            // returned.
            int paragraphCount = shape._txBody != null ? shape._txBody.ParagraphCount : 0;
            PresetTextEffect result = PresetTextEffect.Unspecified;
            for (int i = 0; i < paragraphCount; i++)
            {
                TextParagraph paragraph = shape._txBody[i];
                int runCount = paragraph.TextRunCount;
                if (runCount > 0)
                {
                    for (int j = 0; j < runCount; j++)
                    {
                        // Only the run's format is needed; the run text is discarded.
                        paragraph.GetTextRun(j, out TextFormat format);
                        if (format == null)
                        {
                            // A run without its own format is judged by the paragraph properties'
                            // default run properties, and with none there the whole answer is
                            // Unspecified.
                            format = paragraph.ParagraphProperties.DefaultRunProperties;
                            if (format == null)
                            {
                                return PresetTextEffect.Unspecified;
                            }
                        }

                        // The integer from IndexTextEffect is cast straight to the enum, so preset
                        // index N must be enum value N.
                        PresetTextEffect style = (PresetTextEffect)IndexTextEffect(format);
                        if (style == PresetTextEffect.Unspecified)
                        {
                            return PresetTextEffect.Unspecified;
                        }
                        else
                        {
                            // The first matched run sets the result; every later run must match
                            // the same preset or the answer becomes Unspecified.
                            if (result == PresetTextEffect.Unspecified)
                            {
                                result = style;
                            }
                            else
                            {
                                if (result != style)
                                {
                                    return PresetTextEffect.Unspecified;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // A paragraph with no runs is judged by its default format and returns at once
                    // with that format's preset, without comparing against runs of earlier
                    // paragraphs; a paragraph with neither runs nor default format is skipped.
                    TextFormat format = paragraph.DefaultFormat;
                    if (format != null)
                    {
                        return (PresetTextEffect)IndexTextEffect(format);
                    }
                }
            }
            // Reached when every run agreed on one preset, or when no paragraph supplied a format,
            // in which case it is still Unspecified.
            return result;
        }


        /// <summary>
        /// Preset index 0: solid stroke in theme Text2 with a saturation transform, solid fill from
        /// Background2 with tint and saturation transforms, and one outer shadow in black with an
        /// alpha transform. Like presets 1 to 30 it never sets Bold, so applying it keeps the
        /// text's existing weight.
        /// </summary>
        static TextFormat CreateTextEffect1(ref TextFormat format)
        {
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Text2, new ColorTransform(ColorTransformType.SaturationModulation, 155000)), 1.33333337306976f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Background2, new ColorTransform[] { new ColorTransform(ColorTransformType.Tint, 85000), new ColorTransform(ColorTransformType.SaturationModulation, 155000) }));
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 30;
            effect.Radius = 4;
            effect.Alignment = RectAlignment.TopLeft;
            effect.RotateWithShape = false;
            effect.Distance = 2.1333333333333333;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 40000);
            effect.Color = shadowcolor;
            // The effect list is emptied before the shadow is added, so the format ends with
            // exactly one effect; IndexTextEffect depends on this exact list to recognise the
            // preset.
            format.Effects.Clear();
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 1: stroke in theme Accent2 with a saturation transform, solid dash, miter
        /// join with a miter limit, and Brush.Empty as fill, followed by one outer shadow in black
        /// with an alpha transform that rotates with the shape.
        /// </summary>
        static TextFormat CreateTextEffect2(ref TextFormat format)
        {
            SchemeColor lineColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
            lineColor.Transform = new ColorTransform(ColorTransformType.SaturationModulation, 140000);
            format.Stroke = new Pen(lineColor, 1.88976383209228f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.MiterLimit = 83.989501953125000;
            format.Stroke.LineJoin = LineJoin.Miter;
            format.Fill = Brush.Empty;
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 117;
            effect.Radius = 3;
            effect.Alignment = RectAlignment.TopLeft;
            effect.RotateWithShape = true;
            effect.Distance = 2.4146981627296586;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 50000);
            effect.Color = shadowcolor;
            format.Effects.Clear();
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 2: stroke and fill both built from the same ARGB call, with one outer
        /// shadow at zero distance whose colour is black with an alpha transform.
        /// </summary>
        static TextFormat CreateTextEffect3(ref TextFormat format)
        {
            format.Stroke = new Pen(SchemeColor.CreateArgbColor(255, 255, 255), 1.93333327770233f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Fill = new SolidColorBrush(SchemeColor.CreateArgbColor(255, 255, 255));
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 60;
            effect.Radius = 7;
            effect.Alignment = RectAlignment.TopLeft;
            effect.RotateWithShape = false;
            effect.Distance = 0;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 70000);
            effect.Color = shadowcolor;
            format.Effects.Clear();
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 3: stroke in theme Accent1, solid fill from an ARGB colour and one outer
        /// shadow that rotates with the shape. Property assignment order differs from the earlier
        /// presets but the resulting values are what matter for matching.
        /// </summary>
        static TextFormat CreateTextEffect4(ref TextFormat format)
        {
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 1.06666672229766f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Fill = new SolidColorBrush(SchemeColor.CreateArgbColor(255, 255, 255));
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 90;
            effect.Alignment = RectAlignment.TopLeft;
            effect.Distance = 3.3595800524934383;
            effect.RotateWithShape = true;
            effect.Radius = 4;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 30000);
            effect.Color = shadowcolor;
            format.Effects.Clear();
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 4: stroke in theme Text2 with a tint, solid Accent3 fill and one outer
        /// shadow whose black colour carries two transforms, a shade then an alpha, set through the
        /// Transforms array.
        /// </summary>
        static TextFormat CreateTextEffect5(ref TextFormat format)
        {
            SchemeColor lineColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Text2);
            lineColor.Transform = new ColorTransform(ColorTransformType.Tint, 1000);
            format.Stroke = new Pen(lineColor, 2);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent3));
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 125;
            effect.Alignment = RectAlignment.TopLeft;
            effect.Distance = 5.333333333333333;
            effect.RotateWithShape = true;
            effect.Radius = 5;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            // The shadow colour gets a two-element Transforms array rather than the single
            // Transform property, so both the shade and alpha are kept in that order.
            shadowcolor.Transforms = new ColorTransform[2];
            shadowcolor.Transforms[0] = new ColorTransform(ColorTransformType.Shade, 5000);
            shadowcolor.Transforms[1] = new ColorTransform(ColorTransformType.Alpha, 35000);
            effect.Color = shadowcolor;
            format.Effects.Clear();
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 5: stroke and fill both from theme Accent1 with different saturation, tint
        /// and alpha transforms, and one outer shadow whose colour is Accent1 with three transforms
        /// instead of black.
        /// </summary>
        static TextFormat CreateTextEffect6(ref TextFormat format)
        {
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, new ColorTransform[] { new ColorTransform(ColorTransformType.SaturationModulation, 200000), new ColorTransform(ColorTransformType.Tint, 72000) }), 1.88976383209228f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, new ColorTransform[] { new ColorTransform(ColorTransformType.SaturationModulation, 280000), new ColorTransform(ColorTransformType.Tint, 100000), new ColorTransform(ColorTransformType.Alpha, 5700) }));
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 267;
            effect.Alignment = RectAlignment.TopLeft;
            effect.Distance = 2.099737532808399;
            effect.RotateWithShape = true;
            effect.Radius = 3;
            SchemeColor shadowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            shadowcolor.Transforms = new ColorTransform[3];
            shadowcolor.Transforms[0] = new ColorTransform(ColorTransformType.SaturationModulation, 200000);
            shadowcolor.Transforms[1] = new ColorTransform(ColorTransformType.Shade, 1000);
            shadowcolor.Transforms[2] = new ColorTransform(ColorTransformType.Alpha, 60000);
            effect.Color = shadowcolor;
            format.Effects.Clear();
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 6: stroke from Accent6 with saturation and shade, solid Accent6 fill with a
        /// tint, and a glow effect instead of a shadow; the glow colour is Accent6 with saturation
        /// and alpha transforms.
        /// </summary>
        static TextFormat CreateTextEffect7(ref TextFormat format)
        {
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6, new ColorTransform[] { new ColorTransform(ColorTransformType.SaturationModulation, 120000), new ColorTransform(ColorTransformType.Shade, 80000) }), 1.33333337306976f);
            format.Stroke.DashStyle = DashStyle.Solid;
            SchemeColor lineColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
            lineColor.Transform = new ColorTransform(ColorTransformType.Tint, 1000);
            format.Fill = new SolidColorBrush(lineColor);
            GlowEffect effect = new GlowEffect();
            effect.Radius = 5.574803149606299;
            SchemeColor glowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
            glowcolor.Transforms = new ColorTransform[2];
            glowcolor.Transforms[0] = new ColorTransform(ColorTransformType.SaturationModulation, 180000);
            glowcolor.Transforms[1] = new ColorTransform(ColorTransformType.Alpha, 30000);
            effect.Color = glowcolor;
            format.Effects.Clear();
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 7: stroke and fill both from Accent1 with shade, tint and alpha transforms,
        /// and one inner shadow in black with an alpha transform.
        /// </summary>
        static TextFormat CreateTextEffect8(ref TextFormat format)
        {
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, new ColorTransform[] { new ColorTransform(ColorTransformType.Shade, 2500), new ColorTransform(ColorTransformType.Alpha, 6500) }), 1.41732287406921f);
            format.Stroke.DashStyle = DashStyle.Solid;
            SchemeColor lineColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, new ColorTransform[] { new ColorTransform(ColorTransformType.Tint, 3000), new ColorTransform(ColorTransformType.Alpha, 95000) });
            format.Fill = new SolidColorBrush(lineColor);
            InnerShadowEffect effect = new InnerShadowEffect();
            effect.Direction = 225;
            effect.Distance = 4.041994750656168;
            effect.Radius = 5;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 60000);
            effect.Color = shadowcolor;
            format.Effects.Clear();
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 8: a thin Accent1 stroke with single line style, solid Accent1 fill with
        /// saturation and tint, and one inner shadow whose colour is Accent1 with three transforms.
        /// </summary>
        static TextFormat CreateTextEffect9(ref TextFormat format)
        {
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, new ColorTransform[] { new ColorTransform(ColorTransformType.SaturationModulation, 190000), new ColorTransform(ColorTransformType.Alpha, 55000) }), 0.0944881886243820f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, new ColorTransform[] { new ColorTransform(ColorTransformType.SaturationModulation, 200000), new ColorTransform(ColorTransformType.Tint, 3000) });
            format.Fill = new SolidColorBrush(color);
            InnerShadowEffect effect = new InnerShadowEffect();
            effect.Direction = 90;
            effect.Distance = 8;
            effect.Radius = 11;
            SchemeColor shadowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, new ColorTransform[] { new ColorTransform(ColorTransformType.SaturationModulation, 190000), new ColorTransform(ColorTransformType.Tint, 100000), new ColorTransform(ColorTransformType.Alpha, 74000) });
            effect.Color = shadowcolor;
            format.Effects.Clear();
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 9: Accent3 stroke with a tint and single line style, solid Accent3 fill
        /// with saturation and alpha, and one inner shadow whose ARGB colour has an alpha
        /// transform.
        /// </summary>
        static TextFormat CreateTextEffect10(ref TextFormat format)
        {
            SchemeColor outline = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent3);
            outline.Transform = new ColorTransform(ColorTransformType.Tint, 10000);
            format.Stroke = new Pen(outline, 3.06666660308838f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor lineColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent3, new ColorTransform[] { new ColorTransform(ColorTransformType.SaturationModulation, 200000), new ColorTransform(ColorTransformType.Alpha, 50000) });
            format.Fill = new SolidColorBrush(lineColor);
            InnerShadowEffect effect = new InnerShadowEffect();
            effect.Direction = 135;
            effect.Distance = 5.333333333333333;
            effect.Radius = 5;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(125, 125, 125);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 73000);
            effect.Color = shadowcolor;
            format.Effects.Clear();
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 10: the stroke is drawn with a two-stop vertical gradient between two
        /// Accent1 variants rather than a single colour, the fill is solid from an ARGB colour, and
        /// one outer shadow in black with alpha follows.
        /// </summary>
        static TextFormat CreateTextEffect11(ref TextFormat format)
        {
            SchemeColor startcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, new ColorTransform[] { new ColorTransform(ColorTransformType.Shade, 25000), new ColorTransform(ColorTransformType.SaturationModulation, 190000) });
            SchemeColor endcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, new ColorTransform[] { new ColorTransform(ColorTransformType.Tint, 75000), new ColorTransform(ColorTransformType.SaturationModulation, 190000) });
            // Named linecolor because this gradient becomes the stroke brush, not the fill.
            GradientBrush linecolor = new GradientBrush();
            linecolor.GradientStops = new SchemeGradientStop[2];
            linecolor.GradientStops[0] = new SchemeGradientStop(startcolor, 25000);
            linecolor.GradientStops[1] = new SchemeGradientStop(endcolor, 80000);
            linecolor.Angle = 90;

            format.Stroke = new Pen(linecolor, 3.31233596801758f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            format.Fill = new SolidColorBrush(SchemeColor.CreateArgbColor(255, 255, 255));
            // Here the list is cleared before the shadow is built rather than just before adding
            // it; the result is the same single-effect list.
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 200;
            effect.Distance = 1.3333333333333333;
            effect.Radius = 4.333333333333333;
            effect.RotateWithShape = false;
            effect.Alignment = RectAlignment.TopLeft;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 40000);
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 11: gradient stroke from two Accent6 variants, solid Accent6 fill with tint
        /// and saturation, and one outer shadow whose black colour carries shade, saturation and
        /// alpha transforms.
        /// </summary>
        static TextFormat CreateTextEffect12(ref TextFormat format)
        {
            SchemeColor startcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6, new ColorTransform[] { new ColorTransform(ColorTransformType.Shade, 50000), new ColorTransform(ColorTransformType.SaturationModulation, 190000) });
            SchemeColor endcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6, new ColorTransform[] { new ColorTransform(ColorTransformType.Tint, 77000), new ColorTransform(ColorTransformType.SaturationModulation, 180000) });
            GradientBrush linecolor = new GradientBrush();
            linecolor.GradientStops = new SchemeGradientStop[2];
            linecolor.GradientStops[0] = new SchemeGradientStop(startcolor, 70000);
            linecolor.GradientStops[1] = new SchemeGradientStop(endcolor, 00000);
            linecolor.Angle = 90;
            format.Stroke = new Pen(linecolor, 3.31233596801758f);
            format.Stroke.Brush = linecolor;
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor fillcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6, new ColorTransform[] { new ColorTransform(ColorTransformType.Tint, 15000), new ColorTransform(ColorTransformType.SaturationModulation, 200000) });
            format.Fill = new SolidColorBrush(fillcolor);
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Alignment = RectAlignment.TopLeft;
            effect.Direction = 90;
            effect.Distance = 4.199475065616798;
            effect.Radius = 5.333333333333333;
            effect.RotateWithShape = false;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transforms = new ColorTransform[3];
            shadowcolor.Transforms[0] = new ColorTransform(ColorTransformType.Shade, 5000);
            shadowcolor.Transforms[1] = new ColorTransform(ColorTransformType.SaturationModulation, 120000);
            shadowcolor.Transforms[2] = new ColorTransform(ColorTransformType.Alpha, 33000);
            effect.Color = shadowcolor;
            format.Effects.Clear();
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 12: single-colour stroke with three transforms, a five-stop vertical
        /// gradient fill built from ARGB colours with tint or shade plus saturation transforms, and
        /// no effects. The empty effect list means only text with no effects at all can match this
        /// preset.
        /// </summary>
        static TextFormat CreateTextEffect13(ref TextFormat format)
        {
            ColorTransform[] colorTransforms = new ColorTransform[3];
            colorTransforms[0] = new ColorTransform(ColorTransformType.Tint, 100000);
            colorTransforms[1] = new ColorTransform(ColorTransformType.Shade, 100000);
            colorTransforms[2] = new ColorTransform(ColorTransformType.SaturationModulation, 110000);
            SchemeColor lineColor = SchemeColor.CreateArgbColor(125, 125, 125);
            lineColor.Transforms = colorTransforms;
            format.Stroke = new Pen(lineColor, 1.10666668415070f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            ColorTransform[] colortransforms1 = new ColorTransform[2];
            colortransforms1[0] = new ColorTransform(ColorTransformType.Tint, 40000);
            colortransforms1[1] = new ColorTransform(ColorTransformType.SaturationModulation, 250000);
            SchemeColor endColor = SchemeColor.CreateArgbColor(255, 255, 255);
            endColor.Transforms = colortransforms1;

            ColorTransform[] colortransforms2 = new ColorTransform[2];
            colortransforms2[0] = new ColorTransform(ColorTransformType.Tint, 52000);
            colortransforms2[1] = new ColorTransform(ColorTransformType.SaturationModulation, 300000);
            SchemeColor midleColor = SchemeColor.CreateArgbColor(255, 255, 255);
            midleColor.Transforms = colortransforms2;

            ColorTransform[] colortransforms3 = new ColorTransform[2];
            colortransforms3[0] = new ColorTransform(ColorTransformType.Shade, 20000);
            colortransforms3[1] = new ColorTransform(ColorTransformType.SaturationModulation, 300000);
            SchemeColor midle1Color = SchemeColor.CreateArgbColor(255, 255, 255);
            midle1Color.Transforms = colortransforms3;

            ColorTransform[] colortransforms4 = new ColorTransform[2];
            colortransforms4[0] = new ColorTransform(ColorTransformType.Shade, 52000);
            colortransforms4[1] = new ColorTransform(ColorTransformType.SaturationModulation, 300000);
            SchemeColor midle2Color = SchemeColor.CreateArgbColor(255, 255, 255);
            midle2Color.Transforms = colortransforms4;

            ColorTransform[] colortransforms5 = new ColorTransform[2];
            colortransforms5[0] = new ColorTransform(ColorTransformType.Shade, 40000);
            colortransforms5[1] = new ColorTransform(ColorTransformType.SaturationModulation, 250000);
            SchemeColor startColor = SchemeColor.CreateArgbColor(255, 255, 255);
            startColor.Transforms = colortransforms5;

            // Stops are added at increasing positions from 0 to 100000 across the five colours;
            // the brush is assigned as the fill, not the stroke.
            GradientBrush linecolor = new GradientBrush();
            linecolor.GradientStops = new SchemeGradientStop[5];
            linecolor.GradientStops[0] = new SchemeGradientStop(endColor, 0);
            linecolor.GradientStops[1] = new SchemeGradientStop(midleColor, 9000);
            linecolor.GradientStops[2] = new SchemeGradientStop(midle1Color, 50000);
            linecolor.GradientStops[3] = new SchemeGradientStop(midle2Color, 79000);
            linecolor.GradientStops[4] = new SchemeGradientStop(startColor, 100000);
            linecolor.Angle = 90;
            format.Fill = linecolor;
            format.Effects.Clear();
            return format;
        }

        /// <summary>
        /// Preset index 13: same layout as index 12, a single-colour stroke and five-stop vertical
        /// gradient fill with no effects, but every colour is based on theme Accent1 instead of
        /// ARGB values.
        /// </summary>
        static TextFormat CreateTextEffect14(ref TextFormat format)
        {
            ColorTransform[] colorTransforms1 = new ColorTransform[2];
            colorTransforms1[0] = new ColorTransform(ColorTransformType.Shade, 88000);
            colorTransforms1[1] = new ColorTransform(ColorTransformType.SaturationModulation, 110000);
            SchemeColor lineColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, colorTransforms1);
            format.Stroke = new Pen(lineColor, 1.10666668415070f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;

            ColorTransform[] colorTransforms2 = new ColorTransform[2];
            colorTransforms2[0] = new ColorTransform(ColorTransformType.Tint, 40000);
            colorTransforms2[1] = new ColorTransform(ColorTransformType.SaturationModulation, 250000);
            SchemeColor endColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            endColor.Transforms = colorTransforms2;

            ColorTransform[] colorTransforms3 = new ColorTransform[2];
            colorTransforms3[0] = new ColorTransform(ColorTransformType.Tint, 52000);
            colorTransforms3[1] = new ColorTransform(ColorTransformType.SaturationModulation, 300000);
            SchemeColor midleColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            midleColor.Transforms = colorTransforms3;

            ColorTransform[] colorTransforms4 = new ColorTransform[2];
            colorTransforms4[0] = new ColorTransform(ColorTransformType.Shade, 20000);
            colorTransforms4[1] = new ColorTransform(ColorTransformType.SaturationModulation, 300000);
            SchemeColor midle1Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            midle1Color.Transforms = colorTransforms4;

            ColorTransform[] colorTransforms5 = new ColorTransform[2];
            colorTransforms5[0] = new ColorTransform(ColorTransformType.Tint, 52000);
            colorTransforms5[1] = new ColorTransform(ColorTransformType.SaturationModulation, 300000);
            SchemeColor midle2Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            midle2Color.Transforms = colorTransforms5;

            ColorTransform[] colorTransforms6 = new ColorTransform[2];
            colorTransforms6[0] = new ColorTransform(ColorTransformType.Tint, 40000);
            colorTransforms6[1] = new ColorTransform(ColorTransformType.SaturationModulation, 250000);
            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            startColor.Transforms = colorTransforms6;

            GradientBrush linecolor = new GradientBrush();
            linecolor.GradientStops = new SchemeGradientStop[5];
            linecolor.GradientStops[0] = new SchemeGradientStop(endColor, 0);
            linecolor.GradientStops[1] = new SchemeGradientStop(midleColor, 9000);
            linecolor.GradientStops[2] = new SchemeGradientStop(midle1Color, 50000);
            linecolor.GradientStops[3] = new SchemeGradientStop(midle2Color, 79000);
            linecolor.GradientStops[4] = new SchemeGradientStop(startColor, 100000);
            linecolor.Angle = 90;
            format.Fill = linecolor;
            format.Effects.Clear();
            return format;
        }

        /// <summary>
        /// Preset index 14: Accent2 stroke with shade and saturation, ThinThin line style and miter
        /// join, a three-stop vertical Accent2 gradient fill with rising tints, and one outer
        /// shadow in black with alpha.
        /// </summary>
        static TextFormat CreateTextEffect15(ref TextFormat format)
        {
            ColorTransform[] colorTransform = new ColorTransform[2];
            colorTransform[0] = new ColorTransform(ColorTransformType.Shade, 85000);
            colorTransform[1] = new ColorTransform(ColorTransformType.SaturationModulation, 155000);
            SchemeColor outline = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2, colorTransform);
            format.Stroke = new Pen(outline, 2.57217836380005f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.ThinThin;
            format.Stroke.MiterLimit = 83.989501953125000;
            format.Stroke.LineJoin = LineJoin.Miter;

            ColorTransform[] colorTransforms1 = new ColorTransform[2];
            colorTransforms1[0] = new ColorTransform(ColorTransformType.Tint, 10000);
            colorTransforms1[1] = new ColorTransform(ColorTransformType.SaturationModulation, 155000);
            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
            startColor.Transforms = colorTransforms1;

            ColorTransform[] colorTransforms2 = new ColorTransform[2];
            colorTransforms2[0] = new ColorTransform(ColorTransformType.Tint, 30000);
            colorTransforms2[1] = new ColorTransform(ColorTransformType.SaturationModulation, 155000);
            SchemeColor midleColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
            midleColor.Transforms = colorTransforms2;

            ColorTransform[] colorTransforms3 = new ColorTransform[2];
            colorTransforms3[0] = new ColorTransform(ColorTransformType.Tint, 73000);
            colorTransforms3[1] = new ColorTransform(ColorTransformType.SaturationModulation, 155000);
            SchemeColor endColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
            endColor.Transforms = colorTransforms3;

            GradientBrush gradientBrush = new GradientBrush();
            gradientBrush.GradientStops = new SchemeGradientStop[3];
            gradientBrush.GradientStops[0] = new SchemeGradientStop(startColor, 10000);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(midleColor, 60000);
            gradientBrush.GradientStops[2] = new SchemeGradientStop(endColor, 100000);
            gradientBrush.Angle = 90;
            format.Fill = gradientBrush;
            format.Effects.Clear();

            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 117;
            effect.Distance = 4;
            effect.Radius = 4;
            effect.RotateWithShape = true;
            effect.Alignment = RectAlignment.TopLeft;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 35000);
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 15: Accent1 stroke with a tint and miter join, two-stop vertical Accent1
        /// gradient fill, and one glow whose Accent1 colour has saturation and alpha transforms;
        /// the effect is added after the list is cleared.
        /// </summary>
        static TextFormat CreateTextEffect16(ref TextFormat format)
        {
            SchemeColor outline = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            outline.Transform = new ColorTransform(ColorTransformType.Tint, 10000);
            format.Stroke = new Pen(outline, 1.2f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            format.Stroke.MiterLimit = 83.989501953125000;
            format.Stroke.LineJoin = LineJoin.Miter;

            ColorTransform[] colorTransforms1 = new ColorTransform[3];
            colorTransforms1[0] = new ColorTransform(ColorTransformType.Tint, 83000);
            colorTransforms1[1] = new ColorTransform(ColorTransformType.Shade, 100000);
            colorTransforms1[2] = new ColorTransform(ColorTransformType.SaturationModulation, 200000);
            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            startColor.Transforms = colorTransforms1;

            ColorTransform[] colorTransforms2 = new ColorTransform[3];
            colorTransforms2[0] = new ColorTransform(ColorTransformType.Tint, 100000);
            colorTransforms2[1] = new ColorTransform(ColorTransformType.Shade, 50000);
            colorTransforms2[2] = new ColorTransform(ColorTransformType.SaturationModulation, 150000);
            SchemeColor endColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            endColor.Transforms = colorTransforms2;

            GradientBrush gradientBrush = new GradientBrush();
            gradientBrush.GradientStops = new SchemeGradientStop[2];
            gradientBrush.GradientStops[0] = new SchemeGradientStop(startColor, 10000);
            gradientBrush.GradientStops[1] = new SchemeGradientStop(endColor, 75000);
            gradientBrush.Angle = 90;
            format.Fill = gradientBrush;
            format.Effects.Clear();

            GlowEffect effect = new GlowEffect();
            effect.Radius = 4.776902887139108;
            SchemeColor shadowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            ColorTransform[] colorTransforms3 = new ColorTransform[2];
            colorTransforms3[0] = new ColorTransform(ColorTransformType.SaturationModulation, 220000);
            colorTransforms3[1] = new ColorTransform(ColorTransformType.Alpha, 35000);
            shadowcolor.Transforms = colorTransforms3;
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 16: the stroke is a default Pen with only its width set, the fill is a
        /// three-stop vertical Accent6 gradient, and one inner shadow in black with alpha is added.
        /// </summary>
        static TextFormat CreateTextEffect17(ref TextFormat format)
        {
            format.Stroke = new Pen();
            format.Stroke.Width = 0.2f;
            ColorTransform[] colorTransforms1 = new ColorTransform[2];
            colorTransforms1[0] = new ColorTransform(ColorTransformType.Shade, 20000);
            colorTransforms1[1] = new ColorTransform(ColorTransformType.SaturationModulation, 200000);
            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
            startColor.Transforms = colorTransforms1;

            ColorTransform[] colorTransforms2 = new ColorTransform[3];
            colorTransforms2[0] = new ColorTransform(ColorTransformType.Tint, 90000);
            colorTransforms2[1] = new ColorTransform(ColorTransformType.Shade, 89000);
            colorTransforms2[2] = new ColorTransform(ColorTransformType.SaturationModulation, 220000);
            SchemeColor midleColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
            midleColor.Transforms = colorTransforms2;

            ColorTransform[] colorTransforms3 = new ColorTransform[2];
            colorTransforms3[0] = new ColorTransform(ColorTransformType.Tint, 12000);
            colorTransforms3[1] = new ColorTransform(ColorTransformType.SaturationModulation, 255000);
            SchemeColor endColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
            endColor.Transforms = colorTransforms3;

            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[3];
            brush.GradientStops[0] = new SchemeGradientStop(startColor, 0);
            brush.GradientStops[1] = new SchemeGradientStop(midleColor, 78000);
            brush.GradientStops[2] = new SchemeGradientStop(endColor, 100000);
            brush.Angle = 90;
            format.Fill = brush;
            format.Effects.Clear();
            InnerShadowEffect effect = new InnerShadowEffect();
            effect.Direction = 90;
            effect.Distance = 4.533333333333333;
            effect.Radius = 7;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 65000);
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 17: ARGB stroke with a tint and miter join, five-stop vertical gradient
        /// fill from ARGB colours with tint, shade and saturation, rotating with the shape, and one
        /// outer shadow at zero direction and distance with a plain black colour and no transform.
        /// </summary>
        static TextFormat CreateTextEffect18(ref TextFormat format)
        {
            SchemeColor outline = SchemeColor.CreateArgbColor(255, 255, 255);
            outline.Transform = new ColorTransform(ColorTransformType.Tint, 10000);
            format.Stroke = new Pen(outline, 1.86666667461395f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            format.Stroke.MiterLimit = 83.989501953125000;
            format.Stroke.LineJoin = LineJoin.Miter;

            ColorTransform[] colorTransforms1 = new ColorTransform[3];
            colorTransforms1[0] = new ColorTransform(ColorTransformType.Tint, 92000);
            colorTransforms1[1] = new ColorTransform(ColorTransformType.Shade, 100000);
            colorTransforms1[2] = new ColorTransform(ColorTransformType.SaturationModulation, 150000);
            SchemeColor startcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            startcolor.Transforms = colorTransforms1;

            ColorTransform[] colorTransforms2 = new ColorTransform[3];
            colorTransforms2[0] = new ColorTransform(ColorTransformType.Tint, 89000);
            colorTransforms2[1] = new ColorTransform(ColorTransformType.Shade, 90000);
            colorTransforms2[2] = new ColorTransform(ColorTransformType.SaturationModulation, 150000);
            SchemeColor startColor1 = SchemeColor.CreateArgbColor(0, 0, 0);
            startColor1.Transforms = colorTransforms2;

            ColorTransform[] colorTransforms3 = new ColorTransform[3];
            colorTransforms3[0] = new ColorTransform(ColorTransformType.Tint, 100000);
            colorTransforms3[1] = new ColorTransform(ColorTransformType.Shade, 75000);
            colorTransforms3[2] = new ColorTransform(ColorTransformType.SaturationModulation, 150000);
            SchemeColor midle1Color = SchemeColor.CreateArgbColor(0, 0, 0);
            midle1Color.Transforms = colorTransforms3;

            ColorTransform[] colorTransforms4 = new ColorTransform[2];
            colorTransforms4[0] = new ColorTransform(ColorTransformType.Shade, 47000);
            colorTransforms4[1] = new ColorTransform(ColorTransformType.SaturationModulation, 150000);
            SchemeColor midle2Color = SchemeColor.CreateArgbColor(0, 0, 0);
            midle2Color.Transforms = colorTransforms4;

            ColorTransform[] colorTransforms5 = new ColorTransform[2];
            colorTransforms5[0] = new ColorTransform(ColorTransformType.Shade, 39000);
            colorTransforms5[1] = new ColorTransform(ColorTransformType.SaturationModulation, 150000);
            SchemeColor endColor = SchemeColor.CreateArgbColor(0, 0, 0);
            endColor.Transforms = colorTransforms5;

            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[5];
            brush.GradientStops[0] = new SchemeGradientStop(startcolor, 0);
            brush.GradientStops[1] = new SchemeGradientStop(startColor1, 49000);
            brush.GradientStops[2] = new SchemeGradientStop(midle1Color, 50000);
            brush.GradientStops[3] = new SchemeGradientStop(midle2Color, 95000);
            brush.GradientStops[4] = new SchemeGradientStop(endColor, 100000);
            brush.Angle = 90;
            brush.RotateWithShape = true;
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 00;
            effect.Distance = 00;
            effect.Radius = 5;
            effect.RotateWithShape = false;
            effect.Alignment = RectAlignment.TopLeft;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 18: Accent1 stroke with a tint and miter join, two-stop vertical Accent1
        /// gradient fill, and one outer shadow in black with alpha.
        /// </summary>
        static TextFormat CreateTextEffect19(ref TextFormat format)
        {
            SchemeColor outline = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            outline.Transform = new ColorTransform(ColorTransformType.Tint, 3000);
            format.Stroke = new Pen(outline, 1.86666667461395f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            format.Stroke.MiterLimit = 83.989501953125000;
            format.Stroke.LineJoin = LineJoin.Miter;

            ColorTransform[] colorTransforms2 = new ColorTransform[2];
            colorTransforms2[0] = new ColorTransform(ColorTransformType.Tint, 63000);
            colorTransforms2[1] = new ColorTransform(ColorTransformType.Saturation, 105000);
            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            startColor.Transforms = colorTransforms2;

            ColorTransform[] colorTransforms3 = new ColorTransform[2];
            colorTransforms3[0] = new ColorTransform(ColorTransformType.Shade, 50000);
            colorTransforms3[1] = new ColorTransform(ColorTransformType.SaturationModulation, 100000);
            SchemeColor endColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            endColor.Transforms = colorTransforms3;

            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[2];
            brush.GradientStops[0] = new SchemeGradientStop(startColor, 10000);
            brush.GradientStops[1] = new SchemeGradientStop(endColor, 90000);
            brush.Angle = 90;
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Alignment = RectAlignment.TopLeft;
            effect.Direction = 90;
            effect.Distance = 5.333333333333333;
            effect.Radius = 6;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 33000);

            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 19: Accent4 stroke with shade and saturation and a miter limit of 0,
        /// four-stop vertical Accent4 gradient fill, and a reflection effect instead of a shadow.
        /// </summary>
        static TextFormat CreateTextEffect20(ref TextFormat format)
        {

            SchemeColor outline = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            outline.Transforms = new ColorTransform[2];
            outline.Transforms[0] = new ColorTransform(ColorTransformType.Shade, 50000);
            outline.Transforms[1] = new ColorTransform(ColorTransformType.SaturationModulation, 120000);
            format.Stroke = new Pen(outline, 0.944881916046143f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            format.Stroke.MiterLimit = 0;

            ColorTransform[] colorTransforms1 = new ColorTransform[2];
            colorTransforms1[0] = new ColorTransform(ColorTransformType.Shade, 20000);
            colorTransforms1[1] = new ColorTransform(ColorTransformType.SaturationModulation, 245000);
            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            startColor.Transforms = colorTransforms1;

            SchemeColor midleColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            midleColor.Transform = new ColorTransform(ColorTransformType.SaturationModulation, 255000);

            ColorTransform[] colorTransforms2 = new ColorTransform[2];
            colorTransforms2[0] = new ColorTransform(ColorTransformType.Shade, 85000);
            colorTransforms2[1] = new ColorTransform(ColorTransformType.SaturationModulation, 255000);
            SchemeColor midle1Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            midle1Color.Transforms = colorTransforms2;

            ColorTransform[] colorTransforms3 = new ColorTransform[2];
            colorTransforms3[0] = new ColorTransform(ColorTransformType.Shade, 20000);
            colorTransforms3[1] = new ColorTransform(ColorTransformType.SaturationModulation, 245000);
            SchemeColor endcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            endcolor.Transforms = colorTransforms3;

            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[4];
            brush.GradientStops[0] = new SchemeGradientStop(startColor, 0);
            brush.GradientStops[1] = new SchemeGradientStop(midleColor, 43000);
            brush.GradientStops[2] = new SchemeGradientStop(midle1Color, 48000);
            brush.GradientStops[3] = new SchemeGradientStop(endcolor, 100000);
            brush.Angle = 90;
            format.Fill = brush;
            format.Effects.Clear();
            // Reflection settings set start and end alpha, their positions, unit horizontal
            // scaling, negative vertical scaling and a small distance and radius; all of these
            // take part in the Equals comparison used for matching.
            ReflectionEffect effect = new ReflectionEffect();
            effect.Direction = 90;
            effect.Alignment = RectAlignment.BottomLeft;
            effect.RotateWithShape = false;
            effect.VerticalSkew = 00;
            effect.Distance = 0.10498687664041995;
            effect.EndAlphaPosition = 0.45;
            effect.HorizontalScalingFactor = 1;
            effect.StartAlpha = 0.28;
            effect.StartAlphaPosition = 0;
            effect.VerticalScalingFactor = -1;
            effect.Radius = 1.3333333333333333;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 20: the stroke starts from Pen.NoPen and then has width, dash, line style
        /// and miter limit set, the fill is a solid ARGB colour, and one outer shadow in black with
        /// alpha follows.
        /// </summary>
        static TextFormat CreateTextEffect21(ref TextFormat format)
        {
            format.Stroke = Pen.NoPen;
            format.Stroke.Width = (float)1.2;
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            format.Stroke.MiterLimit = 00;
            SchemeColor fillcolor = SchemeColor.CreateArgbColor(248, 248, 248);
            format.Fill = new SolidColorBrush(fillcolor);
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 00;
            effect.Alignment = RectAlignment.TopLeft;
            effect.RotateWithShape = false;
            effect.Distance = 00;
            effect.Radius = 3;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 43000);
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 21: stroke from Pen.NoPen with width and style set, solid fill from
        /// Background1 with a shade, and no effects.
        /// </summary>
        static TextFormat CreateTextEffect22(ref TextFormat format)
        {
            format.Stroke = Pen.NoPen;
            format.Stroke.Width = (float)5.33333349227905;
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            format.Stroke.MiterLimit = 00;
            SchemeColor fillcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Background1);
            fillcolor.Transform = new ColorTransform(ColorTransformType.Shade, 50000);
            format.Fill = new SolidColorBrush(fillcolor);
            format.Effects.Clear();
            return format;
        }

        /// <summary>
        /// Preset index 22: stroke from Pen.NoPen as in index 20, three-stop vertical Accent2
        /// gradient fill, and one outer shadow in black with alpha.
        /// </summary>
        static TextFormat CreateTextEffect23(ref TextFormat format)
        {
            format.Stroke = Pen.NoPen;
            format.Stroke.Width = (float)1.2;
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            format.Stroke.MiterLimit = 00;

            ColorTransform[] colorTransform = new ColorTransform[2];
            colorTransform[0] = new ColorTransform(ColorTransformType.Tint, 70000);
            colorTransform[1] = new ColorTransform(ColorTransformType.SaturationModulation, 245000);
            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
            startColor.Transforms = colorTransform;

            ColorTransform[] colorTransforms = new ColorTransform[3];
            colorTransforms[0] = new ColorTransform(ColorTransformType.Tint, 90000);
            colorTransforms[1] = new ColorTransform(ColorTransformType.Shade, 60000);
            colorTransforms[2] = new ColorTransform(ColorTransformType.SaturationModulation, 240000);
            SchemeColor midleColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
            midleColor.Transforms = colorTransforms;

            ColorTransform[] colorTransforms1 = new ColorTransform[3];
            colorTransforms1[0] = new ColorTransform(ColorTransformType.Tint, 100000);
            colorTransforms1[1] = new ColorTransform(ColorTransformType.Shade, 50000);
            colorTransforms1[2] = new ColorTransform(ColorTransformType.SaturationModulation, 240000);
            SchemeColor endColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
            endColor.Transforms = colorTransforms1;

            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[3];
            brush.GradientStops[0] = new SchemeGradientStop(startColor, 00);
            brush.GradientStops[1] = new SchemeGradientStop(midleColor, 75000);
            brush.GradientStops[2] = new SchemeGradientStop(endColor, 100000);
            brush.Angle = 90;
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 91;
            effect.Alignment = RectAlignment.TopLeft;
            effect.Distance = 4.094488188976378;
            effect.Radius = 5;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 38000);

            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 23: default Pen with zero width, solid Accent3 fill and no effects; it
        /// differs from index 34 in fill colour only for matching purposes, since Bold is not
        /// compared.
        /// </summary>
        static TextFormat CreateTextEffect24(ref TextFormat format)
        {
            format.Stroke = new Pen();
            format.Stroke.Width = 00;
            format.Fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent3));
            format.Effects.Clear();
            return format;
        }

        /// <summary>
        /// Preset index 24: default Pen with zero width, solid Accent1 fill, then two effects in
        /// order, an outer shadow followed by a reflection. EffectsEquals compares by position, so
        /// text must hold these two effects in this same order to match.
        /// </summary>
        static TextFormat CreateTextEffect25(ref TextFormat format)
        {
            format.Stroke = new Pen();
            format.Stroke.Width = 00;
            format.Fill = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1));
            format.Effects.Clear();

            OuterShadowEffect effect1 = new OuterShadowEffect();
            effect1.Direction = 90;
            effect1.Alignment = RectAlignment.TopLeft;
            effect1.RotateWithShape = false;
            effect1.Distance = 1.3333333333333333;
            effect1.Radius = 2;
            ColorTransform[] colorTransform1 = new ColorTransform[2];
            colorTransform1[0] = new ColorTransform(ColorTransformType.SaturationModulation, 130000);
            colorTransform1[1] = new ColorTransform(ColorTransformType.Alpha, 60000);
            SchemeColor color1 = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1, colorTransform1);
            effect1.Color = color1;
            format.Effects.Add(effect1);

            ReflectionEffect effect2 = new ReflectionEffect();
            effect2.Direction = 90;
            effect2.Alignment = RectAlignment.BottomLeft;
            effect2.RotateWithShape = false;
            effect2.VerticalScalingFactor = -1;
            effect2.VerticalSkew = 00;
            effect2.Distance = 0.05249343832020997;
            effect2.EndAlphaPosition = 0.48;
            effect2.StartAlphaPosition = 00;
            effect2.StartAlpha = 0.55;
            effect2.Radius = 1.0498687664041995;
            effect2.HorizontalScalingFactor = 1;
            effect2.HorizontalSkew = 00;

            format.Effects.Add(effect2);
            return format;
        }

        /// <summary>
        /// Preset index 25: default Pen with zero width, solid Accent5 fill with tint and
        /// saturation, and no effects.
        /// </summary>
        static TextFormat CreateTextEffect26(ref TextFormat format)
        {
            format.Stroke = new Pen();
            format.Stroke.Width = 00;
            SchemeColor lineColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);
            lineColor.Transforms = new ColorTransform[2];
            lineColor.Transforms[0] = new ColorTransform(ColorTransformType.Tint, 50000);
            lineColor.Transforms[1] = new ColorTransform(ColorTransformType.SaturationModulation, 180000);
            format.Fill = new SolidColorBrush(lineColor);
            format.Effects.Clear();
            return format;
        }

        /// <summary>
        /// Preset index 26: default Pen with only its width set, five-stop vertical Accent6
        /// gradient fill whose outer stops mirror each other, and one outer shadow in black with
        /// alpha.
        /// </summary>
        static TextFormat CreateTextEffect27(ref TextFormat format)
        {
            format.Stroke = new Pen();
            format.Stroke.Width = (float)1.2;
            ColorTransform[] colorTransforms1 = new ColorTransform[2];
            colorTransforms1[0] = new ColorTransform(ColorTransformType.Tint, 90000);
            colorTransforms1[1] = new ColorTransform(ColorTransformType.SaturationModulation, 120000);
            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
            startColor.Transforms = colorTransforms1;

            ColorTransform[] colorTransforms2 = new ColorTransform[2];
            colorTransforms2[0] = new ColorTransform(ColorTransformType.Tint, 93000);
            colorTransforms2[1] = new ColorTransform(ColorTransformType.SaturationModulation, 120000);
            SchemeColor midle1Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
            midle1Color.Transforms = colorTransforms2;

            ColorTransform[] colorTransforms3 = new ColorTransform[2];
            colorTransforms3[0] = new ColorTransform(ColorTransformType.Shade, 89000);
            colorTransforms3[1] = new ColorTransform(ColorTransformType.SaturationModulation, 110000);
            SchemeColor midle2Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
            midle2Color.Transforms = colorTransforms3;

            ColorTransform[] colorTransforms4 = new ColorTransform[2];
            colorTransforms4[0] = new ColorTransform(ColorTransformType.Tint, 93000);
            colorTransforms4[1] = new ColorTransform(ColorTransformType.SaturationModulation, 120000);
            SchemeColor midle3Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
            midle3Color.Transforms = colorTransforms4;

            ColorTransform[] colorTransforms5 = new ColorTransform[2];
            colorTransforms5[0] = new ColorTransform(ColorTransformType.Tint, 90000);
            colorTransforms5[1] = new ColorTransform(ColorTransformType.SaturationModulation, 120000);
            SchemeColor endColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent6);
            endColor.Transforms = colorTransforms5;

            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[5];
            brush.GradientStops[0] = new SchemeGradientStop(startColor, 00);
            brush.GradientStops[1] = new SchemeGradientStop(midle1Color, 25000);
            brush.GradientStops[2] = new SchemeGradientStop(midle2Color, 50000);
            brush.GradientStops[3] = new SchemeGradientStop(midle3Color, 75000);
            brush.GradientStops[4] = new SchemeGradientStop(endColor, 100000);
            brush.Angle = 90;
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 84;
            effect.Alignment = RectAlignment.TopLeft;
            effect.Distance = 4.199475065616798;
            effect.Radius = 8;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 30000);

            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 27: default Pen with width set, two-stop vertical Accent2 gradient fill,
        /// and one outer shadow in black with alpha; the variable named lineColor is used as the
        /// first gradient stop, not for the stroke.
        /// </summary>
        static TextFormat CreateTextEffect28(ref TextFormat format)
        {
            format.Stroke = new Pen();
            format.Stroke.Width = (float)1.2;
            SchemeColor lineColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
            lineColor.Transform = new ColorTransform(ColorTransformType.SaturationModulation, 155000);

            ColorTransform[] colorTransforms1 = new ColorTransform[2];
            colorTransforms1[0] = new ColorTransform(ColorTransformType.Shade, 45000);
            colorTransforms1[1] = new ColorTransform(ColorTransformType.SaturationModulation, 165000);
            SchemeColor midle1Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
            midle1Color.Transforms = colorTransforms1;

            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[2];
            brush.GradientStops[0] = new SchemeGradientStop(lineColor, 25000);
            brush.GradientStops[1] = new SchemeGradientStop(midle1Color, 100000);
            brush.Angle = 90;
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 90;
            effect.Alignment = RectAlignment.TopLeft;
            effect.Distance = 5.333333333333333;
            effect.Radius = 8;
            effect.RotateWithShape = false;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 65000);

            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 28: default Pen with zero width and solid dash, five-stop vertical Accent4
        /// gradient fill whose three middle stops share the same transforms, and one outer shadow
        /// whose colour is Accent4 with three transforms.
        /// </summary>
        static TextFormat CreateTextEffect29(ref TextFormat format)
        {
            format.Stroke = new Pen();
            format.Stroke.Width = 00;
            format.Stroke.DashStyle = DashStyle.Solid;
            ColorTransform[] colorTransforms1 = new ColorTransform[2];
            colorTransforms1[0] = new ColorTransform(ColorTransformType.Tint, 70000);
            colorTransforms1[1] = new ColorTransform(ColorTransformType.SaturationModulation, 200000);
            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            startColor.Transforms = colorTransforms1;

            ColorTransform[] colorTransforms2 = new ColorTransform[2];
            colorTransforms2[0] = new ColorTransform(ColorTransformType.Tint, 90000);
            colorTransforms2[1] = new ColorTransform(ColorTransformType.SaturationModulation, 130000);
            SchemeColor midle1Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            midle1Color.Transforms = colorTransforms2;

            ColorTransform[] colorTransforms3 = new ColorTransform[2];
            colorTransforms3[0] = new ColorTransform(ColorTransformType.Tint, 90000);
            colorTransforms3[1] = new ColorTransform(ColorTransformType.SaturationModulation, 130000);
            SchemeColor midle2Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            midle2Color.Transforms = colorTransforms3;

            ColorTransform[] colorTransforms4 = new ColorTransform[2];
            colorTransforms4[0] = new ColorTransform(ColorTransformType.Tint, 90000);
            colorTransforms4[1] = new ColorTransform(ColorTransformType.SaturationModulation, 130000);
            SchemeColor midle3Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            midle3Color.Transforms = colorTransforms4;

            ColorTransform[] colorTransforms5 = new ColorTransform[2];
            colorTransforms5[0] = new ColorTransform(ColorTransformType.Tint, 70000);
            colorTransforms5[1] = new ColorTransform(ColorTransformType.SaturationModulation, 200000);
            SchemeColor endColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            endColor.Transforms = colorTransforms5;

            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[5];
            brush.GradientStops[0] = new SchemeGradientStop(startColor, 00);
            brush.GradientStops[1] = new SchemeGradientStop(midle1Color, 40000);
            brush.GradientStops[2] = new SchemeGradientStop(midle2Color, 50000);
            brush.GradientStops[3] = new SchemeGradientStop(midle3Color, 68000);
            brush.GradientStops[4] = new SchemeGradientStop(endColor, 100000);
            brush.Angle = 90;
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 84;
            effect.Alignment = RectAlignment.TopLeft;
            effect.Distance = 5.333333333333333;
            effect.Radius = 9;
            SchemeColor shadowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            shadowcolor.Transforms = new ColorTransform[3];
            shadowcolor.Transforms[0] = new ColorTransform(ColorTransformType.Tint, 80000);
            shadowcolor.Transforms[1] = new ColorTransform(ColorTransformType.SaturationModulation, 250000);
            shadowcolor.Transforms[2] = new ColorTransform(ColorTransformType.Alpha, 45000);

            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 29: default Pen with zero width, five-stop vertical Accent1 gradient fill,
        /// and a reflection effect whose alignment is Bottom rather than the BottomLeft used by the
        /// other reflection presets.
        /// </summary>
        static TextFormat CreateTextEffect30(ref TextFormat format)
        {
            format.Stroke = new Pen();
            format.Stroke.Width = 00;
            ColorTransform[] colorTransforms1 = new ColorTransform[3];
            colorTransforms1[0] = new ColorTransform(ColorTransformType.Tint, 75000);
            colorTransforms1[1] = new ColorTransform(ColorTransformType.Shade, 75000);
            colorTransforms1[2] = new ColorTransform(ColorTransformType.SaturationModulation, 170000);
            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            startColor.Transforms = colorTransforms1;

            ColorTransform[] colorTransforms2 = new ColorTransform[3];
            colorTransforms2[0] = new ColorTransform(ColorTransformType.Tint, 88000);
            colorTransforms2[1] = new ColorTransform(ColorTransformType.Shade, 65000);
            colorTransforms2[2] = new ColorTransform(ColorTransformType.SaturationModulation, 172000);
            SchemeColor midle1Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            midle1Color.Transforms = colorTransforms2;

            ColorTransform[] colorTransforms3 = new ColorTransform[2];
            colorTransforms3[0] = new ColorTransform(ColorTransformType.Shade, 65000);
            colorTransforms3[1] = new ColorTransform(ColorTransformType.SaturationModulation, 130000);
            SchemeColor midle2Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            midle2Color.Transforms = colorTransforms3;

            ColorTransform[] colorTransforms4 = new ColorTransform[2];
            colorTransforms4[0] = new ColorTransform(ColorTransformType.Shade, 50000);
            colorTransforms4[1] = new ColorTransform(ColorTransformType.SaturationModulation, 120000);
            SchemeColor midle3Color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            midle3Color.Transforms = colorTransforms4;

            ColorTransform[] colorTransforms5 = new ColorTransform[2];
            colorTransforms5[0] = new ColorTransform(ColorTransformType.Shade, 48000);
            colorTransforms5[1] = new ColorTransform(ColorTransformType.SaturationModulation, 120000);
            SchemeColor endColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            endColor.Transforms = colorTransforms5;

            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[5];
            brush.GradientStops[0] = new SchemeGradientStop(startColor, 00);
            brush.GradientStops[1] = new SchemeGradientStop(midle1Color, 49000);
            brush.GradientStops[2] = new SchemeGradientStop(midle2Color, 50000);
            brush.GradientStops[3] = new SchemeGradientStop(midle3Color, 92000);
            brush.GradientStops[4] = new SchemeGradientStop(endColor, 100000);
            brush.Angle = 90;
            format.Fill = brush;
            format.Effects.Clear();
            ReflectionEffect effect = new ReflectionEffect();
            effect.RotateWithShape = false;
            effect.Direction = 90;
            effect.Alignment = RectAlignment.Bottom;
            effect.Distance = 0.5249343832020997;
            effect.EndAlphaPosition = 0.5;
            effect.StartAlphaPosition = 00;
            effect.StartAlpha = 0.5;
            effect.VerticalScalingFactor = -1;
            effect.HorizontalScalingFactor = 1;
            effect.HorizontalSkew = 00;
            effect.VerticalSkew = 00;
            effect.Radius = 1.3333333333333333;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 30: from here to index 49 each preset also sets Bold, so applying one
        /// changes the text weight; this one sets it false. Default Pen with zero width, solid
        /// Text1 fill, and one outer shadow whose colour is theme Dark1 with alpha.
        /// </summary>
        static TextFormat CreateTextEffect31(ref TextFormat format)
        {
            format.Bold = false;
            format.Stroke = new Pen();
            format.Stroke.Width = 00;
            SolidColorBrush brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Text1));
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.RotateWithShape = false;
            effect.Direction = 45;
            effect.Alignment = RectAlignment.TopLeft;
            effect.Distance = 2;
            effect.Radius = 4;
            SchemeColor shadowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 40000);
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 31: not bold, default Pen with zero width, solid Accent1 fill, and one
        /// centre-aligned outer shadow whose colour comes from the four-argument ARGB call with an
        /// alpha transform.
        /// </summary>
        static TextFormat CreateTextEffect32(ref TextFormat format)
        {
            format.Bold = false;
            format.Stroke = new Pen();
            format.Stroke.Width = 00;
            SolidColorBrush brush = new SolidColorBrush(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1));
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.RotateWithShape = false;
            effect.Direction = 90;
            effect.Alignment = RectAlignment.Center;
            effect.Distance = 2.6666666666666665;
            effect.Radius = 4;

            SchemeColor setColour = SchemeColor.CreateArgbColor(110, 116, 122, 255);
            setColour.Transform = new ColorTransform(ColorTransformType.Alpha, 43000);
            effect.Color = setColour;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 32: bold, stroke in Accent2, solid Accent2 fill with luminance modulation
        /// and offset, and no effects.
        /// </summary>
        static TextFormat CreateTextEffect33(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2), 2.33333325386047f);
            SchemeColor color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
            ColorTransform[] colors = new ColorTransform[2];
            colors[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 40000);
            colors[1] = new ColorTransform(ColorTransformType.LuminanceOffset, 60000);
            color.Transforms = colors;
            SolidColorBrush brush = new SolidColorBrush(color);
            format.Fill = brush;
            format.Effects.Clear();
            return format;
        }

        /// <summary>
        /// Preset index 33: bold, Accent5 stroke, solid fill from an ARGB colour, and one outer
        /// shadow in black with alpha.
        /// </summary>
        static TextFormat CreateTextEffect34(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5), 1.06666672229766f);
            SchemeColor color = SchemeColor.CreateArgbColor(255, 255, 255);
            SolidColorBrush brush = new SolidColorBrush(color);
            format.Fill = brush;
            format.Effects.Clear();
            SchemeColor color1 = SchemeColor.CreateArgbColor(00, 00, 00);
            color1.Transform = new ColorTransform(ColorTransformType.Alpha, 30000);
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Alignment = RectAlignment.TopLeft;
            effect.RotateWithShape = false;
            effect.Distance = 2.4;
            effect.Direction = 90;
            effect.Radius = 4;
            effect.Color = color1;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 34: bold, default Pen with zero width, solid Accent4 fill and no effects.
        /// </summary>
        static TextFormat CreateTextEffect35(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = new Pen();
            format.Stroke.Width = 00;
            SchemeColor color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            SolidColorBrush brush = new SolidColorBrush(color);
            format.Fill = brush;
            format.Effects.Clear();
            return format;
        }

        /// <summary>
        /// Preset index 35: not bold, default Pen with zero width, a two-stop vertical gradient
        /// fill from two four-argument ARGB colours, and no effects.
        /// </summary>
        static TextFormat CreateTextEffect36(ref TextFormat format)
        {
            format.Bold = false;
            format.Stroke = new Pen();
            format.Stroke.Width = 00;
            SchemeColor startColor = SchemeColor.CreateArgbColor(83, 87, 92, 255);
            SchemeColor endColor = SchemeColor.CreateArgbColor(197, 199, 202, 255);
            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[2];
            brush.GradientStops[0] = new SchemeGradientStop(startColor, 21000);
            brush.GradientStops[1] = new SchemeGradientStop(endColor, 88000);
            brush.Angle = 90;
            format.Fill = brush;
            format.Effects.Clear();
            return format;
        }

        /// <summary>
        /// Preset index 36: not bold, default Pen with zero width, three-stop vertical Accent5
        /// gradient fill with luminance transforms, and one reflection that sets more fields than
        /// the other reflection presets, including end alpha, fade direction and visibility.
        /// </summary>
        static TextFormat CreateTextEffect37(ref TextFormat format)
        {
            format.Bold = false;
            format.Stroke = new Pen();
            format.Stroke.Width = 00;

            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);
            startColor.Transform = new ColorTransform(ColorTransformType.LuminanceModulation, 50000);
            SchemeColor midleColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);

            ColorTransform[] colorTransforms2 = new ColorTransform[2];
            colorTransforms2[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 60000);
            colorTransforms2[1] = new ColorTransform(ColorTransformType.LuminanceOffset, 40000);
            SchemeColor endColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);
            endColor.Transforms = colorTransforms2;

            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[3];
            brush.GradientStops[0] = new SchemeGradientStop(startColor, 00);
            brush.GradientStops[1] = new SchemeGradientStop(midleColor, 50000);
            brush.GradientStops[2] = new SchemeGradientStop(endColor, 100000);
            brush.Angle = 90;
            format.Fill = brush;

            format.Effects.Clear();
            ReflectionEffect effect = new ReflectionEffect();
            effect.Alignment = RectAlignment.BottomLeft;
            effect.Direction = 90;
            effect.Distance = 00;
            effect.EndAlpha = 0.003;
            effect.EndAlphaPosition = 0.355;
            effect.FadeDirection = 00;
            effect.HorizontalScalingFactor = 1;
            effect.HorizontalSkew = 00;
            effect.Radius = 0.6666666666666666;
            effect.RotateWithShape = false;
            effect.StartAlpha = 0.53;
            effect.StartAlphaPosition = 0;
            effect.VerticalScalingFactor = -0.9;
            effect.VerticalSkew = 00;
            effect.Visible = true;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 37: bold, Accent4 stroke, three-stop vertical Accent4 gradient fill with
        /// luminance transforms, and no effects.
        /// </summary>
        static TextFormat CreateTextEffect38(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4), 1.33333337306976f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor startColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            SchemeColor midleColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            midleColor.Transforms = new ColorTransform[2];
            midleColor.Transforms[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 60000);
            midleColor.Transforms[1] = new ColorTransform(ColorTransformType.LuminanceOffset, 40000);
            SchemeColor endColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent4);
            endColor.Transforms = new ColorTransform[2];
            endColor.Transforms[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 20000);
            endColor.Transforms[1] = new ColorTransform(ColorTransformType.LuminanceOffset, 80000);

            GradientBrush brush = new GradientBrush();
            brush.GradientStops = new SchemeGradientStop[3];
            brush.GradientStops[0] = new SchemeGradientStop(startColor, 00);
            brush.GradientStops[1] = new SchemeGradientStop(midleColor, 4000);
            brush.GradientStops[2] = new SchemeGradientStop(endColor, 87000);
            brush.Angle = 90;
            format.Fill = brush;

            format.Effects.Clear();
            return format;
        }

        /// <summary>
        /// Preset index 38: bold, Accent1 stroke, solid fill from a four-argument ARGB colour with
        /// a tint, and one glow in Accent1 with alpha.
        /// </summary>
        static TextFormat CreateTextEffect39(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1), 1f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor color = SchemeColor.CreateArgbColor(112, 173, 71, 255);
            color.Transform = new ColorTransform(ColorTransformType.Tint, 1000);
            SolidColorBrush brush = new SolidColorBrush(color);
            format.Fill = brush;
            format.Effects.Clear();
            GlowEffect effect = new GlowEffect();
            effect.Radius = 4;
            SchemeColor color1 = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            color1.Transform = new ColorTransform(ColorTransformType.Alpha, 40000);
            effect.Color = color1;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 39: bold, stroke taken from Pen.NoPen with nothing else set, solid Accent3
        /// fill, and no effects.
        /// </summary>
        static TextFormat CreateTextEffect40(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = Pen.NoPen;
            SchemeColor color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent3);
            SolidColorBrush brush = new SolidColorBrush(color);
            format.Fill = brush;
            format.Effects.Clear();
            return format;
        }

        /// <summary>
        /// Preset index 40: bold, Background1 stroke, solid Text1 fill, and one outer shadow whose
        /// colour is Background1 with luminance modulation.
        /// </summary>
        static TextFormat CreateTextEffect41(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1), 1);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor color = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1);
            SolidColorBrush brush = new SolidColorBrush(color);
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 45;
            effect.Alignment = RectAlignment.TopLeft;
            effect.RotateWithShape = false;
            effect.Distance = 4;
            effect.Radius = 1;

            SchemeColor shadowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Background1);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.LuminanceModulation, 50000);
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 41: bold, Background1 stroke, solid Text1 fill with luminance transforms,
        /// and one bottom-left aligned outer shadow with zero radius in plain Accent5.
        /// </summary>
        static TextFormat CreateTextEffect42(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1), 1.41333329677582f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;

            ColorTransform[] colors = new ColorTransform[2];
            colors[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 85000);
            colors[1] = new ColorTransform(ColorTransformType.LuminanceOffset, 15000);

            SchemeColor color = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1);
            color.Transforms = colors;
            SolidColorBrush brush = new SolidColorBrush(color);
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 45;
            effect.Alignment = RectAlignment.BottomLeft;
            effect.RotateWithShape = false;
            effect.Distance = 4;
            effect.Radius = 0;
            SchemeColor shadowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 42: bold, Background1 stroke, solid Accent5 fill, and one outer shadow
        /// whose colour is Accent5 with luminance modulation and offset.
        /// </summary>
        static TextFormat CreateTextEffect43(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Background1), 1);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);
            SolidColorBrush brush = new SolidColorBrush(color);
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 45;
            effect.Alignment = RectAlignment.TopLeft;
            effect.RotateWithShape = false;
            effect.Distance = 4;
            effect.Radius = 1;
            ColorTransform[] colors = new ColorTransform[2];
            colors[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 60000);
            colors[1] = new ColorTransform(ColorTransformType.LuminanceOffset, 40000);
            SchemeColor shadowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);
            shadowcolor.Transforms = colors;
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 43: bold, thin Accent2 stroke, solid ARGB fill, and one outer shadow with
        /// zero radius in plain Accent2.
        /// </summary>
        static TextFormat CreateTextEffect44(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = new Pen(SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2), 0.69291341304779f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor color = SchemeColor.CreateArgbColor(255, 255, 255);
            SolidColorBrush brush = new SolidColorBrush(color);
            format.Fill = brush;
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 45;
            effect.Alignment = RectAlignment.TopLeft;
            effect.RotateWithShape = false;
            effect.Distance = 4;
            effect.Radius = 00;
            SchemeColor shadowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent2);
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 44: bold, default Pen with zero width, solid Background2 fill, and one
        /// inner shadow in black with alpha.
        /// </summary>
        static TextFormat CreateTextEffect45(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = new Pen();
            format.Stroke.Width = 00;
            SchemeColor fillcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Background2);
            format.Fill = new SolidColorBrush(fillcolor);
            format.Effects.Clear();
            InnerShadowEffect effect = new InnerShadowEffect();
            effect.Direction = 225;
            effect.Distance = 5.333333333333333;
            effect.Radius = 6.666666666666667;
            SchemeColor shadowcolor = SchemeColor.CreateArgbColor(0, 0, 0);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.Alpha, 50000);
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 45: bold, default Pen with zero width, a pattern fill built from Text1 and
        /// Background1 variants, and one outer shadow whose Dark1 colour has luminance and alpha
        /// transforms.
        /// </summary>
        static TextFormat CreateTextEffect46(ref TextFormat format)
        {
            format.Bold = true;
            format.Stroke = new Pen();
            format.Stroke.Width = 00;
            SchemeColor color1 = SchemeColor.CreateThemeColor(SchemeThemeColors.Background1);
            color1.Transform = new ColorTransform(ColorTransformType.LuminanceModulation, 50000);
            SchemeColor color2 = SchemeColor.CreateThemeColor(SchemeThemeColors.Text1);
            color2.Transforms = new ColorTransform[2];
            color2.Transforms[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 75000);
            color2.Transforms[1] = new ColorTransform(ColorTransformType.LuminanceOffset, 25000);
            format.Fill = new PatternBrush(PatternType.DarkUpwardDiagonal, color2, color1);
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 45;
            effect.Distance = 2;
            effect.Alignment = RectAlignment.TopLeft;
            effect.Radius = 4;
            effect.RotateWithShape = false;
            ColorTransform[] colors = new ColorTransform[2];
            colors[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 50000);
            colors[1] = new ColorTransform(ColorTransformType.Alpha, 40000);
            SchemeColor shadowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Dark1);
            shadowcolor.Transforms = colors;
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 46: bold, Accent3 stroke with luminance modulation, a pattern fill from two
        /// Accent3 variants, and one inner shadow that sets only radius and colour, leaving its
        /// other properties at their defaults.
        /// </summary>
        static TextFormat CreateTextEffect47(ref TextFormat format)
        {
            format.Bold = true;
            SchemeColor outlineColor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent3);
            outlineColor.Transform = new ColorTransform(ColorTransformType.LuminanceModulation, 50000);
            format.Stroke = new Pen(outlineColor, 1.33333337306976f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor color1 = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent3);
            SchemeColor color2 = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent3);
            color2.Transforms = new ColorTransform[2];
            color2.Transforms[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 40000);
            color2.Transforms[1] = new ColorTransform(ColorTransformType.LuminanceOffset, 60000);
            format.Fill = new PatternBrush(PatternType.NarrowHorizontal, color2, color1);
            format.Effects.Clear();
            InnerShadowEffect effect = new InnerShadowEffect();
            effect.Radius = 18.666666666666668;
            SchemeColor shadowcolor = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent3);
            shadowcolor.Transform = new ColorTransform(ColorTransformType.LuminanceModulation, 50000);
            effect.Color = shadowcolor;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 47: bold, Accent1 stroke, a pattern fill from two Accent1 variants, and one
        /// bottom-left aligned outer shadow with zero radius in plain Accent1.
        /// </summary>
        static TextFormat CreateTextEffect48(ref TextFormat format)
        {
            format.Bold = true;
            SchemeColor color1 = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            format.Stroke = new Pen(color1, 1.33333337306976f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor color2 = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            SchemeColor color3 = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            color3.Transforms = new ColorTransform[2];
            color3.Transforms[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 20000);
            color3.Transforms[1] = new ColorTransform(ColorTransformType.LuminanceOffset, 80000);
            format.Fill = new PatternBrush(PatternType.Percent50, color3, color2);
            format.Effects.Clear();
            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Radius = 0;
            effect.Direction = 44;
            effect.Alignment = RectAlignment.BottomLeft;
            effect.RotateWithShape = false;
            effect.Distance = 4;
            SchemeColor color = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent1);
            effect.Color = color;
            format.Effects.Add(effect);
            return format;
        }

        /// <summary>
        /// Preset index 48: bold, Accent5 stroke, a pattern fill from an Accent5 variant and
        /// Background1, and no effects.
        /// </summary>
        static TextFormat CreateTextEffect49(ref TextFormat format)
        {
            format.Bold = true;
            SchemeColor color1 = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);
            format.Stroke = new Pen(color1, 1.33333337306976f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor color2 = SchemeColor.CreateThemeColor(SchemeThemeColors.Accent5);
            color2.Transforms = new ColorTransform[2];
            color2.Transforms[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 60000);
            color2.Transforms[1] = new ColorTransform(ColorTransformType.LuminanceOffset, 40000);
            SchemeColor color3 = SchemeColor.CreateThemeColor(SchemeThemeColors.Background1);
            format.Fill = new PatternBrush(PatternType.LightDownwardDiagonal, color3, color2);
            format.Effects.Clear();
            return format;
        }

        /// <summary>
        /// Preset index 49, the last case CreatePreset can reach: bold, Text2 stroke with luminance
        /// modulation, a pattern fill from two Text2 variants, and one bottom-left aligned outer
        /// shadow with zero radius whose Text2 colour carries the same luminance modulation as the
        /// stroke.
        /// </summary>
        static TextFormat CreateTextEffect50(ref TextFormat format)
        {
            format.Bold = true;
            SchemeColor color1 = SchemeColor.CreateThemeColor(SchemeThemeColors.Text2);
            color1.Transform = new ColorTransform(ColorTransformType.LuminanceModulation, 75000);
            format.Stroke = new Pen(color1, 1.33333337306976f);
            format.Stroke.DashStyle = DashStyle.Solid;
            format.Stroke.Style = LineStyle.Single;
            SchemeColor color2 = SchemeColor.CreateThemeColor(SchemeThemeColors.Text2);
            SchemeColor color3 = SchemeColor.CreateThemeColor(SchemeThemeColors.Text2);
            color3.Transforms = new ColorTransform[2];
            color3.Transforms[0] = new ColorTransform(ColorTransformType.LuminanceModulation, 20000);
            color3.Transforms[1] = new ColorTransform(ColorTransformType.LuminanceOffset, 80000);
            format.Fill = new PatternBrush(PatternType.DarkUpwardDiagonal, color3, color2);
            format.Effects.Clear();

            OuterShadowEffect effect = new OuterShadowEffect();
            effect.Direction = 44;
            effect.Distance = 4;
            effect.Radius = 0;
            effect.RotateWithShape = false;
            effect.Alignment = RectAlignment.BottomLeft;

            SchemeColor color = SchemeColor.CreateThemeColor(SchemeThemeColors.Text2);
            color.Transform = new ColorTransform(ColorTransformType.LuminanceModulation, 75000);
            effect.Color = color;
            format.Effects.Add(effect);

            return format;
        }

        private void ToggleVerticalText()
        {
        }
        #endregion Method

    }
}
