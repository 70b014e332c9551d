namespace GrapeCity.Win.Containers.Drawing
{
    /// <summary>
    /// <para>TextEffect value have converted int value.</para>
    /// <para>Flat	0 Default. Draw without special effect.</para>
    /// <para>Inset	1 Draw with inset effect.</para>
    /// <para>Raised	2 Draw with raised effect.</para>
    /// <para>InsetLite	3 Draw with inset lite effect.</para>
    /// <para>RaisedLite	4 Draw with raised lite effect.</para>
    /// </summary>
    public class TextEffectElement
    {
        /// <summary>
        /// The value is fixed at construction. Flat and Default both hold 0, and the other presets
        /// hold 1 through 4.
        /// </summary>
        private int value;
        /// <summary>
        /// Constructor
        /// </summary>
        private TextEffectElement(int value)
        {
            // No range check is made. Only the static presets below can create instances.
            this.value = value;
        }
        /// <summary>
        /// TextEffect Value
        /// </summary>
        public int Effect { get { return this.value; } }

        /// <summary>
        /// Default
        /// </summary>
        public static TextEffectElement Default { get { return new TextEffectElement(0); } }
        /// <summary>
        /// Flat
        /// </summary>
        public static TextEffectElement Flat { get { return new TextEffectElement(0); } }
        /// <summary>
        /// Inset
        /// </summary>
        public static TextEffectElement Inset { get { return new TextEffectElement(1); } }
        /// <summary>
        /// Raised
        /// </summary>
        public static TextEffectElement Raised { get { return new TextEffectElement(2); } }
        /// <summary>
        /// InsetLite
        /// </summary>
        public static TextEffectElement InsetLite { get { return new TextEffectElement(3); } }
        /// <summary>
        /// RaisedLite
        /// </summary>
        public static TextEffectElement RaisedLite { get { return new TextEffectElement(4); } }
    }
}
