using GrapeCity.Documents.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents an OMath element.
    /// </summary>
    public class OMathElement : ContentObject, IBrowsable<OMathElement>
    {
        /// <summary>
        /// Delimiters, equation arrays and matrix rows may hold a math element directly as a
        /// parent, as AllowedParentTypes returns this list; other structures create their
        /// elements without this check.
        /// </summary>
        static readonly Type[] ContainerTypes = new Type[]
        {
            typeof(OMathDelimiter),
            typeof(OMathEquationArray),
            typeof(OMathMatrixRow)
        };

        /// <summary>
        /// Null means no override was set, so RelativeSize falls back to DefaultRelativeSize and
        /// Clone copies nothing; a stored value always lies within the Min to Max range checked by
        /// the setter.
        /// </summary>
        int? _relativeSize;

        /// <summary>
        /// The size settings are fixed for the element's lifetime; structures pass
        /// canChangeRelativeSize and defaultRelativeSize when they create their children, for
        /// example a limit uses true and -1.
        /// </summary>
        internal OMathElement(Body parent, OMathElementType type, bool canChangeRelativeSize = false, int defaultRelativeSize = 0)
            : base(parent)
        {
            ElementType = type;
            CanChangeRelativeSize = canChangeRelativeSize;
            DefaultRelativeSize = defaultRelativeSize;
        }

        /// <summary>
        /// Gets the previous element.
        /// </summary>
        public OMathElement Previous => ParentBody.findPreviousContentByDoubleLinkedList<OMathElement>(Start, null, MarkerType.Start);

        /// <summary>
        /// Gets the next element.
        /// </summary>
        public OMathElement Next => ParentBody.findNextContentByDoubleLinkedList<OMathElement>(Start, null, MarkerType.Start);

        /// <summary>
        /// Gets a value indicating the type of the element.
        /// </summary>
        public OMathElementType ElementType { get; }

        /// <summary>
        /// Gets the math equation that this element belongs to.
        /// </summary>
        public OMath ParentOMath => FindAncestor<OMath>();

        /// <summary>
        /// Gets the math structure that this element belongs to.
        /// </summary>
        public OMathStruct ParentStruct => FindAncestorOfKind(ContentKind.Structure) as OMathStruct;

        /// <summary>
        /// Gets the math element that this element belongs to.
        /// </summary>
        public OMathElement ParentElement => FindAncestor<OMathElement>();

        /// <summary>
        /// Returns the row that contains the element, or null if the element is not a cell.
        /// </summary>
        public OMathMatrixRow Row
        {
            get
            {
                // Only matrix cells have a row as their direct parent content, so every other
                // element returns null here.
                return ParentContent as OMathMatrixRow;
            }
        }

        /// <summary>
        /// Returns the column that contains the element, or null if the element is not a cell.
        /// </summary>
        public OMathMatrixColumn Column
        {
            get
            {
                // The column is found by the cell's position in its row, so it relies on the row's
                // cells and the matrix columns being kept in the same order.
                if (!(ParentContent is OMathMatrixRow row))
                    return null;
                // Index starts at -1 and is incremented before the comparison, so the first cell
                // is compared with index 0.
                int index = -1;
                var matrix = row.ParentMatrix;
                foreach (OMathElement cell in row.Cells)
                {
                    index++;
                    // If the row has more cells than the matrix has columns, a trailing cell finds
                    // no column and the getter returns null instead of throwing.
                    if (cell == this && matrix.Columns.Count > index)
                        return matrix.Columns[index];
                }
                return null;
            }
        }

        /// <summary>
        /// <para>Gets the default size relative to the parent conatiner structure,
        /// measured in half-points. Zero indicates default size.</para>
        /// <para>Always zero if not applicable.</para>
        /// </summary>
        public int DefaultRelativeSize { get; }

        /// <summary>
        /// Gets a value indicating whether the <see cref="RelativeSize"/> property
        /// can be changed.
        /// </summary>
        public bool CanChangeRelativeSize { get; }

        /// <summary>
        /// Gets the maximum possible value of the <see cref="RelativeSize"/> property.
        /// </summary>
        public int MaxRelativeSize => CanChangeRelativeSize ? DefaultRelativeSize + 2 : DefaultRelativeSize;

        /// <summary>
        /// Gets the minimum possible value of the <see cref="RelativeSize"/> property.
        /// </summary>
        public int MinRelativeSize => CanChangeRelativeSize ? DefaultRelativeSize - 2 : DefaultRelativeSize;

        /// <summary>
        /// <para>Gets or sets the size relative to the parent conatiner structure,
        /// measured in half-points.</para>
        /// <para>When not applicable, <see cref="DefaultRelativeSize"/> ise used.</para>
        /// </summary>
        public int RelativeSize
        {
            get
            {
                if (_relativeSize.HasValue)
                    return _relativeSize.Value;
                return DefaultRelativeSize;
            }
            set
            {
                // The flag is checked before the range, so a fixed-size element always rejects any
                // assignment, even one equal to its default.
                if (!CanChangeRelativeSize)
                    throw new ArgumentException(
                        LocalizedMessages.FormatMessage(LocalizedMessages.Message132, nameof(CanChangeRelativeSize), null, nameof(RelativeSize)));
                if (value < MinRelativeSize || value > MaxRelativeSize)
                    throw new ArgumentOutOfRangeException(
                        LocalizedMessages.FormatMessage(LocalizedMessages.Message032, nameof(MinRelativeSize), nameof(MaxRelativeSize), nameof(RelativeSize)));
                // Assigning the default value still counts as an override, so
                // HasRelativeSizeOverride becomes true and Clone carries the value across.
                _relativeSize = value;
            }
        }

        /// <summary>
        /// Removes this element from all collections in the document except for 
        /// <see cref="OMathElementCollection"/> of the parent math equation.
        /// </summary>
        /// <exception cref="InvalidOperationException">Thrown when attempted to delete 
        /// an element other than <see cref="OMathElementType.Item"/>.</exception>
        public override void Delete()
        {
            // Structural parts such as a numerator, limit or cell would leave their owning
            // structure incomplete if deleted, so only free-standing items may be deleted.
            if (ElementType != OMathElementType.Item)
                throw new InvalidOperationException(LocalizedMessages.Message133);
            base.Delete();
        }

        #region Add methods

        /// <summary>
        /// Adds a simple field to this <see cref="OMathElement"/>.
        /// </summary>
        /// <param name="code">The field code.</param>
        /// <returns>The <see cref="SimpleField"/> object added.</returns>
        public SimpleField AddSimpleField(string code)
        {
            // Every Add helper below goes through GetRange(), so new content lands inside this
            // element's range and never outside it.
            return GetRange().SimpleFields.Add(code);
        }

        /// <summary>
        /// Adds a simple field with a specific result text or picture to this <see cref="OMathElement"/>.
        /// </summary>
        /// <param name="code">The field code.</param>
        /// <param name="result">The result to display. This value can be either a string or a
        /// <see cref="Picture"/> to insert.</param>
        /// <returns>The <see cref="SimpleField"/> object added.</returns>
        public SimpleField AddSimpleField(string code, string result)
        {
            return GetRange().SimpleFields.Add(code, result);
        }

        /// <summary>
        /// Adds a hyperlink to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The <see cref="Hyperlink"/> object that was added.</returns>
        public Hyperlink AddHyperlink()
        {
            return GetRange().Hyperlinks.Add();
        }

        /// <summary>
        /// Adds a hyperlink that points to a bookmark to this <see cref="OMathElement"/>.
        /// </summary>
        /// <param name="anchor">The name of the bookmark to link to. Use null to insert an empty hyperlink.</param>
        /// <param name="text">The text that the hyperlink will display.</param>
        /// <param name="screenTip">The text that will appear in a window when the mouse pointer hovers over the hyperlink.</param>
        /// <param name="target">
        /// The file or URL that the hyperlink points to. If the hyperlink address is specified as a location in the document,
        /// for example, as BookmarkName, then the <see cref="Hyperlink.Address" /> will be empty and the destination will
        /// be stored in the <see cref="Hyperlink.Anchor" /> property. If the destination is a file or Web page, the destination
        /// is stored in the <see cref="Hyperlink.Address" /> property, and the <see cref="Hyperlink.Anchor" /> property will be empty.
        /// </param>
        /// <returns>The <see cref="Hyperlink"/> object that was added.</returns>
        public Hyperlink AddHyperlink(string anchor, string text, string screenTip = null, string target = null)
        {
            return GetRange().Hyperlinks.Add(anchor, text, screenTip, target);
        }

        /// <summary>
        /// Adds a hyperlink that points to a bookmark to this <see cref="OMathElement"/>.
        /// </summary>
        /// <param name="address">The file or URL that the hyperlink points to.</param>
        /// <param name="anchor">The location in the file to link to.</param>
        /// <param name="text">The text that the hyperlink will display.</param>
        /// <param name="screenTip">The text that will appear in a window when the mouse pointer hovers over the hyperlink.</param>
        /// <param name="target">
        /// The file or URL that the hyperlink points to. If the hyperlink address is specified as a location in the document,
        /// for example, as BookmarkName, then the <see cref="Hyperlink.Address" /> will be empty and the destination will
        /// be stored in the <see cref="Hyperlink.Anchor" /> property. If the destination is a file or Web page, the destination
        /// is stored in the <see cref="Hyperlink.Address" /> property, and the <see cref="Hyperlink.Anchor" /> property will be empty.
        /// </param>
        /// <returns>The <see cref="Hyperlink"/> object that was added.</returns>
        public Hyperlink AddHyperlink(Uri address, string anchor, string text, string screenTip = null, string target = null)
        {
            return GetRange().Hyperlinks.Add(address, anchor, text, screenTip, target);
        }

        /// <summary>
        /// Adds an empty run to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added run.</returns>
        public Run AddRun() => GetRange().Runs.Add();

        /// <summary>
        /// Adds text to this <see cref="OMathElement"/>.
        /// </summary>
        /// <param name="text">The text to add.</param>
        /// <returns>The added run.</returns>
        public Run AddRun(string text) => GetRange().Runs.Add(text);

        /// <summary>
        /// Adds an empty run and applies the specified style to it.
        /// </summary>
        /// <param name="style">The <see cref="Style"/> to be applied to the added <see cref="Run"/>.</param>
        /// <returns>The added run.</returns>
        public Run AddRun(Style style) => GetRange().Runs.Add(style);

        /// <summary>
        /// Inserts text and applies the specified style to it.
        /// </summary>
        /// <param name="text">The text to add.</param>
        /// <param name="style">The <see cref="Style"/> to be applied to the added <see cref="Run"/>.</param>
        /// <returns>The added run.</returns>
        public Run AddRun(string text, Style style) => GetRange().Runs.Add(text, style);

        /// <summary>
        /// Initializes a new range on the <see cref="OMathElement" /> collapsed at the end, and inserts a footnote element into it.
        /// </summary>
        /// <param name="text">The text of the footnote.</param>
        /// <returns>A <see cref="Footnote" /> element representing the added footnote.</returns>
        public Footnote AddFootnote(string text = null) => GetRange().Footnotes.Add(text);
        /// <summary>
        /// Initializes a new range on the <see cref="OMathElement" /> collapsed at the end and inserts a footnote element into it.
        /// </summary>
        /// <param name="text">The text of the footnote.</param>
        /// <param name="reference">The reference number of the footnote.</param>
        /// <returns>A <see cref="Footnote" /> element representing the added footnote.</returns>
        public Footnote AddFootnote(string text, string reference) => GetRange().Footnotes.Add(text, reference);

        /// <summary>
        /// Initializes a new range on the <see cref="OMathElement" /> collapsed at the end  and inserts a footnote element into it.
        /// </summary>
        /// <param name="text">The text of the footnote.</param>
        /// <param name="referenceCharacter">The character to be used as a reference of the footnote. This is a unicode character, for example '\uf0e1'.</param>
        /// <param name="referenceFontName">Specifies the font to be applied to the footnote reference. The font should exist on the end user's machine.</param>
        /// <returns>A <see cref="Footnote" /> element representing the added footnote.</returns>
        public Footnote AddFootnote(string text, char referenceCharacter, string referenceFontName) => GetRange().Footnotes.Add(text, referenceCharacter, referenceFontName);

        /// <summary>
        /// Initializes a new range on the <see cref="OMathElement" /> collapsed at the end and inserts an end note element into it.
        /// </summary>
        /// <param name="text">The text of the end note.</param>
        /// <returns>A <see cref="Endnote" /> Endnote element representing the added end note.</returns>
        public Endnote AddEndnote(string text = null) => GetRange().Endnotes.Add(text);

        /// <summary>
        /// Initializes a new range on the <see cref="OMathElement" /> collapsed at the end and inserts an end note element into it.
        /// </summary>
        /// <param name="text">The text of the end note.</param>
        /// <param name="reference">The text to be used as a reference of the end note.</param>
        /// <returns>A <see cref="Endnote" /> Endnote element representing the added end note.</returns>
        public Endnote AddEndnote(string text, string reference) => GetRange().Endnotes.Add(text, reference);

        /// <summary>
        /// Initializes a new range on the <see cref="OMathElement" /> collapsed at the end and inserts an end note element into it.
        /// </summary>
        /// <param name="text">The text of the end note.</param>
        /// <param name="referenceCharacter">The character to be used as a reference of the end note. This is a unicode character, for example '\uf0e1'.</param>
        /// <param name="referenceFontName">Specifies the font to be applied to the end note reference. The font should exist on the end user's machine.</param>
        /// <returns>A <see cref="Endnote" /> Endnote element representing the added end note.</returns>
        public Endnote AddEndnote(string text, char referenceCharacter, string referenceFontName) 
            => GetRange().Endnotes.Add(text, referenceCharacter, referenceFontName);

        /// <summary>
        /// Adds a Word complex field.
        /// </summary>
        /// <param name="code">Specifies the field code.</param>
        /// <returns>A <see cref="ComplexField" /> representing the added complex field.</returns>
        public ComplexField AddComplexField(string code) => GetRange().ComplexFields.Add(code, null);

        /// <summary>
        /// Adds a Word complex field.
        /// </summary>
        /// <param name="code">Specifies the field code.</param>
        /// <param name="result">Specifies result text of the field. Use null to create a field without a result text.</param>
        /// <returns>A <see cref="ComplexField" /> representing the added complex field.</returns>
        public ComplexField AddComplexField(string code, string result) => GetRange().ComplexFields.Add(code, result);

        /// <summary>
        /// Adds a content control to this <see cref="OMathElement"/>.
        /// </summary>
        /// <param name="type">Specifies the type of the content control.</param>
        /// <param name="fillContent"><para>Set to true to add a table with two rows and a single column to the content control.
        /// Set to false to add a single paragraph to the content control.</para>
        /// <para>This parameter is ignored if the type is not <see cref="ContentControlType.BlockContent"/>
        /// or <see cref="ContentControlType.GroupContent"/>.</para></param>
        /// <returns>A <see cref="ContentControl"/> representing the created content control.</returns>
        /// <exception cref="ArgumentException">Thrown when the specified type requires a later version of Word.</exception>
        public ContentControl AddContentControl(ContentControlType type, bool fillContent = true)
        {
            return GetRange().ContentControls.Add(type, fillContent);
        }

        /// <summary>
        /// Adds an accent math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added accent.</returns>
        public OMathAccent AddAccent() => GetRange().OMathStructs.AddAccent();

        /// <summary>
        /// Adds a bar math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added bar.</returns>
        public OMathBar AddBar() => GetRange().OMathStructs.AddBar();

        /// <summary>
        /// Adds a border box math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added border box.</returns>
        public OMathBorderBox AddBorderBox() => GetRange().OMathStructs.AddBorderBox();

        /// <summary>
        /// Adds a box math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added box.</returns>
        public OMathBox AddBox() => GetRange().OMathStructs.AddBox();

        /// <summary>
        /// Adds a delimiter math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added delimiter.</returns>
        public OMathDelimiter AddDelimiter() => GetRange().OMathStructs.AddDelimiter();

        /// <summary>
        /// Adds an equation array math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added equation array.</returns>
        public OMathEquationArray AddEquationArray() => GetRange().OMathStructs.AddEquationArray();

        /// <summary>
        /// Adds a fraction math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added fraction.</returns>
        public OMathFraction AddFraction() => GetRange().OMathStructs.AddFraction();

        /// <summary>
        /// Adds a function math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added function.</returns>
        public OMathFunction AddFunction() => GetRange().OMathStructs.AddFunction();

        /// <summary>
        /// Adds a group character math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added group character.</returns>
        public OMathGroupCharacter AddGroupCharacter() => GetRange().OMathStructs.AddGroupCharacter();

        /// <summary>
        /// Adds a lower limit math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added lower limit.</returns>
        public OMathLimitLower AddLimitLower() => GetRange().OMathStructs.AddLimitLower();

        /// <summary>
        /// Adds an upper limit math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added upper limit.</returns>
        public OMathLimitUpper AddLimitUpper() => GetRange().OMathStructs.AddLimitUpper();

        /// <summary>
        /// Adds a matrix to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added matrix.</returns>
        public OMathMatrix AddMatrix() => GetRange().OMathStructs.AddMatrix();

        /// <summary>
        /// Adds an n-ary math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added n-ary.</returns>
        public OMathNary AddNary() => GetRange().OMathStructs.AddNary();

        /// <summary>
        /// Adds a phantom math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added phantom.</returns>
        public OMathPhantom AddPhantom() => GetRange().OMathStructs.AddPhantom();

        /// <summary>
        /// Adds a pre-sub-superscript math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added pre-sub-superscript.</returns>
        public OMathPreSubSuperscript AddPreSubSuperscript() => GetRange().OMathStructs.AddPreSubSuperscript();

        /// <summary>
        /// Adds a radical math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added radical.</returns>
        public OMathRadical AddRadical() => GetRange().OMathStructs.AddRadical();

        /// <summary>
        /// Adds a subscript math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added subscript.</returns>
        public OMathSubscript AddSubscript() => GetRange().OMathStructs.AddSubscript();

        /// <summary>
        /// Adds a sub-superscript math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added sub-superscript.</returns>
        public OMathSubSuperscript AddSubSuperscript() => GetRange().OMathStructs.AddSubSuperscript();

        /// <summary>
        /// Adds a superscript math structure to this <see cref="OMathElement"/>.
        /// </summary>
        /// <returns>The added superscript.</returns>
        public OMathSuperscript AddSuperscript() => GetRange().OMathStructs.AddSuperscript();

        #region Add with parameters

        /// <summary>
        /// Adds an accent math structure to this <see cref="OMathElement"/>, and applies the specified
        /// base text and accent character.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <param name="character">A string containing a unicode character of the accent. When set to null,
        /// the default value of ̂ U+0302 (COMBINING CIRCUMFLEX ACCENT) is used.</param>
        /// <returns>The added accent.</returns>
        public OMathAccent AddAccent(string baseText, string character = null)
            => GetRange().OMathStructs.AddAccent(baseText, character);

        /// <summary>
        /// Adds a bar math structure to this <see cref="OMathElement"/>, and applies the specified
        /// base text.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <returns>The added bar.</returns>
        public OMathBar AddBar(string baseText)
            => GetRange().OMathStructs.AddBar(baseText);

        /// <summary>
        /// Adds a border box math structure to this <see cref="OMathElement"/>, and applies the specified
        /// base text.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <returns>The added border box.</returns>
        public OMathBorderBox AddBorderBox(string baseText)
            => GetRange().OMathStructs.AddBorderBox(baseText);

        /// <summary>
        /// Adds a box math structure to this <see cref="OMathElement"/>, and applies the specified
        /// base text.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <returns>The added box.</returns>
        public OMathBox AddBox(string baseText)
            => GetRange().OMathStructs.AddBox(baseText);

        /// <summary>
        /// Adds a delimiter math structure to this <see cref="OMathElement"/>, and applies the specified
        /// items' text, begin, end, and separator characters.
        /// </summary>
        /// <param name="itemsText">The text of the <see cref="OMathDelimiter.Items"/> array of elements.</param>
        /// <param name="beginCharacter">A string containing a unicode character that is displayed before the first
        /// <see cref="OMathDelimiter.Items"/> element. When set to null, the default value of ( U+0028 (LEFT PARENTHESIS)
        /// is used.</param>
        /// <param name="endCharacter">A string containing a unicode character that is displayed after the last
        /// <see cref="OMathDelimiter.Items"/> element. When set to null, the default value of ) U+0029 (RIGHT PARENTHESIS)
        /// is used.</param>
        /// <param name="separatorCharacter">A string containing a unicode character that is displayed between successive
        /// <see cref="OMathDelimiter.Items"/> elements. When set to null, the default value of | U+007C (VERTICAL LINE)
        /// is used.</param>
        /// <returns>The added delimiter.</returns>
        public OMathDelimiter AddDelimiter(string[] itemsText, string beginCharacter = null,
            string endCharacter = null, string separatorCharacter = null)
            => GetRange().OMathStructs.AddDelimiter(itemsText, beginCharacter, endCharacter, separatorCharacter);

        /// <summary>
        /// Adds an equation array math structure to this <see cref="OMathElement"/>, with the items of the array
        /// containing the specified text.
        /// </summary>
        /// <param name="itemsText">The text of the <see cref="OMathEquationArray.Items"/> array of elements.</param>
        /// <returns>The added equation array.</returns>
        public OMathEquationArray AddEquationArray(string[] itemsText)
            => GetRange().OMathStructs.AddEquationArray(itemsText);

        /// <summary>
        /// Adds a fraction math structure to this <see cref="OMathElement"/>, and applies the specified
        /// numerator text, denominator text, and fraction type.
        /// </summary>
        /// <param name="numeratorText">The text of the numerator.</param>
        /// <param name="denominatorText">The text of the denominator.</param>
        /// <param name="fractionType">The value of the <see cref="OMathFraction.FractionType"/> propery.</param>
        /// <returns>The added fraction.</returns>
        public OMathFraction AddFraction(string numeratorText, string denominatorText, OMathFractionType? fractionType)
            => GetRange().OMathStructs.AddFraction(numeratorText, denominatorText, fractionType);

        /// <summary>
        /// Adds a function math structure to this <see cref="OMathElement"/>, and applies the specified
        /// name and argument texts.
        /// </summary>
        /// <param name="nameText">The text of the name.</param>
        /// <param name="argumentText">The text of the argument.</param>
        /// <returns>The added function.</returns>
        public OMathFunction AddFunction(string nameText, string argumentText)
            => GetRange().OMathStructs.AddFunction(nameText, argumentText);

        /// <summary>
        /// Adds a group character math structure to this <see cref="OMathElement"/>, and applies the specified
        /// base text and character.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <param name="character">A string containing a unicode character of the group character. When set to null,
        /// the default value of ⏟ U+23DF (BOTTOM CURLY BRACKET) is used.</param>
        /// <returns>The added group character.</returns>
        public OMathGroupCharacter AddGroupCharacter(string baseText, string character = null)
            => GetRange().OMathStructs.AddGroupCharacter(baseText, character);

        /// <summary>
        /// Adds a lower limit math structure to this <see cref="OMathElement"/>, and applies the specified
        /// base and limit texts.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <param name="limitText">The text of the limit.</param>
        /// <returns>The added lower limit.</returns>
        public OMathLimitLower AddLimitLower(string baseText, string limitText)
            => GetRange().OMathStructs.AddLimitLower(baseText, limitText);

        /// <summary>
        /// Adds an upper limit math structure to this <see cref="OMathElement"/>, and applies the specified
        /// base and limit texts.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <param name="limitText">The text of the limit.</param>
        /// <returns>The added upper limit.</returns>
        public OMathLimitUpper AddLimitUpper(string baseText, string limitText)
            => GetRange().OMathStructs.AddLimitUpper(baseText, limitText);

        /// <summary>
        /// Adds a matrix to this <see cref="OMathElement"/>, with the specified number of rows and columns.
        /// </summary>
        /// <param name="rows">The number of rows.</param>
        /// <param name="columns">The number of columns.</param>
        /// <returns>The added matrix.</returns>
        public OMathMatrix AddMatrix(int rows, int columns)
            => GetRange().OMathStructs.AddMatrix(rows, columns);

        /// <summary>
        /// Adds a matrix to this <see cref="OMathElement"/>, with the specified number of rows and columns
        /// and the cells containing the specified text.
        /// </summary>
        /// <param name="cellsText">A two-dimensional array of strings containing the text of cells.</param>
        /// <returns>The added matrix.</returns>
        public OMathMatrix AddMatrix(string[,] cellsText)
            => GetRange().OMathStructs.AddMatrix(cellsText);

        /// <summary>
        /// Adds a matrix to this <see cref="OMathElement"/>, with the specified number of rows and columns
        /// and the cells containing the specified numeric values.
        /// </summary>
        /// <param name="cellsValue">A two-dimensional array of numbers containing the values of cells.
        /// Null entries are allowed to indicate empty matrix cells.</param>
        /// <returns>The added matrix.</returns>
        public OMathMatrix AddMatrix(int?[,] cellsValue)
            => GetRange().OMathStructs.AddMatrix(cellsValue);

        /// <summary>
        /// Adds an n-ary math structure to this <see cref="OMathElement"/>, and applies the specified
        /// base, subscript, and superscript texts.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <param name="subscriptText">The text of the subscript.</param>
        /// <param name="superscriptText">The text of the superscript.</param>
        /// <param name="character">A string containing a unicode character of the n-ary operation. When set to null,
        /// the default value of ∫ U+222B (INTEGRAL) is used.</param>
        /// <returns>The added n-ary.</returns>
        public OMathNary AddNary(string baseText, string subscriptText, string superscriptText, string character = null)
            => GetRange().OMathStructs.AddNary(baseText, subscriptText, superscriptText, character);

        /// <summary>
        /// Adds a phantom math structure to this <see cref="OMathElement"/>, and applies the specified
        /// argument text and smash option.
        /// </summary>
        /// <param name="argumentText">The text of the argument.</param>
        /// <param name="smash">true to smash; otherwise, false.</param>
        /// <returns>The added phantom.</returns>
        public OMathPhantom AddPhantom(string argumentText, bool smash)
            => GetRange().OMathStructs.AddPhantom(argumentText, smash);

        /// <summary>
        /// Adds a pre-sub-superscript math structure to this <see cref="OMathElement"/>, and applies
        /// the specified base, subscript, and superscript texts.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <param name="subscriptText">The text of the subscript.</param>
        /// <param name="superscriptText">The text of the superscript.</param>
        /// <returns>The added pre-sub-superscript.</returns>
        public OMathPreSubSuperscript AddPreSubSuperscript(string baseText, string subscriptText, string superscriptText)
            => GetRange().OMathStructs.AddPreSubSuperscript(baseText, subscriptText, superscriptText);

        /// <summary>
        /// Adds a radical math structure to this <see cref="OMathElement"/>, and applies the specified
        /// radican and degree texts.
        /// </summary>
        /// <param name="radicandText">The text of the radicand.</param>
        /// <param name="degreeText">The text of the degree.</param>
        /// <returns>The added radical.</returns>
        public OMathRadical AddRadical(string radicandText, string degreeText)
            => GetRange().OMathStructs.AddRadical(radicandText, degreeText);

        /// <summary>
        /// Adds a subscript math structure to this <see cref="OMathElement"/>, and applies the specified
        /// base and subscript texts.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <param name="subscriptText">The text of the subscript.</param>
        /// <returns>The added subscript.</returns>
        public OMathSubscript AddSubscript(string baseText, string subscriptText)
            => GetRange().OMathStructs.AddSubscript(baseText, subscriptText);

        /// <summary>
        /// Adds a sub-superscript math structure to this <see cref="OMathElement"/>, and applies the specified
        /// base, subscript, and superscript texts.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <param name="subscriptText">The text of the subscript.</param>
        /// <param name="superscriptText">The text of the superscript.</param>
        /// <returns>The added sub-superscript.</returns>
        public OMathSubSuperscript AddSubSuperscript(string baseText, string subscriptText, string superscriptText)
            => GetRange().OMathStructs.AddSubSuperscript(baseText, subscriptText, superscriptText);

        /// <summary>
        /// Adds a superscript math structure to this <see cref="OMathElement"/>, and applies the specified
        /// base and superscript texts.
        /// </summary>
        /// <param name="baseText">The text of the base.</param>
        /// <param name="superscriptText">The text of the superscript.</param>
        /// <returns>The added superscript.</returns>
        public OMathSuperscript AddSuperscript(string baseText, string superscriptText)
            => GetRange().OMathStructs.AddSuperscript(baseText, superscriptText);

        #endregion

        /// <summary>
        /// Adds a new math structure of the specified type to this <see cref="OMathElement"/>.
        /// </summary>
        /// <param name="type">The type of the math structure to be created.</param>
        /// <returns>The newly added math structure.</returns>
        public OMathStruct AddOMathStruct(OMathStructType type)
            => GetRange().OMathStructs.Add(type);

        #endregion Add Methods

        #region internal implementation

        /// <summary>
        /// Identifies this object as a math element, so ancestor lookups for a structure or
        /// equation walk past it.
        /// </summary>
        internal override ContentKind ContentKind => ContentKind.MathElement;

        internal override Type[] AllowedParentTypes => ContainerTypes;

        /// <summary>
        /// A math element cannot be split; Split2 hands back the same instance, so callers that
        /// split content keep this element whole.
        /// </summary>
        internal override bool IsSplittable => false;

        internal override ContentObject Split2() => this;

        /// <summary>
        /// The parent acts as a container for this element, matching the containing structure types
        /// listed above.
        /// </summary>
        internal override ContentCategory ParentRelation => ContentCategory.Container;

        internal override void Remove(bool inUpdate)
        {
            // Outside an update, removing a structural part only empties its content, so the
            // owning structure keeps all its required children.
            if (!inUpdate && ElementType != OMathElementType.Item)
            {
                GetRange().Clear();
                return;
            }
            // During an update, or for a plain item, the element itself is removed.
            base.Remove(inUpdate);
        }

        internal bool HasRelativeSizeOverride => _relativeSize != null;

        /// <summary>
        /// Only the element type, the size settings and any size override are copied here; the
        /// content inside the element is not copied by this method.
        /// </summary>
        internal override ContentObject Clone(Body body)
        {
            var e = new OMathElement(body, ElementType, CanChangeRelativeSize, DefaultRelativeSize);

            if (HasRelativeSizeOverride)
                e._relativeSize = _relativeSize.Value;

            return e;
        }

        /// <summary>
        /// Layout data is not copied by Clone, so a cloned element starts with none.
        /// </summary>
        AdjustValueCollection _layoutData;

        internal AdjustValueCollection LayoutData
        {
            get => _layoutData;
            set => _layoutData = value;
        }

        #endregion
    }
}
