using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;
namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a collection of office math structures.
    /// </summary>
    public class OMathStructCollection : ContentObjectCollection<OMathStruct>
    {
        internal OMathStructCollection(RangeBase range) : base(range)
        {
        }

        internal OMathStructCollection(RangeBase range, Func<ContentSource<OMathStruct>> createEnumerator) : base(range, createEnumerator)
        {
        }

        /// <summary>
        /// Adds an accent structure at the end of this range.
        /// </summary>
        /// <returns>The accent structure that is added.</returns>
        public OMathAccent AddAccent()
        {
            // Each parameterless Add overload inserts at the end and casts the result. The cast
            // cannot yield null, because Insert builds the concrete class for the requested type.
            return Add(OMathStructType.Accent) as OMathAccent;
        }

        /// <summary>
        /// Adds a bar structure at the end of this range.
        /// </summary>
        /// <returns>The bar structure that is added.</returns>
        public OMathBar AddBar()
        {
            return Add(OMathStructType.Bar) as OMathBar;
        }

        /// <summary>
        /// Adds a border structure at the end of this range.
        /// </summary>
        /// <returns>The border box structure that is added.</returns>
        public OMathBorderBox AddBorderBox()
        {
            return Add(OMathStructType.BorderBox) as OMathBorderBox;
        }

        /// <summary>
        /// Adds a box structure at the end of this range.
        /// </summary>
        /// <returns>The box structure that is added.</returns>
        public OMathBox AddBox()
        {
            return Add(OMathStructType.Box) as OMathBox;
        }

        /// <summary>
        /// Adds a delimiter structure at the end of this range.
        /// </summary>
        /// <returns>The delimiter structure that is added.</returns>
        public OMathDelimiter AddDelimiter()
        {
            return Add(OMathStructType.Delimiter) as OMathDelimiter;
        }

        /// <summary>
        /// Adds an equation array structure at the end of this range.
        /// </summary>
        /// <returns>The equation array structure that is added.</returns>
        public OMathEquationArray AddEquationArray()
        {
            return Add(OMathStructType.EquationArray) as OMathEquationArray;
        }

        /// <summary>
        /// Adds a fraction structure at the end of this range.
        /// </summary>
        /// <returns>The fraction structure that is added.</returns>
        public OMathFraction AddFraction()
        {
            return Add(OMathStructType.Fraction) as OMathFraction;
        }

        /// <summary>
        /// Adds a function structure at the end of this range.
        /// </summary>
        /// <returns>The function structure that is added.</returns>
        public OMathFunction AddFunction()
        {
            return Add(OMathStructType.Function) as OMathFunction;
        }

        /// <summary>
        /// Adds a group character structure at the end of this range.
        /// </summary>
        /// <returns>The group character structure that is added.</returns>
        public OMathGroupCharacter AddGroupCharacter()
        {
            return Add(OMathStructType.GroupCharacter) as OMathGroupCharacter;
        }

        /// <summary>
        /// Adds a limit lower structure at the end of this range.
        /// </summary>
        /// <returns>The limit lower structure that is added.</returns>
        public OMathLimitLower AddLimitLower()
        {
            return Add(OMathStructType.LimitLower) as OMathLimitLower;
        }

        /// <summary>
        /// Adds a limit upper structure at the end of this range.
        /// </summary>
        /// <returns> The limit upper structure that is added.</returns>
        public OMathLimitUpper AddLimitUpper()
        {
            return Add(OMathStructType.LimitUpper) as OMathLimitUpper;
        }

        /// <summary>
        /// Adds a matrix structure at the end of this range.
        /// </summary>
        /// <returns>The matrix structure that is added.</returns>
        public OMathMatrix AddMatrix()
        {
            return Add(OMathStructType.Matrix) as OMathMatrix;
        }

        /// <summary>
        /// Adds an nary structure at the end of this range.
        /// </summary>
        /// <returns>The nary structure that is added.</returns>
        public OMathNary AddNary()
        {
            return Add(OMathStructType.Nary) as OMathNary;
        }

        /// <summary>
        /// Adds a phantom structure at the end of this range.
        /// </summary>
        /// <returns>The phantom strucuture that is added.</returns>
        public OMathPhantom AddPhantom()
        {
            return Add(OMathStructType.Phantom) as OMathPhantom;
        }

        /// <summary>
        /// Adds a pre-sub-superscript structure at the end of this range.
        /// </summary>
        /// <returns>The pre-sub-superscript structure that is added.</returns>
        public OMathPreSubSuperscript AddPreSubSuperscript()
        {
            return Add(OMathStructType.PreSubSuperscript) as OMathPreSubSuperscript;
        }

        /// <summary>
        /// Adds a radical structure at the end of this range.
        /// </summary>
        /// <returns>The radical structure that is added.</returns>
        public OMathRadical AddRadical()
        {
            return Add(OMathStructType.Radical) as OMathRadical;
        }

        /// <summary>
        /// Adds a subscript structure at the end of this range.
        /// </summary>
        /// <returns>The subscript structure that is added.</returns>
        public OMathSubscript AddSubscript()
        {
            return Add(OMathStructType.Subscript) as OMathSubscript;
        }

        /// <summary>
        /// Adds a sub-superscript structure at the end of this range.
        /// </summary>
        /// <returns>The sub-superscript structure that is added.</returns>
        public OMathSubSuperscript AddSubSuperscript()
        {
            return Add(OMathStructType.SubSuperscript) as OMathSubSuperscript;
        }

        /// <summary>
        /// Adds a superscript structure at the end of this range.
        /// </summary>
        /// <returns>The superscript structure that is added.</returns>
        public OMathSuperscript AddSuperscript()
        {
            return Add(OMathStructType.Superscript) as OMathSuperscript;
        }

        /// <summary>
        /// Adds an accent structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="character">The accent character.</param>
        /// <returns>The accent structure that is added.</returns>
        public OMathAccent AddAccent(string baseText, string character = null)
        {
            // The text overloads insert at the end and delegate to the matching Insert overload,
            // so null handling is the same as there.
            return InsertAccent(baseText, character, InsertLocation.End);
        }

        /// <summary>
        /// Adds a bar structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <returns>The bar structure that is added.</returns>
        public OMathBar AddBar(string baseText)
        {
            return InsertBar(baseText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a border box structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <returns>The border box structure that is added.</returns>
        public OMathBorderBox AddBorderBox(string baseText)
        {
            return InsertBorderBox(baseText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a box structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <returns>The box structure that is added.</returns>
        public OMathBox AddBox(string baseText)
        {
            return InsertBox(baseText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a delimiter structure at the end of this range.
        /// </summary>
        /// <param name="itemsText">The array of object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="beginCharacter">The begin delimiter.</param>
        /// <param name="endCharacter">The end delimiter.</param>
        /// <param name="separatorCharacter">The separator delimiter.</param>
        /// <returns>The delimiter structure that is added.</returns>
        public OMathDelimiter AddDelimiter(string[] itemsText, string beginCharacter = null, string endCharacter = null, string separatorCharacter = null)
        {
            // Items are added in array order. The begin, end and separator characters are set only
            // when not null, so a null keeps the structure's default.
            return InsertDelimiter(itemsText, beginCharacter, endCharacter, separatorCharacter, InsertLocation.End);
        }

        /// <summary>
        /// Adds an equation array structure at the end of this range.
        /// </summary>
        /// <param name="itemsText">The array of object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <returns>The equation array structure that is added.</returns>
        public OMathEquationArray AddEquationArray(string[] itemsText)
        {
            return InsertEquationArray(itemsText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a fraction structure at the end of this range.
        /// </summary>
        /// <param name="numeratorText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="denominatorText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="fractionType">The OMath fraction type</param>
        /// <returns>The fraction structure that is added.</returns>
        public OMathFraction AddFraction(string numeratorText, string denominatorText, OMathFractionType? fractionType)
        {
            // A null fractionType keeps the fraction's default type.
            return InsertFraction(numeratorText, denominatorText, fractionType, InsertLocation.End);
        }

        /// <summary>
        /// Adds a function structrue at the end of this range.
        /// </summary>
        /// <param name="nameText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="argumentText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <returns>The function structure that is added.</returns>
        public OMathFunction AddFunction(string nameText, string argumentText)
        {
            return InsertFunction(nameText, argumentText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a group character structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="character">The group character.</param>
        /// <returns>The group character structure that is added.</returns>
        public OMathGroupCharacter AddGroupCharacter(string baseText, string character = null)
        {
            return InsertGroupCharacter(baseText, character, InsertLocation.End);
        }

        /// <summary>
        /// Adds a limit lower structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="limitText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <returns>The limit lower structure that is added.</returns>
        public OMathLimitLower AddLimitLower(string baseText, string limitText)
        {
            return InsertLimitLower(baseText, limitText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a limit upper structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="limitText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <returns>The limit upper structure that is added.</returns>
        public OMathLimitUpper AddLimitUpper(string baseText, string limitText)
        {
            return InsertLimitUpper(baseText, limitText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a matrix structure at the end of this range.
        /// </summary>
        /// <param name="rows">The matrix rows.</param>
        /// <param name="columns">The matrix columns.</param>
        /// <returns>The matrix structure that is added.</returns>
        public OMathMatrix AddMatrix(int rows, int columns)
        {
            // Adds the columns first and then the rows. A rows or columns value of zero or less
            // adds nothing in that direction.
            return InsertMatrix(rows, columns, InsertLocation.End);
        }

        /// <summary>
        /// Adds a matrix structure at the end of this range.
        /// </summary>
        /// <param name="cellsText">The object to insert to the cells. Can be a <see cref="string"/> value.</param>
        /// <returns>The matrix structure that is added.</returns>
        public OMathMatrix AddMatrix(string[,] cellsText)
        {
            // cellsText must not be null. The first dimension gives the rows and the second gives
            // the columns.
            return InsertMatrix(cellsText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a matrix structure at the end of this range.
        /// </summary>
        /// <param name="cellsValue">The object to insert to the cells. Can be a <see cref="Nullable{T}"/> value or <see cref="null"/>.</param>
        /// <returns>The matrix structure that is added.</returns>
        public OMathMatrix AddMatrix(int?[,] cellsValue)
        {
            // Null cells are passed through to the row as null values.
            return InsertMatrix(cellsValue, InsertLocation.End);
        }

        /// <summary>
        /// Adds an nary structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="subscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="superscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="character">The nary operator.</param>
        /// <returns>The nary structure that is added.</returns>
        public OMathNary AddNary(string baseText, string subscriptText, string superscriptText, string character = null)
        {
            return InsertNary(baseText, subscriptText, superscriptText, character, InsertLocation.End);
        }

        /// <summary>
        /// Adds a phantom structure at the end of this range.
        /// </summary>
        /// <param name="argumentText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="smash">Whether to smash the phantom.</param>
        /// <returns>The phantom strucuture that is added.</returns>
        public OMathPhantom AddPhantom(string argumentText, bool smash)
        {
            // A false smash leaves the Smash property unset rather than setting it to false.
            return InsertPhantom(argumentText, smash, InsertLocation.End);
        }

        /// <summary>
        /// Adds a pre-sub-superscript structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="subscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="superscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <returns>The pre-sub-superscript structure that is added.</returns>
        public OMathPreSubSuperscript AddPreSubSuperscript(string baseText, string subscriptText, string superscriptText)
        {
            return InsertPreSubSuperscript(baseText, subscriptText, superscriptText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a radical structure at the end of this range.
        /// </summary>
        /// <param name="radicandText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="degreeText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <returns>The radical structure that is added.</returns>
        public OMathRadical AddRadical(string radicandText, string degreeText)
        {
            return InsertRadical(radicandText, degreeText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a subscript structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="subscriptText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <returns>The subscript structure that is added.</returns>
        public OMathSubscript AddSubscript(string baseText, string subscriptText)
        {
            return InsertSubscript(baseText, subscriptText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a sub-superscript structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="subscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="superscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <returns>The sub-superscript structure that is added.</returns>
        public OMathSubSuperscript AddSubSuperscript(string baseText, string subscriptText, string superscriptText)
        {
            return InsertSubSuperscript(baseText, subscriptText, superscriptText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a superscript structure at the end of this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="superscriptText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <returns>The superscript structure that is added.</returns>
        public OMathSuperscript AddSuperscript(string baseText, string superscriptText)
        {
            return InsertSuperscript(baseText, superscriptText, InsertLocation.End);
        }

        /// <summary>
        /// Adds a structure (not a character) at the end of this range.
        /// </summary>
        /// <param name="type">The office math structure type.</param>
        /// <returns>The struct strucuture that is added.</returns>
        public OMathStruct Add(OMathStructType type)
        {
            // Throws ArgumentOutOfRangeException for a type without a concrete structure class.
            return Insert(type, InsertLocation.End);
        }

        /// <summary>
        /// Inserts an accent structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The accent structure that is inserted.</returns>
        public OMathAccent InsertAccent(InsertLocation location)
        {
            return Insert(OMathStructType.Accent, location) as OMathAccent;
        }

        /// <summary>
        /// Inserts a bar structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The bar structure that is inserted.</returns>
        public OMathBar InsertBar(InsertLocation location)
        {
            return Insert(OMathStructType.Bar, location) as OMathBar;
        }

        /// <summary>
        /// Inserts a border structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The border box structure that is inserted.</returns>
        public OMathBorderBox InsertBorderBox(InsertLocation location)
        {
            return Insert(OMathStructType.BorderBox, location) as OMathBorderBox;
        }

        /// <summary>
        /// Inserts a box structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The box structure that is inserted.</returns>
        public OMathBox InsertBox(InsertLocation location)
        {
            return Insert(OMathStructType.Box, location) as OMathBox;
        }

        /// <summary>
        /// Inserts a delimiter structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The delimiter structure that is inserted.</returns>
        public OMathDelimiter InsertDelimiter(InsertLocation location)
        {
            return Insert(OMathStructType.Delimiter, location) as OMathDelimiter;
        }

        /// <summary>
        /// Inserts an equation array structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The equation array structure that is inserted.</returns>
        public OMathEquationArray InsertEquationArray(InsertLocation location)
        {
            return Insert(OMathStructType.EquationArray, location) as OMathEquationArray;
        }

        /// <summary>
        /// Inserts a fraction structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The fraction structure that is inserted.</returns>
        public OMathFraction InsertFraction(InsertLocation location)
        {
            return Insert(OMathStructType.Fraction, location) as OMathFraction;
        }

        /// <summary>
        /// Inserts a function structrue at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The function structure that is inserted.</returns>
        public OMathFunction InsertFunction(InsertLocation location)
        {
            return Insert(OMathStructType.Function, location) as OMathFunction;
        }

        /// <summary>
        /// Inserts a group character structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The group character structure that is inserted.</returns>
        public OMathGroupCharacter InsertGroupCharacter(InsertLocation location)
        {
            return Insert(OMathStructType.GroupCharacter, location) as OMathGroupCharacter;
        }

        /// <summary>
        /// Inserts a limit lower structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The limit lower structure that is inserted.</returns>
        public OMathLimitLower InsertLimitLower(InsertLocation location)
        {
            return Insert(OMathStructType.LimitLower, location) as OMathLimitLower;
        }

        /// <summary>
        /// Inserts a limit upper structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns> The limit upper structure that is inserted.</returns>
        public OMathLimitUpper InsertLimitUpper(InsertLocation location)
        {
            return Insert(OMathStructType.LimitUpper, location) as OMathLimitUpper;
        }

        /// <summary>
        /// Inserts a matrix structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The matrix structure that is inserted.</returns>
        public OMathMatrix InsertMatrix(InsertLocation location)
        {
            return Insert(OMathStructType.Matrix, location) as OMathMatrix;
        }

        /// <summary>
        /// Inserts an nary structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The nary structure that is inserted.</returns>
        public OMathNary InsertNary(InsertLocation location)
        {
            return Insert(OMathStructType.Nary, location) as OMathNary;
        }

        /// <summary>
        /// Inserts a phantom structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The phantom strucuture that is inserted.</returns>
        public OMathPhantom InsertPhantom(InsertLocation location)
        {
            return Insert(OMathStructType.Phantom, location) as OMathPhantom;
        }

        /// <summary>
        /// Inserts a pre-sub-superscript structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The pre-sub-superscript structure that is inserted.</returns>
        public OMathPreSubSuperscript InsertPreSubSuperscript(InsertLocation location)
        {
            return Insert(OMathStructType.PreSubSuperscript, location) as OMathPreSubSuperscript;
        }

        /// <summary>
        /// Inserts a radical structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The radical structure that is inserted.</returns>
        public OMathRadical InsertRadical(InsertLocation location)
        {
            return Insert(OMathStructType.Radical, location) as OMathRadical;
        }

        /// <summary>
        /// Inserts a subscript structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The subscript structure that is inserted.</returns>
        public OMathSubscript InsertSubscript(InsertLocation location)
        {
            return Insert(OMathStructType.Subscript, location) as OMathSubscript;
        }

        /// <summary>
        /// Inserts a sub-superscript structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The sub-superscript structure that is inserted.</returns>
        public OMathSubSuperscript InsertSubSuperscript(InsertLocation location)
        {
            return Insert(OMathStructType.SubSuperscript, location) as OMathSubSuperscript;
        }

        /// <summary>
        /// Inserts a superscript structure at the specified location in this range.
        /// </summary>
        /// <param name="location">The insert location.</param>
        /// <returns>The superscript structure that is inserted.</returns>
        public OMathSuperscript InsertSuperscript(InsertLocation location)
        {
            return Insert(OMathStructType.Superscript, location) as OMathSuperscript;
        }

        /// <summary>
        /// Inserts an accent structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="character">The accent character.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The accent structure that is inserted.</returns>
        public OMathAccent InsertAccent(string baseText, string character, InsertLocation location)
        {
            // The structure is inserted before any text, so a failing insert throws before any
            // part is filled. A null argument leaves that part as created. An empty string is not
            // null, so it still adds a run.
            OMathAccent accent = InsertAccent(location);
            if (baseText != null)
            {
                accent.Base.GetRange().Runs.Add(baseText);
            }
            if (character != null)
            {
                accent.Character = character;
            }
            return accent;
        }

        /// <summary>
        /// Inserts a bar structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The bar structure that is inserted.</returns>
        public OMathBar InsertBar(string baseText, InsertLocation location)
        {
            // Only the base is filled, and only when baseText is not null.
            OMathBar bar = InsertBar(location);
            if (baseText != null)
            {
                bar.Base.GetRange().Runs.Add(baseText);
            }
            return bar;
        }

        /// <summary>
        /// Inserts a border box structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The border box structure that is inserted.</returns>
        public OMathBorderBox InsertBorderBox(string baseText, InsertLocation location)
        {
            OMathBorderBox borderBox = InsertBorderBox(location);
            if (baseText != null)
            {
                borderBox.Base.GetRange().Runs.Add(baseText);
            }
            return borderBox;
        }

        /// <summary>
        /// Inserts a box structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The box structure that is inserted.</returns>
        public OMathBox InsertBox(string baseText, InsertLocation location)
        {
            OMathBox box = InsertBox(location);
            if (baseText != null)
            {
                box.Base.GetRange().Runs.Add(baseText);
            }
            return box;
        }
        /// <summary>
        /// Inserts a delimiter structure at the specified location in this range.
        /// </summary>
        /// <param name="itemsText">The array of object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The delimiter structure that is inserted.</returns>
        public OMathDelimiter InsertDelimiter(string[] itemsText, InsertLocation location)
        {
            return InsertDelimiter(itemsText, null, null, null, location);
        }

        /// <summary>
        /// Inserts a delimiter structure at the specified location in this range.
        /// </summary>
        /// <param name="itemsText">The array of object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="beginCharacter">The begin delimiter.</param>
        /// <param name="endCharacter">The end delimiter.</param>
        /// <param name="separatorCharacter">The separator delimiter.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The delimiter structure that is inserted.</returns>
        public OMathDelimiter InsertDelimiter(string[] itemsText, string beginCharacter, string endCharacter, string separatorCharacter, InsertLocation location)
        {
            // A null itemsText leaves the delimiter with no added items. Items are added one by
            // one in array order, so the first string becomes the first item.
            OMathDelimiter delimiter = InsertDelimiter(location);
            if (itemsText != null)
            {
                for (int i = 0; i < itemsText.Length; i++)
                {
                    delimiter.Items.Add(itemsText[i]);
                }
            }
            if (beginCharacter != null)
            {
                delimiter.BeginCharacter = beginCharacter;
            }
            if (endCharacter != null)
            {
                delimiter.EndCharacter = endCharacter;
            }
            if (separatorCharacter != null)
            {
                delimiter.SeparatorCharacter = separatorCharacter;
            }
            return delimiter;
        }

        /// <summary>
        /// Inserts an equation array structure at the specified location in this range.
        /// </summary>
        /// <param name="itemsText">The array of object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The equation array structure that is inserted.</returns>
        public OMathEquationArray InsertEquationArray(string[] itemsText, InsertLocation location)
        {
            // A null itemsText adds no rows. Otherwise each string is added as an item in array
            // order.
            OMathEquationArray euqationArray = InsertEquationArray(location);
            if (itemsText != null)
            {
                for (int i = 0; i < itemsText.Length; i++)
                {
                    euqationArray.Items.Add(itemsText[i]);
                }
            }
            return euqationArray;
        }

        /// <summary>
        /// Inserts a fraction structure at the specified location in this range.
        /// </summary>
        /// <param name="numeratorText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="denominatorText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The fraction structure that is inserted.</returns>
        public OMathFraction InsertFraction(string numeratorText, string denominatorText, OMathFractionType? fractionType, InsertLocation location)
        {
            // The numerator and denominator are filled independently. The fraction type is applied
            // last, and only when a value is given.
            OMathFraction fraction = InsertFraction(location);
            if (numeratorText != null)
            {
                fraction.Numerator.GetRange().Runs.Add(numeratorText);
            }
            if (denominatorText != null)
            {
                fraction.Denominator.GetRange().Runs.Add(denominatorText);
            }
            if (fractionType != null)
            {
                fraction.FractionType = fractionType.Value;
            }
            return fraction;
        }

        /// <summary>
        /// Inserts a function structrue at the specified location in this range.
        /// </summary>
        /// <param name="nameText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="argumentText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The function structure that is inserted.</returns>
        public OMathFunction InsertFunction(string nameText, string argumentText, InsertLocation location)
        {
            // A null nameText or argumentText leaves that part of the function empty.
            OMathFunction function = InsertFunction(location);
            if (nameText != null)
            {
                function.Name.GetRange().Runs.Add(nameText);
            }
            if (argumentText != null)
            {
                function.Argument.GetRange().Runs.Add(argumentText);
            }
            return function;
        }

        /// <summary>
        /// Inserts a group character structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="character">The group character.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The group character structure that is inserted.</returns>
        public OMathGroupCharacter InsertGroupCharacter(string baseText, string character, InsertLocation location)
        {
            OMathGroupCharacter groupCharacter = InsertGroupCharacter(location);
            if (baseText != null)
            {
                groupCharacter.Base.GetRange().Runs.Add(baseText);
            }
            if (character != null)
            {
                groupCharacter.Character = character;
            }
            return groupCharacter;
        }

        /// <summary>
        /// Inserts a limit lower structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="limitText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The limit lower structure that is inserted.</returns>
        public OMathLimitLower InsertLimitLower(string baseText, string limitText, InsertLocation location)
        {
            OMathLimitLower limitLower = InsertLimitLower(location);
            if (baseText != null)
            {
                limitLower.Base.GetRange().Runs.Add(baseText);
            }
            if (limitText != null)
            {
                limitLower.Limit.GetRange().Runs.Add(limitText);
            }
            return limitLower;
        }

        /// <summary>
        /// Inserts a limit upper structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="limitText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The limit upper structure that is inserted.</returns>
        public OMathLimitUpper InsertLimitUpper(string baseText, string limitText, InsertLocation location)
        {
            OMathLimitUpper limitUpper = InsertLimitUpper(location);
            if (baseText != null)
            {
                limitUpper.Base.GetRange().Runs.Add(baseText);
            }
            if (limitText != null)
            {
                limitUpper.Limit.GetRange().Runs.Add(limitText);
            }
            return limitUpper;
        }

        /// <summary>
        /// Inserts a matrix structure at the specified location in this range.
        /// </summary>
        /// <param name="rows">The matrix rows.</param>
        /// <param name="columns">The matrix columns.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The matrix structure that is inserted.</returns>
        public OMathMatrix InsertMatrix(int rows, int columns, InsertLocation location)
        {
            OMathMatrix matrix = InsertMatrix(location);
            // Adds the columns before the rows. With rows = 2 and columns = 3, three column adds
            // are followed by two row adds.
            for (int j = 0; j < columns; j++)
            {
                matrix.Columns.Add();
            }
            for (int i = 0; i < rows; i++)
            {
                matrix.Rows.Add();
            }
            return matrix;
        }

        /// <summary>
        /// Inserts a matrix structure at the specified location in this range.
        /// </summary>
        /// <param name="cellsText">The object to insert to the cells. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The matrix structure that is inserted.</returns>
        public OMathMatrix InsertMatrix(string[,] cellsText, InsertLocation location)
        {
            OMathMatrix matrix = InsertMatrix(location);
            // Adds the columns first, then one row per first-dimension index, carrying the texts
            // of that row. For a 2x3 array this means three column adds followed by two rows of
            // three texts each. A null array throws on GetLength.
            for (int j = 0; j < cellsText.GetLength(1); j++)
            {
                matrix.Columns.Add();
            }
            for (int i = 0; i < cellsText.GetLength(0); i++)
            {
                // Collects row i in column order, because Rows.Add takes one row's cells as an
                // array.
                List<string> text = new List<string>();
                for (int j = 0; j < cellsText.GetLength(1); j++)
                {
                    text.Add(cellsText[i, j]);
                }
                matrix.Rows.Add(text.ToArray());
            }
            return matrix;
        }

        /// <summary>
        /// Inserts a matrix structure at the specified location in this range.
        /// </summary>
        /// <param name="cellsValue">The object to insert to the cells. Can be a <see cref="Nullable{T}"/> value or <see cref="null"/>.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The matrix structure that is inserted.</returns>
        public OMathMatrix InsertMatrix(int?[,] cellsValue, InsertLocation location)
        {
            OMathMatrix matrix = InsertMatrix(location);
            // Uses the same layout as the string overload: second dimension for columns, first for
            // rows. A null array throws on GetLength.
            for (int j = 0; j < cellsValue.GetLength(1); j++)
            {
                matrix.Columns.Add();
            }
            for (int i = 0; i < cellsValue.GetLength(0); i++)
            {
                List<int?> value = new List<int?>();
                for (int j = 0; j < cellsValue.GetLength(1); j++)
                {
                    // A null cell is kept as null in the row array rather than skipped, so every
                    // row keeps the same column count.
                    value.Add(cellsValue[i, j]);
                }
                matrix.Rows.Add(value.ToArray());
            }
            return matrix;
        }

        /// <summary>
        /// Inserts an nary structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="subscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="superscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="character">The nary operator.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The nary structure that is inserted.</returns>
        public OMathNary InsertNary(string baseText, string subscriptText, string superscriptText, string character, InsertLocation location)
        {
            // The subscript and superscript are filled before the base. Each part is filled only
            // when its text is not null, and the operator is set only when a character is given.
            OMathNary nary = InsertNary(location);
            if (subscriptText != null)
            {
                nary.Subscript.GetRange().Runs.Add(subscriptText);
            }
            if (superscriptText != null)
            {
                nary.Superscript.GetRange().Runs.Add(superscriptText);
            }
            if (baseText != null)
            {
                nary.Base.GetRange().Runs.Add(baseText);
            }
            if (character != null)
            {
                nary.Operator = character;
            }
            return nary;
        }

        /// <summary>
        /// Inserts a phantom structure at the specified location in this range.
        /// </summary>
        /// <param name="argumentText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="smash">Whether to smash the phantom.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The phantom strucuture that is inserted.</returns>
        public OMathPhantom InsertPhantom(string argumentText, bool smash, InsertLocation location)
        {
            OMathPhantom phantom = InsertPhantom(location);
            if (argumentText != null)
            {
                phantom.Argument.GetRange().Runs.Add(argumentText);
            }
            // Smash is written only when true, so a false value leaves it unset instead of
            // explicitly false.
            if (smash == true)
            {
                phantom.Smash = true;
            }
            return phantom;
        }

        /// <summary>
        /// Inserts a pre-sub-superscript structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="subscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="superscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The pre-sub-superscript structure that is inserted.</returns>
        public OMathPreSubSuperscript InsertPreSubSuperscript(string baseText, string subscriptText, string superscriptText, InsertLocation location)
        {
            // Each script and the base are filled only when given. A null leaves that part empty.
            OMathPreSubSuperscript preSubSuperscript = InsertPreSubSuperscript(location);
            if (subscriptText != null)
            {
                preSubSuperscript.Subscript.GetRange().Runs.Add(subscriptText);
            }
            if (superscriptText != null)
            {
                preSubSuperscript.Superscript.GetRange().Runs.Add(superscriptText);
            }
            if (baseText != null)
            {
                preSubSuperscript.Base.GetRange().Runs.Add(baseText);
            }
            return preSubSuperscript;
        }

        /// <summary>
        /// Inserts a radical structure at the specified location in this range.
        /// </summary>
        /// <param name="radicandText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="degreeText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The radical structure that is inserted.</returns>
        public OMathRadical InsertRadical(string radicandText, string degreeText, InsertLocation location)
        {
            // The degree is filled before the radicand. A null degreeText leaves the degree
            // element empty.
            OMathRadical radical = InsertRadical(location);
            if (degreeText != null)
            {
                radical.Degree.GetRange().Runs.Add(degreeText);
            }
            if (radicandText != null)
            {
                radical.Radicand.GetRange().Runs.Add(radicandText);
            }
            return radical;
        }

        /// <summary>
        /// Inserts a subscript structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="subscriptText">The object to insert to the element. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The subscript structure that is inserted.</returns>
        public OMathSubscript InsertSubscript(string baseText, string subscriptText, InsertLocation location)
        {
            // The script is filled before the base; each is filled only when its text is not null.
            OMathSubscript subscript = InsertSubscript(location);
            if (subscriptText != null)
            {
                subscript.Subscript.GetRange().Runs.Add(subscriptText);
            }
            if (baseText != null)
            {
                subscript.Base.GetRange().Runs.Add(baseText);
            }
            return subscript;
        }

        /// <summary>
        /// Inserts a sub-superscript structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="subscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="superscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The sub-superscript structure that is inserted.</returns>
        public OMathSubSuperscript InsertSubSuperscript(string baseText, string subscriptText, string superscriptText, InsertLocation location)
        {
            OMathSubSuperscript subSuperscript = InsertSubSuperscript(location);
            if (subscriptText != null)
            {
                subSuperscript.Subscript.GetRange().Runs.Add(subscriptText);
            }
            if (superscriptText != null)
            {
                subSuperscript.Superscript.GetRange().Runs.Add(superscriptText);
            }
            if (baseText != null)
            {
                subSuperscript.Base.GetRange().Runs.Add(baseText);
            }
            return subSuperscript;
        }

        /// <summary>
        /// Inserts a superscript structure at the specified location in this range.
        /// </summary>
        /// <param name="baseText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="superscriptText">The object to insert. Can be a <see cref="string"/> value.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The superscript structure that is inserted.</returns>
        public OMathSuperscript InsertSuperscript(string baseText, string superscriptText, InsertLocation location)
        {
            OMathSuperscript superscript = InsertSuperscript(location);
            if (superscriptText != null)
            {
                superscript.Superscript.GetRange().Runs.Add(superscriptText);
            }
            if (baseText != null)
            {
                superscript.Base.GetRange().Runs.Add(baseText);
            }
            return superscript;
        }

        /// <summary>
        /// Inserts a structure (not a character) at the specified location in this range.
        /// </summary>
        /// <param name="type">The office math structure type.</param>
        /// <param name="location">The insert location.</param>
        /// <returns>The struct strucuture that is inserted.</returns>
        public OMathStruct Insert(OMathStructType type, InsertLocation location)
        {
            // Each struct type maps to exactly one concrete class, built on the body that owns
            // this range.
            OMathStruct result;
            switch (type)
            {
                case OMathStructType.Superscript:
                    result = new OMathSuperscript(this.Range.OwnerBody);
                    break;
                case OMathStructType.Subscript:
                    result = new OMathSubscript(this.Range.OwnerBody);
                    break;
                case OMathStructType.SubSuperscript:
                    result = new OMathSubSuperscript(this.Range.OwnerBody);
                    break;
                case OMathStructType.PreSubSuperscript:
                    result = new OMathPreSubSuperscript(this.Range.OwnerBody);
                    break;
                case OMathStructType.Nary:
                    result = new OMathNary(this.Range.OwnerBody);
                    break;
                case OMathStructType.Phantom:
                    result = new OMathPhantom(this.Range.OwnerBody);
                    break;
                case OMathStructType.Accent:
                    result = new OMathAccent(this.Range.OwnerBody);
                    break;
                case OMathStructType.Bar:
                    result = new OMathBar(this.Range.OwnerBody);
                    break;
                case OMathStructType.BorderBox:
                    result = new OMathBorderBox(this.Range.OwnerBody);
                    break;
                case OMathStructType.Box:
                    result = new OMathBox(this.Range.OwnerBody);
                    break;
                case OMathStructType.Fraction:
                    result = new OMathFraction(this.Range.OwnerBody);
                    break;
                case OMathStructType.Function:
                    result = new OMathFunction(this.Range.OwnerBody);
                    break;
                case OMathStructType.GroupCharacter:
                    result = new OMathGroupCharacter(this.Range.OwnerBody);
                    break;
                case OMathStructType.LimitLower:
                    result = new OMathLimitLower(this.Range.OwnerBody);
                    break;
                case OMathStructType.LimitUpper:
                    result = new OMathLimitUpper(this.Range.OwnerBody);
                    break;
                case OMathStructType.Radical:
                    result = new OMathRadical(this.Range.OwnerBody);
                    break;
                case OMathStructType.Delimiter:
                    result = new OMathDelimiter(this.Range.OwnerBody);
                    break;
                case OMathStructType.EquationArray:
                    result = new OMathEquationArray(this.Range.OwnerBody);
                    break;
                case OMathStructType.Matrix:
                    result = new OMathMatrix(this.Range.OwnerBody);
                    break;
                // A value with no case throws before anything is inserted into the range.
                default:
                    throw new ArgumentOutOfRangeException();
            }
            // The structure is placed first and its children are created afterwards, so the
            // children are appended inside a structure that is already in the range. If Insert4
            // throws, no children are created.
            result = Insert4(result, location);
            result.CreateChildren();
            return result;
        }

        #region internal
        /// <summary>
        /// Probes with a throwaway superscript that is never kept. The result applies to every
        /// structure type, because all of them share the same allowed parent types.
        /// </summary>
        internal bool CanInsert(InsertLocation location, out Exception ex)
        {
            return TryInsert(new OMathSuperscript(this.Range.OwnerBody), location, out ex);
        }
        #endregion
    }
}
