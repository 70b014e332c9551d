/*
 * Describes one highlighted span of formula text: its character position and length, the
 * whitespace counts around it, a colour, and an optional range reference with its sources, field
 * name or function. Each entry can hold child entries in a growable array, so the entries form a
 * tree. Boolean kinds are packed as bits in one Flags field, and each Is… property reads or
 * changes a single bit. Each constructor fills one shape of token: a reference, a plain coloured
 * token, a field or name token, or a function. Because this is a struct, copies share the child
 * array reference but keep separate counts.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine.BuiltInFunctions;

namespace GrapeCity.CalcEngine
{
    public struct SyntaxHighlightEntry
    {
        /// <summary>
        /// Number of used slots in _subEntries; the array can be longer because AddEntry grows it
        /// by doubling.
        /// </summary>
        internal int _subEntriesCount;
        SyntaxHighlightEntry.Flags ei;
        internal SyntaxHighlightEntry[] _subEntries;

        readonly int _prefixWhitespace;
        readonly int _suffixWhitespace;
        
        /// <summary>
        /// Holds the caller's values only when the entry was built as a field name; otherwise the
        /// constructors store null and EncodeType.Field.
        /// </summary>
        readonly string _FieldName;
        readonly EncodeType _EncodeType;

        /// <summary>
        /// Every member is a distinct bit, so kinds combine freely; for example, a spilled
        /// structure-reference field name is 64 | 4 | 128 = 196.
        /// </summary>
        [Flags]
        enum Flags : int
        {
            None = 0,
            DefinedName = 1 << 0,
            EvaluatedName = 1 << 1,
            StructureReference = 1 << 2,
            Uncompleted = 1 << 3,
            Parameter = 1 << 4,
            Parenthesis = 1 << 5,
            SpilledCell = 1 << 6,
            FieldName = 1 << 7,
            FucntionDelegate = 1 << 8,
        }

        /// <summary>
        /// Reference token: fieldName and encodeType are kept only when isFieldName is true, and
        /// the three booleans become the SpilledCell, StructureReference and FieldName bits.
        /// </summary>
        internal SyntaxHighlightEntry(
            int charIndex, int charLength, int prefixWhitespace, int suffixWhitespace,
            RangeReference reference, int argb,
            IReferenceSource firstSource, IReferenceSource lastSource = null,
            bool isSpillCell = false,
            bool isFieldName = false, string fieldName = null, EncodeType encodeType = EncodeType.Field,
            bool isStructureReference = false)
        {
            CharIndex = charIndex;
            CharLength = charLength;
            _prefixWhitespace = prefixWhitespace;
            _suffixWhitespace = suffixWhitespace;
            ArgbColor = argb;
            _subEntriesCount = 0;
            _subEntries = null;
            Reference = reference;
            FirstSource = firstSource;
            LastSource = lastSource;

            if (isFieldName)
            {
                _FieldName = fieldName;
                _EncodeType = encodeType;
            }
            else
            {
                _FieldName = null;
                _EncodeType = EncodeType.Field;
            }
            _Function = null;
            // The kinds are ORed together; for example, isSpillCell plus isFieldName gives 64 |
            // 128 = 192.
            ei = (isSpillCell ? Flags.SpilledCell : Flags.None)
                    | (isStructureReference ? Flags.StructureReference : Flags.None)
                    | (isFieldName ? Flags.FieldName : Flags.None);
        }

        /// <summary>
        /// Plain coloured token with no reference: Reference is EmptyInternal, both sources are
        /// null, and no flag is set.
        /// </summary>
        internal SyntaxHighlightEntry(
            int charIndex, int charLength, int prefixWhitespace, int suffixWhitespace,
            int argb)
        {
            CharIndex = charIndex;
            CharLength = charLength;
            _prefixWhitespace = prefixWhitespace;
            _suffixWhitespace = suffixWhitespace;
            ArgbColor = argb;
            _subEntriesCount = 0;
            _subEntries = null;
            Reference = RangeReference.EmptyInternal;
            FirstSource = LastSource = null;
            _FieldName = null;
            _EncodeType = EncodeType.Field;
            _Function = null;
            ei = Flags.None;
        }

        /// <summary>
        /// Field or name token without a range reference; it can additionally be marked as a
        /// defined or evaluated name.
        /// </summary>
        internal SyntaxHighlightEntry(
            int charIndex, int charLength, int prefixWhitespace, int suffixWhitespace,
            int argb,
            bool isFieldName, EncodeType encodeType, string fieldName,
            bool isDefinedName = false, bool isEvaluatedName = false)
        {
            CharIndex = charIndex;
            CharLength = charLength;
            _prefixWhitespace = prefixWhitespace;
            _suffixWhitespace = suffixWhitespace;
            ArgbColor = argb;
            _subEntriesCount = 0;
            _subEntries = null;
            Reference = RangeReference.EmptyInternal;
            FirstSource = LastSource = null;

            if (isFieldName)
            {
                _FieldName = fieldName;
                _EncodeType = encodeType;
            }
            else
            {
                _FieldName = null;
                _EncodeType = EncodeType.Field;
            }
            _Function = null;
            ei = (isDefinedName ? Flags.DefinedName : Flags.None)
                    | (isEvaluatedName ? Flags.EvaluatedName : Flags.None)
                    | (isFieldName ? Flags.FieldName : Flags.None)
                    ;
        }

        /// <summary>
        /// Function token; no colour is passed, so ArgbColor stays 0 and IsColorized is false.
        /// </summary>
        internal SyntaxHighlightEntry(int charIndex, int charLength, int prefixWhitespace, int suffixWhitespace
            ,Function function
            ,bool uncompleted = false)
        {
            // Zeroes every field first, so anything not set below starts at its default: colour 0,
            // null sources and field name, EncodeType's zero value, and no children.
            this = default;
            CharIndex = charIndex;
            CharLength = charLength;
            _prefixWhitespace = prefixWhitespace;
            _suffixWhitespace = suffixWhitespace;
            _Function = function;
            Reference = RangeReference.EmptyInternal;
            ei = uncompleted ? Flags.Uncompleted : Flags.None;
        }

        /// <summary>
        /// Copies only the reference and its two sources; position, colour, flags and children of
        /// this entry stay as they are.
        /// </summary>
        internal void CopyReferenceFrom(ref SyntaxHighlightEntry entry)
        {
            FirstSource = entry.FirstSource;
            LastSource = entry.LastSource;
            Reference = entry.Reference;
        }
        /// <summary>
        /// Appends a copy of entry as a child. Under a defined name, or under an entry whose
        /// CharIndex is -1, the child loses its text position (index -1, length 0). Children added
        /// later under that child are treated the same way.
        /// </summary>
        internal void AddEntry(SyntaxHighlightEntry entry)
        {
            if (IsDefinedName || CharIndex == -1)
            {
                // entry is passed by value, so this changes only the stored copy and not the
                // caller's variable.
                entry.CharIndex = -1;
                entry.CharLength = 0;
            }
            var n = _subEntriesCount;
            var entries = _subEntries;
            // Grows when there is no array yet or it is full. Capacity goes 0→1→2→4→8; Math.Max
            // covers n = 0, where 0 << 1 would stay 0.
            if ((entries == null) || (n == entries.Length))
            {
                System.Array.Resize(ref entries, Math.Max(1, n << 1));
                // Resize may allocate a new array, so the reference is written back. Struct copies
                // made earlier keep pointing at the old array.
                _subEntries = entries;
            }
            entries[n] = entry;
            // The count is raised only after the slot is filled, so Count never covers an empty
            // slot.
            _subEntriesCount = n + 1;
        }

        public readonly int PrefixWhitespace => _prefixWhitespace;
        public readonly int SuffixWhitespace => _suffixWhitespace;

        /// <summary>
        /// Like the other Is… properties, the setter sets or clears one bit and leaves the other
        /// kinds untouched.
        /// </summary>
        public bool IsSpilledCell
        {
            get { return (ei & Flags.SpilledCell) != 0; }
            internal set
            {
                if (value)
                    ei |= Flags.SpilledCell;
                else
                    ei &= ~Flags.SpilledCell;
            }
        }

        /// <summary>
        /// Stays null unless the entry was constructed as a field name; setting IsFieldName later
        /// does not fill it.
        /// </summary>
        public readonly string FieldName => _FieldName;
        public bool IsFieldName
        {
            get { return (ei & Flags.FieldName) != 0; }
            internal set
            {
                if (value)
                    ei |= Flags.FieldName;
                else
                    ei &= ~Flags.FieldName;
            }
        }

        public readonly EncodeType EncodeType => _EncodeType;

        int _CharIndex;
        /// <summary>
        /// -1 marks an entry with no position in the text; AddEntry relies on it.
        /// </summary>
        public int CharIndex { readonly get => _CharIndex;
                             internal set => _CharIndex = value;
        }
        public bool IsDefinedName
        {
            get { return (ei & Flags.DefinedName) != 0; }
            internal set
            {
                if (value)
                    ei |= Flags.DefinedName;
                else
                    ei &= ~Flags.DefinedName;
            }
        }
        public bool IsParenthesis
        {
            get { return (ei & Flags.Parenthesis) != 0; }
            internal set
            {
                if (value)
                    ei |= Flags.Parenthesis;
                else
                    ei &= ~Flags.Parenthesis;
            }
        }

        public bool IsFucntionDelegate
        {
            get { return (ei & Flags.FucntionDelegate) != 0; }
            internal set
            {
                if (value)
                    ei |= Flags.FucntionDelegate;
                else
                    ei &= ~Flags.FucntionDelegate;
            }
        }
        public bool IsEvaluatedName
        {
            get { return (ei & Flags.EvaluatedName) != 0; }
            internal set
            {
                if (value)
                    ei |= Flags.EvaluatedName;
                else
                    ei &= ~Flags.EvaluatedName;
            }
        }
        public bool IsParameter
        {
            get { return (ei & Flags.Parameter) != 0; }
            internal set
            {
                if (value)
                    ei |= Flags.Parameter;
                else
                    ei &= ~Flags.Parameter;
            }
        }

        public bool IsStructureReference
        {
            get { return (ei & Flags.StructureReference) != 0; }
            internal set
            {
                if (value)
                    ei |= Flags.StructureReference;
                else
                    ei &= ~Flags.StructureReference;
            }
        }

        public bool IsUncompleted
        {
            get { return (ei & Flags.Uncompleted) != 0; }
            internal set
            {
                if (value)
                    ei |= Flags.Uncompleted;
                else
                    ei &= ~Flags.Uncompleted;
            }
        }

        /// <summary>
        /// Inclusive index of the last character; for example, CharIndex 3 with length 4 gives 6.
        /// With length 0 it is CharIndex - 1.
        /// </summary>
        internal int CharIndex2 => CharIndex + CharLength - 1;
        
        int _CharLength;
        public int CharLength { readonly get => _CharLength;
                                 internal set => _CharLength = value; }

        readonly Function _Function;
        public readonly Function Function => _Function;

        /// <summary>
        /// Number of children added, not the array capacity.
        /// </summary>
        public int Count => _subEntriesCount;
        /// <summary>
        /// Valid only for 0..Count-1, and it returns a copy of the child, so changing the result
        /// does not change the stored entry.
        /// </summary>
        public SyntaxHighlightEntry this[int index] => _subEntries[index];

        int _ArgbColor;
        public int ArgbColor { readonly get => _ArgbColor;
                               internal set => _ArgbColor = value;  }
        /// <summary>
        /// Zero doubles as "no colour", which is what the function constructor leaves.
        /// </summary>
        public bool IsColorized => ArgbColor != 0;

        
        /// <summary>
        /// Reference and both sources can be set only by the constructors and CopyReferenceFrom.
        /// </summary>
        RangeReference _Reference;
        public RangeReference Reference { readonly get => _Reference;
                                          private set => _Reference = value; }

        IReferenceSource _FirstSource;
        public IReferenceSource FirstSource { readonly get => _FirstSource;
                                              private set => _FirstSource = value; }

        IReferenceSource _LastSource;
        public IReferenceSource LastSource { readonly get => _LastSource;
                                             private set => _LastSource = value; }
    }
}
