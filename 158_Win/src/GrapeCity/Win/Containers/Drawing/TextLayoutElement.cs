/*
 * Maps text alignment combined with image position to a single int that the Alignment property
 * exposes. Callers pick a value through a two-level path: a nested class named for the text
 * position, then a property named for the image side. The code is packed from three fields:
 * horizontal placement in the low digits (0 to 4), vertical placement as 0, 16 or 32, and image
 * side as 0, 256, 512 or 768. Every getter builds a new instance, and the class shown has no
 * equality override, so compare Alignment values, not references.
 */
namespace GrapeCity.Win.Containers.Drawing
{
    /// <summary>
    /// <para>TextLayout value have converted int value.</para>
    /// </summary>
    public class TextLayoutElement
    {
        /// <summary>
        /// Holds the packed code; it is set only by the private constructor, so instances cannot
        /// change after creation.
        /// </summary>
        private int value;
        /// <summary>
        /// Constructor
        /// </summary>
        private TextLayoutElement(int value)
        {
            // Nothing checks the value here; every public getter passes one of the fixed codes
            // listed in the nested classes.
            this.value = value;
        }
        /// <summary>
        /// TextLayout Value
        /// </summary>
        public int Alignment { get { return this.value; } }

        /// <summary>
        /// Default
        /// </summary>
        public static TextLayoutElement Default { get { return new TextLayoutElement(0); } }

        /// <summary>
        /// Top row: the vertical part is 0, so each code is just horizontal placement plus image
        /// offset; Default (0) equals TopLeft.LeftImage.
        /// </summary>
        public class TopLeft
        {
            /// <summary>
            /// Left image adds 0, so this code is 0 + 0 + 0 = 0.
            /// </summary>
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(0); } }
            /// <summary>
            /// Top image adds 512: 512 + 0 + 0 = 512.
            /// </summary>
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(512); } }
            /// <summary>
            /// Right image adds 256: 256 + 0 + 0 = 256.
            /// </summary>
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(256); } }
            /// <summary>
            /// Bottom image adds 768, the largest image offset: 768 + 0 + 0 = 768.
            /// </summary>
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(768); } }
        }
        /// <summary>
        /// Horizontal part is 1; each member is 1 plus that member's image offset.
        /// </summary>
        public class TopCenter
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(1); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(513); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(257); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(769); } }
        }
        /// <summary>
        /// Horizontal part is 2, the last value before the justify modes.
        /// </summary>
        public class TopRight
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(2); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(514); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(258); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(770); } }
        }
        /// <summary>
        /// Horizontal part is 3; the codes 3, 515, 259 and 771 follow the same image offsets.
        /// </summary>
        public class TopJustify
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(3); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(515); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(259); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(771); } }
        }
        /// <summary>
        /// Horizontal part is 4, the highest horizontal value, so it stays below 16 and never
        /// spills into the vertical part.
        /// </summary>
        public class TopJustifyWithSpace
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(4); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(516); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(260); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(772); } }
        }
        /// <summary>
        /// Middle row adds 16 to the vertical part; for example MiddleLeft.TopImage is 512 + 16 + 0
        /// = 528.
        /// </summary>
        public class MiddleLeft
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(16); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(528); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(272); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(784); } }
        }
        /// <summary>
        /// Traced: MiddleCenter.TopImage is 512 (top image) + 16 (middle) + 1 (center) = 529.
        /// </summary>
        public class MiddleCenter
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(17); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(529); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(273); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(785); } }
        }
        /// <summary>
        /// Horizontal part 2 with the middle offset 16, giving 18, 530, 274 and 786.
        /// </summary>
        public class MiddleRight
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(18); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(530); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(274); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(786); } }
        }
        public class MiddleJustify
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(19); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(531); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(275); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(787); } }
        }
        public class MiddleJustifyWithSpace
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(20); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(532); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(276); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(788); } }
        }
        /// <summary>
        /// Bottom row adds 32 to the vertical part; BottomLeft.LeftImage is 0 + 32 + 0 = 32.
        /// </summary>
        public class BottomLeft
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(32); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(544); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(288); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(800); } }
        }
        /// <summary>
        /// BottomCenter.RightImage traces to 256 + 32 + 1 = 289.
        /// </summary>
        public class BottomCenter
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(33); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(545); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(289); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(801); } }
        }
        public class BottomRight
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(34); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(546); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(290); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(802); } }
        }
        public class BottomJustify
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(35); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(547); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(291); } }
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(803); } }
        }
        /// <summary>
        /// Holds the largest horizontal and vertical parts together, so its codes are the highest
        /// in each image group.
        /// </summary>
        public class BottomJustifyWithSpace
        {
            public static TextLayoutElement LeftImage { get { return new TextLayoutElement(36); } }
            public static TextLayoutElement TopImage { get { return new TextLayoutElement(548); } }
            public static TextLayoutElement RightImage { get { return new TextLayoutElement(292); } }
            /// <summary>
            /// 768 (bottom image) + 32 (bottom) + 4 (justify with space) = 804, the largest code
            /// any getter returns.
            /// </summary>
            public static TextLayoutElement BottomImage { get { return new TextLayoutElement(804); } }
        }
    }

}
