/*
 * Describes an inline item that carries an arbitrary object, together with a size that is never
 * negative, horizontal and vertical placement with offsets, limit values, a wrap side and several
 * flags. It adds nothing to the text stream: it reports zero code points and zero characters,
 * writes nothing, and maps any index to one fixed negative value. The ObjectRect setters and the
 * Left, Top, Right and Bottom slots are internal, so only code in the same assembly can fill them;
 * outside callers configure the item and read it back. Clone goes through the copy constructor.
 */
using GrapeCity.Documents.Drawing;
using System;

namespace GrapeCity.Documents.Text
{
    public class AnchoredObject : Inline
    {
        /// <summary>
        /// Held as a plain object reference, so the copy constructor makes the copy point at the
        /// same instance rather than duplicating it.
        /// </summary>
        private object m_Object;
        private ObjectRect m_ContentObjectRect;
        private ObjectRect m_ObjectRect;
        private float m_Width;
        private float m_Height;
        /// <summary>
        /// The four m_Cached* fields back the internal Left, Top, Right and Bottom properties. This
        /// class only stores and copies them and never computes them.
        /// </summary>
        private float m_CachedLeft;
        private float m_CachedTop;
        private float m_CachedRight;
        private float m_CachedBottom;
        private WrapSide m_WrapSide;
        private HorizontalPosition m_HorizontalPosition;
        private VerticalPosition m_VerticalPosition;
        private float m_HorizontalOffset;
        private float m_VerticalOffset;
        private float m_MinLeft;
        private float m_MaxRight;
        private float m_MinTop;
        private float m_MaxBottom;
        private bool m_AttachToPreviousChar;
        private bool m_KeepInHorizontalBounds;
        private bool m_KeepInVerticalBounds;
        private bool m_WrapWithText;

        /// <summary>
        /// Everything stays at its default: no object, zero size and offsets, default enum values
        /// and all flags false.
        /// </summary>
        public AnchoredObject()
        {
        }

        public AnchoredObject(float width, float height, bool wrapWithText)
        {
            // Negative sizes are clamped to zero, so a width of -5 stores 0. The Width and Height
            // setters apply the same rule, which keeps the stored size from ever going negative.
            m_Width = Math.Max(0, width);
            m_Height = Math.Max(0, height);
            m_WrapWithText = wrapWithText;
        }

        /// <summary>
        /// Chains to the sized constructor first, so clamping and the wrap flag are applied before
        /// the two positions are assigned. Both offsets stay 0.
        /// </summary>
        public AnchoredObject(float width, float height, bool wrapWithText,
            HorizontalPosition horizontalPosition,
            VerticalPosition verticalPosition
        ) : this(width, height, wrapWithText)
        {
            m_HorizontalPosition = horizontalPosition;
            m_VerticalPosition = verticalPosition;
        }

        /// <summary>
        /// Same chaining as above, with both offsets set as well.
        /// </summary>
        public AnchoredObject(float width, float height, bool wrapWithText,
            HorizontalPosition horizontalPosition,
            VerticalPosition verticalPosition,
            float horizontalOffset,
            float verticalOffset
        ) : this(width, height, wrapWithText)
        {
            m_HorizontalPosition = horizontalPosition;
            m_VerticalPosition = verticalPosition;
            m_HorizontalOffset = horizontalOffset;
            m_VerticalOffset = verticalOffset;
        }

        /// <summary>
        /// Carries over every field except m_ContentObjectRect and m_ObjectRect. A copy, and
        /// therefore a Clone, starts with those two rects at their default value until the internal
        /// setters assign them again.
        /// </summary>
        public AnchoredObject(AnchoredObject source)
        {
            m_Object = source.m_Object;
            m_Width = source.m_Width;
            m_Height = source.m_Height;
            m_CachedLeft = source.m_CachedLeft;
            m_CachedTop = source.m_CachedTop;
            m_CachedRight = source.m_CachedRight;
            m_CachedBottom = source.m_CachedBottom;
            m_WrapSide = source.m_WrapSide;
            m_HorizontalPosition = source.m_HorizontalPosition;
            m_VerticalPosition = source.m_VerticalPosition;
            m_HorizontalOffset = source.m_HorizontalOffset;
            m_VerticalOffset = source.m_VerticalOffset;
            m_MinLeft = source.m_MinLeft;
            m_MaxRight = source.m_MaxRight;
            m_MinTop = source.m_MinTop;
            m_MaxBottom = source.m_MaxBottom;
            m_KeepInHorizontalBounds = source.m_KeepInHorizontalBounds;
            m_KeepInVerticalBounds = source.m_KeepInVerticalBounds;
            m_AttachToPreviousChar = source.m_AttachToPreviousChar;
            m_WrapWithText = source.m_WrapWithText;
        }

        public object Object
        {
            get => m_Object;
            set => m_Object = value;
        }

        /// <summary>
        /// The rect of the content of the object.
        /// </summary>
        public ObjectRect ContentObjectRect
        {
            get => m_ContentObjectRect;
            internal set => m_ContentObjectRect = value;
        }

        /// <summary>
        /// The rect of the object.
        /// </summary>
        public ObjectRect ObjectRect
        {
            get => m_ObjectRect;
            internal set => m_ObjectRect = value;
        }

        public float Width
        {
            get => m_Width;
            set => m_Width = Math.Max(0, value);
        }

        public float Height
        {
            get => m_Height;
            set => m_Height = Math.Max(0, value);
        }

        public HorizontalPosition HorizontalPosition
        {
            get => m_HorizontalPosition;
            set => m_HorizontalPosition = value;
        }

        public VerticalPosition VerticalPosition
        {
            get => m_VerticalPosition;
            set => m_VerticalPosition = value;
        }

        public float HorizontalOffset
        {
            get => m_HorizontalOffset;
            set => m_HorizontalOffset = value;
        }

        public float VerticalOffset
        {
            get => m_VerticalOffset;
            set => m_VerticalOffset = value;
        }

        public float MinLeft
        {
            get => m_MinLeft;
            set => m_MinLeft = value;
        }

        public float MaxRight
        {
            get => m_MaxRight;
            set => m_MaxRight = value;
        }

        public float MinTop
        {
            get => m_MinTop;
            set => m_MinTop = value;
        }

        public float MaxBottom
        {
            get => m_MaxBottom;
            set => m_MaxBottom = value;
        }

        public bool KeepInHorizontalBounds
        {
            get => m_KeepInHorizontalBounds;
            set => m_KeepInHorizontalBounds = value;
        }

        public bool KeepInVerticalBounds
        {
            get => m_KeepInVerticalBounds;
            set => m_KeepInVerticalBounds = value;
        }

        public bool AttachToPreviousChar
        {
            get => m_AttachToPreviousChar;
            set => m_AttachToPreviousChar = value;
        }

        public bool WrapWithText
        {
            get => m_WrapWithText;
            set => m_WrapWithText = value;
        }

        public WrapSide WrapSide
        {
            get => m_WrapSide;
            set => m_WrapSide = value;
        }

        /// <summary>
        /// Plain storage for the cached edges. It does no clamping and has no link to Width, Height
        /// or the offsets.
        /// </summary>
        internal float Left { get => m_CachedLeft; set => m_CachedLeft = value; }

        internal float Top { get => m_CachedTop; set => m_CachedTop = value; }

        internal float Right { get => m_CachedRight; set => m_CachedRight = value; }

        internal float Bottom { get => m_CachedBottom; set => m_CachedBottom = value; }

        /// <summary>
        /// Returns a new AnchoredObject built by the copy constructor. The wrapped Object is
        /// shared, and the two rects are not copied.
        /// </summary>
        internal override Inline Clone()
        {
            return new AnchoredObject(this);
        }

        /// <summary>
        /// Contributes zero code points whatever the direction or centering flags are. The item
        /// therefore takes no slot in the code point array, and WriteCodePoints has nothing to
        /// write.
        /// </summary>
        internal override int CountCodePoints(bool rightToLeft, bool normalizeToLineCenter)
        {
            return 0;
        }

        internal override void WriteCodePoints(int[] codePoints, int startIndex)
        {
        }

        /// <summary>
        /// Agrees with CountCodePoints: there are no characters, and GetChars returns an empty
        /// string.
        /// </summary>
        public override int GetCharCount()
        {
            return 0;
        }

        public override string GetChars()
        {
            return string.Empty;
        }

        /// <summary>
        /// Ignores the index and returns a fixed negative value. MapEndIndex returns the same
        /// value.
        /// </summary>
        internal override int MapStartIndex(int index)
        {
            return -100000000;
        }

        internal override int MapEndIndex(int index)
        {
            return -100000000;
        }
    }
}
