namespace GrapeCity.Documents.Word
{
    using GrapeCity.Documents.Core;
    using System;

    /// <summary>
    /// Represents a collection of <see cref="OMathElement"/> objects.
    /// </summary>
    public class OMathElementCollection : ContentObjectCollection<OMathElement>
    {
        /// <summary>
        /// Null for range-based collections; when set, the collection enumerates the children of
        /// that structure or matrix row rather than a document range.
        /// </summary>
        readonly ContentObject _parentContent;

        internal OMathElementCollection(RangeBase rangeBase) : base(rangeBase) { }

        internal OMathElementCollection(RangeBase rangeBase, Func<ContentSource<OMathElement>> specGetter)
            : base(rangeBase, specGetter)
        { }

        internal OMathElementCollection(OMathStruct parent) : base(parent.GetRange())
        {
            _parentContent = parent;
        }

        internal OMathElementCollection(OMathMatrixRow parent) : base(parent.GetRange())
        {
            _parentContent = parent;
        }

        #region Add methods

        /// <summary>
        /// Adds a new empty <see cref="OMathElement"/> at the end of the collection.
        /// </summary>
        /// <returns>An <see cref="OMathElement"/> representing the new element.</returns>
        public OMathElement Add() => Insert(InsertLocation.End);

        /// <summary>
        /// Adds a new empty <see cref="OMathElement"/>, with the specified text, at the end of the collection.
        /// </summary>
        /// <param name="text">The text to be added.</param>
        /// <returns>An <see cref="OMathElement"/> representing the new element.</returns>
        public OMathElement Add(string text) => Insert(text, InsertLocation.End);

        /// <summary>
        /// Adds a new empty <see cref="OMathElement"/>, with the specified built-in OMath equation, to 
        /// the end of the collection.
        /// </summary>
        /// <param name="equation">The equation to be added. Use <see cref="OMathBuiltInEquations"/> to
        /// specify the equation.</param>
        /// <returns>An <see cref="OMathElement"/> representing the new element.</returns>
        public OMathElement Add(OMathBuiltInEquation equation) => Insert(equation, InsertLocation.End);

        /// <summary>
        /// Inserts a new empty <see cref="OMathElement"/> at the specified location.
        /// </summary>
        /// <param name="location">The location where the new element is inserted.</param>
        /// <returns>An <see cref="OMathElement"/> representing the new element.</returns>
        public OMathElement Insert(InsertLocation location)
        {
            // Elements added through the public collection are always of the Item type, so they
            // are the only ones Delete accepts.
            return Insert4(new OMathElement(Range.OwnerBody, OMathElementType.Item), location);
        }

        /// <summary>
        /// Inserts a new empty <see cref="OMathElement"/>, with the specified text, at the specified location.
        /// </summary>
        /// <param name="text">The text to be added.</param>
        /// <param name="location">The location where the new element is inserted.</param>
        /// <returns>An <see cref="OMathElement"/> representing the new element.</returns>
        public OMathElement Insert(string text, InsertLocation location)
        {
            var e = Insert(location);
            // A null text leaves the element empty instead of adding an empty run.
            if (text != null)
                e.GetRange().Runs.Add(text);
            return e;
        }

        /// <summary>
        /// Inserts a new empty <see cref="OMathElement"/>, with the specified built-in OMath equation, to 
        /// the specified location.
        /// </summary>
        /// <param name="equation">The equation to be added. Use <see cref="OMathBuiltInEquations"/> to
        /// specify the equation.</param>
        /// <param name="location">The location where the new element is inserted.</param>
        /// <returns>An <see cref="OMathElement"/> representing the new element.</returns>
        public OMathElement Insert(OMathBuiltInEquation equation, InsertLocation location)
        {
            var e = Insert(location);
            // The element is inserted first so that the builder writes the equation into a range
            // that already exists in the document.
            new BuiltInEquationBuilder().AppendBuiltInEquation(equation, e);
            return e;
        }

        #endregion Add methods

        #region internal implementation

        internal override ContentSource<OMathElement> CreateCursor()
        {
            // A source supplied at construction takes precedence over both the parent content and
            // the range.
            if (rangeFactory != null)
                return rangeFactory();
            if (_parentContent != null)
                return new ContentEnumerator<OMathElement>(_parentContent);
            return new RangeObjectEnumerator<OMathElement>(Range);
        }

        internal OMathElement AddCell(string text, OMathMatrixRow row)
        {
            // Cells bypass the Item-based Insert because a cell must sit directly in its row and
            // carry the Cell type.
            var element = new OMathElement(Range.OwnerBody, OMathElementType.Cell);

            element.Insert(row, InsertLocation.End, false, false);

            if (text != null)
                element.GetRange().Runs.Add(text);

            return element;
        }

        internal OMathElement InsertCell(string text, int index, OMathMatrixRow row)
        {
            var element = new OMathElement(Range.OwnerBody, OMathElementType.Cell);

            // Index 0 goes at the row's start; any other index is inserted before the existing
            // cell at that index, so the index must be less than the current cell count.
            if (index == 0)
            {
                element.Insert(row, InsertLocation.Start, false, false);
            }
            else
            {
                Insert3(element, InsertLocation.Before, row.Cells[index].GetRange(), false);
            }

            if (text != null)
                element.GetRange().Runs.Add(text);

            return element;
        }

        internal bool TryInsert(InsertLocation location, out Exception exception)
        {
            // Same as Insert(location), but failure comes back through the exception argument
            // instead of being thrown.
            return TryInsert(new OMathElement(Range.OwnerBody, OMathElementType.Item), location, out exception);
        }

        #endregion
    }
}
