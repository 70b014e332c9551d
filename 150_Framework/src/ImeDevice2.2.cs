/*
 * Plain data types for the IME wrapper. They are event argument classes that carry a received
 * character or a set of candidate-window indices, enums for open status, conversion mode, sentence
 * mode, character flags, composition attributes and candidate style, a clause value that cuts text
 * by start and length, and a candidate list holder. None of these types calls into the IME. The
 * composition, status and candidate window classes fill them from native data and pass them to
 * callers or event handlers.
 */
using System;

internal sealed partial class ImeDevice2
{

    #region composition events

    /// <summary>
    /// Payload for CharacterReceived. The composition window builds it by casting the message
    /// WParam to the character and LParam to the flags, so Flags can hold bits that no ImeCharFlags
    /// name covers.
    /// </summary>
    internal class ImeCharEventArgs : EventArgs
    {
        private char character;
        private ImeCharFlags flags;

        public ImeCharEventArgs(char character, ImeCharFlags flags)
        {
            this.character = character;
            this.flags = flags;
        }

        public char Character
        {
            get { return character; }
        }

        public ImeCharFlags Flags
        {
            get { return flags; }
        }
    }

    #endregion

    #region status events

    internal class ImeCandidateIndicesEventArgs : EventArgs
    {
        private int[] indices;

        /// <summary>
        /// A null array is replaced by an empty one, so Indices never returns null. A non-null
        /// array is kept as the same instance, so any later change to it is visible to every
        /// handler that reads Indices.
        /// </summary>
        public ImeCandidateIndicesEventArgs(int[] indices)
        {
            if (indices == null)
            {
                this.indices = new int[0];
            }
            else
            {
                this.indices = indices;
            }
        }
        public int[] Indices
        {
            get
            {
                return indices;
            }
        }
    }

    #endregion

    #region status

    internal enum ImeOpenStatus : int
    {
        Closed = 0,
        Open = 1,
    }

    /// <summary>
    /// NativeKatakana (3) is the bitwise union of Native (1) and Katakana (2).
    /// </summary>
    [Flags]
    internal enum ImeConversionMode : int
    {
        NativeKatakana = 3,
        /// <summary>
        /// Alphanumeric is 0, and it is also what ConversionMode returns when there is no valid
        /// context.
        /// </summary>
        Alphanumeric = 0,
        /// <summary>
        /// Native, Chinese, Hangul, Japanese and Korean all have the value 1, so they cannot be
        /// told apart once a value is read back from the IME.
        /// </summary>
        Native = 1,
        Chinese = 1,
        Hangul = 1,
        Japanese = 1,
        Korean = 1,
        Katakana = 2,
        FullShape = 8,
        Roman = 16,
        CharCode = 32,
        HanjaConvert = 64,
        SoftKeyboard = 128,
        NoConversion = 256,
        Eudc = 512,
        Symbol = 1024,
    }

    [Flags]
    internal enum ImeSentenceMode2 : int
    {
        /// <summary>
        /// None is what SentenceMode returns when there is no valid context.
        /// </summary>
        None = 0,
        PluralClause = 1,
        SingleConversion = 2,
        Automatic = 4,
        PhrasePredict = 8,
        Conversation = 16,
    }

    #endregion

    #region composition
    /// <summary>
    /// Flags read from the LParam of the composition message. Flag7 is 0x0080, so 0x0040 is skipped
    /// and the bits do not form a continuous run.
    /// </summary>
    [Flags]
    internal enum ImeCharFlags : int
    {
        Flag1 = 0x0001,
        Flag2 = 0x0002,
        Flag3 = 0x0004,
        Flag4 = 0x0008,
        Flag5 = 0x0010,
        Flag6 = 0x0020,
        Flag7 = 0x0080,
        Flag8 = 0x0100,
        Flag9 = 0x0200,
        Flag10 = 0x0400,
        Flag11 = 0x0800,
        Flag12 = 0x1000,
    }

    /// <summary>
    /// Attribute of a character in the composition string.
    /// </summary>
    internal enum ImeAttribute : byte
    {
        /// <summary>
        /// GetAttributes reads one byte per composition character and casts it directly, so a byte
        /// outside 0 to 5 becomes an unnamed value rather than an error.
        /// </summary>
        Input = 0,
        TargetConverted = 1,
        Converted = 2,
        TargetNotConverted = 3,
        InputError = 4,
        FixedConverted = 5,
    }

    /// <summary>
    /// Start and length of one clause, built by GetClauses from consecutive boundary offsets. For
    /// boundaries 0, 3 and 5 it yields (0,3) and (3,2).
    /// </summary>
    internal struct ImeClause
    {
        private int start;
        private int length;

        public ImeClause(int start, int length)
        {
            this.start = start;
            this.length = length;
        }

        public int Start
        {
            get { return start; }
        }

        public int Length
        {
            get { return length; }
        }

        /// <summary>
        /// Substring throws ArgumentOutOfRangeException when the clause runs past the end of text,
        /// and a null text throws as well. Pass the string that the clauses were read alongside.
        /// </summary>
        public string Extract(string text)
        {
            return text.Substring(start, length);
        }
    }

    internal delegate void ImeCharEventHandler(object sender, ImeCharEventArgs e);
    #endregion

    #region candidate
    /// <summary>
    /// Style of a candidate list.
    /// </summary>
    internal enum ImeCandidateStyle : int
    {
        /// <summary>
        /// Values are read as the style field of the native candidate list in
        /// ImeCandidateWindow.Candidates and cast without checking.
        /// </summary>
        Reading = 0,
        Code = 1,
        Meaning = 2,
        Radical = 3,
        Stroke = 4,
        Custom = 5,
    }

    internal sealed class ImeCandidateList
    {
        private ImeCandidateStyle style;
        /// <summary>
        /// Public, mutable and possibly null, as it is in Empty. Count and the indexer both handle
        /// the null case.
        /// </summary>
        public string[] Items;
        public ImeCandidateList(ImeCandidateStyle style, string[] items)
        {
            this.style = style;
            this.Items = items;
        }
        public ImeCandidateStyle Style
        {
            get { return style; }
        }
        public int Count
        {
            get
            {
                return Items == null ? 0 : Items.Length;
            }
        }

        /// <summary>
        /// A null Items throws ArgumentOutOfRangeException. An index outside a non-null array
        /// throws the array's own IndexOutOfRangeException instead.
        /// </summary>
        public string this[int index]
        {
            get
            {
                if (Items == null)
                    throw new ArgumentOutOfRangeException();
                return Items[index];
            }
        }
        /// <summary>
        /// Shared instance returned whenever a candidate window is hidden or has no context. Items
        /// is a public field, so assigning to it here would change what every caller sees.
        /// </summary>
        public static readonly ImeCandidateList Empty = new ImeCandidateList(ImeCandidateStyle.Reading, null);
    }
    #region events
    internal delegate void ImeCandidateIndicesEventHandler(object sender, ImeCandidateIndicesEventArgs e);
    #endregion
    #endregion
}
