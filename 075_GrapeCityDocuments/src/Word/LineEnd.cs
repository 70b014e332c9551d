/*
 * Holds the end style of one line end (type, width and length) in the shared store, plus a
 * suppression flag kept only in this object. While the flag is set, the getters report None,
 * Medium and Medium regardless of stored values, and the setters discard writes. Equality and
 * hashing are built on these reported values.
 */
using GrapeCity.Documents.Core;
using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies the line end appearance for a line.
    /// </summary>
    public class LineEnd : FormattingBag
    {
        /// <summary>
        /// Kept in a field, not in the store, so it affects only this wrapper instance.
        /// </summary>
        private bool isSuppressed;
        internal LineEnd(IFormattingSource2 drawingAttributesCache, string rootKey) : base(drawingAttributesCache, rootKey)
        {
        }
        internal LineEnd(IFormattingSource2 sourceDrawingAttributesCache, string rootKey, LineEnd source) : base(sourceDrawingAttributesCache, rootKey)
        {
            source.CopyFormattingsTo(sourceDrawingAttributesCache);
            // The flag is not a stored value, so it is assigned here in addition to copying the
            // formatting.
            IsSuppressed = source.IsSuppressed;
        }

        /// <summary>
        /// Specifies the line end type.
        /// </summary>
        public LineEndType Type
        {
            get
            {
                if (IsSuppressed)
                {
                    return LineEndType.None;
                }

                return GetPropertyFormatting(LineEndType.None);
            }
            set
            {
                // A write while suppressed is dropped without error, and the earlier stored type
                // shows again once IsSuppressed turns false.
                if (!IsSuppressed)
                {
                    SetPropertyFormatting(value);
                }
            }
        }

        /// <summary>
        /// Specifies the line end width.
        /// </summary>
        public LineEndWidth Width
        {
            get
            {
                if (IsSuppressed)
                {
                    return LineEndWidth.Medium;
                }

                return GetPropertyFormatting(LineEndWidth.Medium);
            }
            // Width follows the same rule as Type: the write is ignored while suppressed.
            set
            { if (!IsSuppressed) { SetPropertyFormatting(value); } }
        }

        /// <summary>
        /// Specifies the line end length.
        /// </summary>
        public LineEndLength Length
        {
            get
            {
                if (IsSuppressed)
                {
                    return LineEndLength.Medium;
                }

                return GetPropertyFormatting(LineEndLength.Medium);
            }
            set { if (!IsSuppressed) { SetPropertyFormatting(value); } }
        }

        internal bool IsSuppressed
        {
            get => isSuppressed;
            set => isSuppressed = value;
        }

        internal bool HasDirectType => HasDirectPropertyFormatting();

        internal bool HasDirectWidth => HasDirectPropertyFormatting();

        internal bool HasDirectLength => HasDirectPropertyFormatting();

        /// <inheritdoc/>
        public override bool Equals(object fmt)
        {
            if (!(fmt is LineEnd lineEnd))
            {
                return false;
            }

            // Compares the reported values, so a suppressed end equals an unsuppressed one that
            // stores None, Medium and Medium.
            if (Type != lineEnd.Type || Width != lineEnd.Width || Length != lineEnd.Length)
            {
                return false;
            }

            return true;
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Built from the same three reported values that Equals compares, so equal ends hash
            // alike.
            return HashHelper.Combine(Type, Width, Length);
        }
    }
}
