using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Arithmetic over T without generic math: Zero is the identity for Sum, and Compare follows
    /// IComparer sign rules.
    /// </summary>
    internal interface IAggregator<T>
    {
        T Zero();
        T Sum(T left, T right);
        int Compare(T x, T y);
    }
    /// <summary>
    /// A set implementation where each index may be mapped to the underlying value 
    /// in a constant amortized time. Essentially search strategy is experimental,
    /// so this operation is not guaranted in theory.
    /// 
    /// All values with a type of double causes a slight performance impact as a
    /// thin iterface is used to worked with it through different math operation APIs.
    /// Avoid this class for heavy performance support if you can.
    /// 
    /// </summary>
    public interface IOrderedSet<T> : ICollection<T>
    {
        /// <summary>
        /// Gets an element by an unique given index. For a set which is consisted of
        /// sorted ranges, indexing doesn't mean the index of element in an underlying 
        /// data structure.
        /// </summary>
        T this[int index] { get; }

        /// <summary>
        /// Adds an ordered range of values. Add operation is optimized for sorted values.
        /// </summary>
        void AddRange(T from, T to);

        /// <summary>
        /// Remove an ordered range of values. Remove operation is optimized for sorted values.
        /// </summary>
        /// <returns>True if incident causes the changes, false otherwise.</returns>
        bool RemoveRange(T from, T to);
    }
    /// <summary>
    /// Pairs an index with a running offset of type T.
    /// </summary>
    internal struct IndexOffset<T>
    {
        public int Index;
        public T Offset;
    }
    public interface ICharRange
    {
        /// <summary>
        /// Start and Length are character positions within the checked string.
        /// </summary>
        int Start { get; }
        int Length { get; }
    }

    public interface ISpellChecker
    {
        IEnumerable<ICharRange> CheckText(string text);
        IEnumerable<string> GetSuggestions(string word, int maxSuggestions);
        void ShowSuggestionsMenu(object editor, Point position, string word, Action<string> correctCallback);
        void CheckControlAsync(object editor);
        ICollection<string> IgnoreList { get; }
        ICollection<string> UserDictionary { get; }
        bool Enabled { get; }
        event EventHandler DictionaryChanged;
    }
}
