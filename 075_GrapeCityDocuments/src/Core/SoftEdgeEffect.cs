/*
 * Describes an EdgeOffsets effect entry: four side offsets, each held in the shared store and
 * limited to 0 to 100 inclusive, plus a list of path segments reached through Points. Each
 * PathSegment carries a mark kind and two points whose coordinates are also limited to 0 to 100.
 * PathSegmentList creates segments through a cached factory delegate and sets the mark kind as
 * part of Add. All values go through the same IFormattingSource2 store, and the segment list is
 * built over its owner's store and root key.
 */
using System;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class EdgeOffsets : FormattingEffect
    {
        internal EdgeOffsets(IFormattingSource2 drawingAttributesCache, string rootKey) : base(drawingAttributesCache, rootKey, EffectKind.EdgeOffsets)
        {
        }
        /// <summary>
        /// Cached wrapper behind Points; it stays null until the first read.
        /// </summary>
        private PathSegmentList points;
        public float Top
        {
            get => GetPropertyFormatting(0f);
            set
            {
                // Every side uses the same inclusive bounds, so 100 is kept while 100.5 throws
                // with the side's name in the message.
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, "Top"));
                }
                SetPropertyFormatting(value);
            }
        }
        public float Bottom
        {
            get => GetPropertyFormatting(0f);
            set
            {
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, "Bottom"));
                }
                SetPropertyFormatting(value);
            }
        }
        public float Left
        {
            get => GetPropertyFormatting(0f);
            set
            {
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, "Left"));
                }
                SetPropertyFormatting(value);
            }
        }
        public float Right
        {
            get
            {
                return GetPropertyFormatting(0f);
            }
            set
            {
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, "Right"));
                }
                SetPropertyFormatting(value);
            }
        }
        public PathSegmentList Points
        {
            get
            {
                // Built on first access over this entry's store and root key, so the segment list
                // shares the owner's root key rather than getting a separate one.
                if (points == null)
                {
                    points = new PathSegmentList(Store, RootKey);
                }
                return points;
            }
        }
    }
    /// <summary>
    /// One segment of a PathSegmentList; it wraps the values stored under the root key the list
    /// gives it.
    /// </summary>
    internal class PathSegment : FormattingBag
    {
        internal PathSegment(IFormattingSource2 drawingAttributesCache, string rootKey) : base(drawingAttributesCache, rootKey)
        {
        }
        public MarkKind MarkType
        {
            // Reads Background when nothing is stored. The setter is internal, so callers outside
            // the assembly cannot change it; PathSegmentList.Add sets it.
            get => GetPropertyFormatting(MarkKind.Background);
            internal set => SetPropertyFormatting(value);
        }
        public float X1
        {
            get => GetPropertyFormatting(0f);
            set
            {
                // All four coordinates share the 0-to-100 inclusive range, so X1 = 50 is stored
                // while X1 = -1 throws.
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, "X1"));
                }
                SetPropertyFormatting(value);
            }
        }
        public float Y1
        {
            get => GetPropertyFormatting(0f);
            set
            {
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, "Y1"));
                }
                SetPropertyFormatting(value);
            }
        }
        public float X2
        {
            get => GetPropertyFormatting(0f);
            set
            {
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, "X2"));
                }
                SetPropertyFormatting(value);
            }
        }
        public float Y2
        {
            // Y2 names its key explicitly, whereas X1, Y1 and X2 call the overloads without a key
            // argument.
            get => GetPropertyFormatting(0f, "Y2");
            set
            {
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0f, 100f, "Y2"));
                }
                SetPropertyFormatting(value, "Y2");
            }
        }
    }
    internal class PathSegmentList : FormattingBagList<PathSegment>
    {
        /// <summary>
        /// The factory delegate is created during the first construction and stored in
        /// Factory.Creator, so later lists reuse that same delegate.
        /// </summary>
        internal PathSegmentList(IFormattingSource2 drawingAttributesCache, string rootKey) : base(drawingAttributesCache, rootKey, PathSegmentList.Factory.Creator ?? (PathSegmentList.Factory.Creator = new Func<IFormattingSource2, string, PathSegment>(PathSegmentList.Factory.Instance.Create)))
        {
        }
        internal PathSegment Add(MarkKind markType)
        {
            // Inserts at Count, which appends, and only then sets MarkType; until that line runs,
            // the new segment reads Background.
            PathSegment segment = Insert(Count);
            segment.MarkType = markType;
            return segment;
        }

        [Serializable]
        private sealed class Factory
        {
            /// <summary>
            /// The single instance whose Create method backs the cached Creator delegate.
            /// </summary>
            public static readonly PathSegmentList.Factory Instance = new PathSegmentList.Factory();
            public static Func<IFormattingSource2, string, PathSegment> Creator;

            public Factory()
            {
            }

            /// <summary>
            /// Only wraps the given store and key; no values are written here.
            /// </summary>
            internal PathSegment Create(IFormattingSource2 drawingAttributesCache, string rootKey) => new PathSegment(drawingAttributesCache, rootKey);
        }
    }
}
