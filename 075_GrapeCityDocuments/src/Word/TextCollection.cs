using System;
using GrapeCity.Documents.Core;
using A = DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Wordprocessing;
using Go = GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a collection of Text runs.
    /// </summary>
#if GCDOCS
    public class TextCollection : ContentObjectCollection<Text>
#else
  public class TextCollection : ContentObjectCollection<Text>
#endif
    {
        internal TextCollection(RangeBase range) : base(range)
        {
        }

        internal TextCollection(RangeBase range, Func<ContentSource<Text>> f) : base(range, f)
        {
        }

        #region public
        /// <summary>
        /// Adds a new Text <see cref="Text"/> at the end of this collection.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public Text Add(string value)
        {
            return Insert(value, InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new Text <see cref="Text"/> at the desired location.
        /// </summary>
        public Text Insert(string value, InsertLocation location)
        {
            return this.Insert4(new Text(Range.OwnerBody, value), location);
        }

        /// <summary>
        /// Adds a new <see cref="Break" /> at the end of this collection.
        /// </summary>
        /// <returns></returns>
        public Break AddBreak()
        {
            return InsertBreak(InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new <see cref="Break"/> at the desired location.
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public Break InsertBreak(InsertLocation location)
        {
            return InsertBreak(BreakType.TextWrapping, location);
        }

        /// <summary>
        /// Adds a new <see cref="Break" /> with the specified type at the end of this collection.
        /// </summary>
        /// <returns></returns>
        public Break AddBreak(BreakType type)
        {
            return InsertBreak(type, InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new <see cref="Break" /> with the specified type at the desired location.
        /// </summary>
        /// <returns></returns>
        public Break InsertBreak(BreakType type, InsertLocation location)
        {
            return InsertBreak(type, BreakClear.None, location);
        }

        /// <summary>
        /// Adds a new <see cref="Break" /> with the specified type and clear at the end of this collection.
        /// </summary>
        /// <returns></returns>
        public Break AddBreak(BreakType type, BreakClear clear)
        {
            return InsertBreak(type, clear, InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new <see cref="Break" /> with the specified type and clear at the desired location.
        /// </summary>
        /// <returns></returns>
        public Break InsertBreak(BreakType type, BreakClear clear, InsertLocation location)
        {
            return (Break)Insert4(new Break(Range.OwnerBody, type, clear), location);
        }

        /// <summary>
        /// Adds a new <see cref="Tab" /> at the end of this collection.
        /// </summary>
        /// <returns></returns>
        public Tab AddTab()
        {
            return InsertTab(InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new <see cref="Tab"/> at the desired location.
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public Tab InsertTab(InsertLocation location)
        {
            return InsertTab(TabAlignment.Left, location);
        }

        /// <summary>
        /// Adds a new <see cref="Tab" /> with specified <see cref="TabAlignment"/> at the end of this collection.
        /// </summary>
        /// <returns></returns>
        public Tab AddTab(TabAlignment alignment)
        {
            return InsertTab(alignment, InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new <see cref="Tab" /> with specified <see cref="TabAlignment"/> at the desired location.
        /// </summary>
        /// <returns></returns>
        public Tab InsertTab(TabAlignment alignment, InsertLocation location)
        {
            return InsertTab(alignment, TabLeader.None, location);
        }

        /// <summary>
        /// Adds a new <see cref="Tab" /> with specified <see cref="TabAlignment"/> and <see cref="TabLeader"/>
        /// at the end of this collection.
        /// </summary>
        /// <returns></returns>
        public Tab AddTab(TabAlignment alignment, TabLeader leader)
        {
            return InsertTab(alignment, leader, InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new <see cref="Tab" /> with specified <see cref="TabAlignment"/> and <see cref="TabLeader"/>
        /// at the desired location.
        /// </summary>
        /// <returns></returns>
        public Tab InsertTab(TabAlignment alignment, TabLeader leader, InsertLocation location)
        {
            return InsertTab(alignment, leader, TabRelativeTo.Indent, location);
        }

        /// <summary>
        /// Adds a new <see cref="Tab" /> with specified <see cref="TabAlignment"/>, <see cref="TabLeader"/>,
        /// and <see cref="TabRelativeTo"/> at the end of this collection.
        /// </summary>
        /// <returns></returns>
        public Tab AddTab(TabAlignment alignment, TabLeader leader, TabRelativeTo relativeTo)
        {
            return InsertTab(alignment, leader, relativeTo, InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new <see cref="Tab" /> with specified <see cref="TabAlignment"/>, <see cref="TabLeader"/>,
        /// and <see cref="TabRelativeTo"/> at the desired location.
        /// </summary>
        /// <returns></returns>
        public Tab InsertTab(TabAlignment alignment, TabLeader leader, TabRelativeTo relativeTo, InsertLocation location)
        {
            return (Tab)Insert4(new Tab(Range.OwnerBody, alignment, leader, relativeTo), location);
        }

        /// <summary>
        /// Adds a new <see cref="Symbol" /> with the specified character and font at the end of this collection.
        /// </summary>
        /// <returns></returns>
        public Symbol AddSymbol(char character, string fontName)
        {
            return InsertSymbol(character, fontName, InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new <see cref="Symbol" /> with the specified character and font at the desired location.
        /// </summary>
        /// <returns></returns>
        public Symbol InsertSymbol(char character, string fontName, InsertLocation location)
        {
            return (Symbol)Insert4(new Symbol(Range.OwnerBody, character, fontName), location);
        }

        /// <summary>
        /// Adds a new <see cref="LastRenderedPageBreak" /> at the end of this collection.
        /// </summary>
        /// <returns></returns>
        public LastRenderedPageBreak AddLastRenderedPageBreak()
        {
            return InsertLastRenderedPageBreak(InsertLocation.End);
        }

        /// <summary>
        /// Inserts a new <see cref="LastRenderedPageBreak"/> at the desired location.
        /// </summary>
        /// <param name="location"></param>
        /// <returns></returns>
        public LastRenderedPageBreak InsertLastRenderedPageBreak(InsertLocation location)
        {
            return (LastRenderedPageBreak)Insert4(new LastRenderedPageBreak(Range.OwnerBody), location);
        }

        #endregion // public

        #region internal

        internal bool TryInsert(InsertLocation location, out Exception e)
        {
            return TryInsert(new Text(Range.OwnerBody), location, out e);
        }

        #endregion // internal
    }
}
