using System;
using System.Globalization;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a breakpoint.
    /// </summary>
    public class Break : Text
    {
        private BreakType _type;
        private BreakClear _breakClear;

        internal Break(Body body) : this(body, BreakType.TextWrapping)
        {
        }

        internal Break(Body body, BreakType type)
            : this(body, type, BreakClear.None)
        {
        }

        /// <summary>
        /// Stored as a single newline character; the type and clear settings carry the actual break
        /// meaning.
        /// </summary>
        internal Break(Body body, BreakType type, BreakClear breakClear)
            : base(body, '\n'.ToString(CultureInfo.InvariantCulture), false)
        {
            Type = type;
            Clear = breakClear;
        }

        /// <summary>
        /// Gets or sets a <see cref="BreakType"/> value that represents the type of break this object indicate.
        /// </summary>
        public BreakType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        /// <summary>
        /// Gets or sets a <see cref="BreakClear"/> value that indicate direction
        /// in which wrapping should be restarted after a given type of break.
        /// Relevant only if <see cref="Type"/> is <see cref="BreakType.TextWrapping"/>.
        /// </summary>
        public BreakClear Clear
        {
            get { return _breakClear; }
            set { _breakClear = value; }
        }

        /// <inheritdoc/>
        public override string Value
        {
            get { return base.Value; }
            // The character is fixed by the break kind; use Type instead of changing text.
            set { throw new IsReadOnlyException(); }
        }

        /// <summary>
        /// Not supported. Split a <see cref="Break"/> is not possible.
        /// </summary>
        public override Text Split(int position)
        {
            throw new ContentNotSplittableException();
        }

        internal override GrapeCity.Documents.Core.ContentKind ContentKind => GrapeCity.Documents.Core.ContentKind.Break;

        internal override ContentObject Split2()
        {
            throw new ContentNotSplittableException();
        }

        internal override ContentObject Clone(Body newParent)
        {
            Break breakChar = new Break(newParent);
            breakChar.Type = Type;
            breakChar.Clear = Clear;
            breakChar.PreserveSpace = PreserveSpace;
            // The constructor already set a newline; copying Value keeps any value set internally
            // through SetValue.
            if (Value != null)
            {
                breakChar.SetValue(Value);
            }
            return breakChar;
        }

        /// <summary>
        /// Assumes other is a Break; break type and clear direction must both match besides the
        /// base comparison.
        /// </summary>
        internal override bool MatchesStructure(ContentObject other)
        {
            Break t = other as Break;
            if (Clear != t.Clear)
            {
                return false;
            }
            if (Type != t.Type)
            {
                return false;
            }
            return base.MatchesStructure(t);
        }

    }
}
