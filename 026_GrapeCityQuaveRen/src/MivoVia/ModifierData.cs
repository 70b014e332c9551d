using System.Drawing;

namespace MivoVia
{
    /// <summary>
    /// Holds the cached table of modifiers
    /// </summary>
    internal sealed class ModifierData
    {
        /// <summary>
        /// Holds color value
        /// </summary>
        public Color m_color;

        /// <summary>
        /// Holds integer value
        /// </summary>
        public int m_int;

        /// <summary>
        /// Holds float value
        /// </summary>
        public float m_float;

        /// <summary>
        /// Holds string value
        /// </summary>
        public string m_string;

        /// <summary>
        /// Holds unit value
        /// </summary>
        public eCSSUnit m_unit;

        /// <summary>
        /// Creates new instance of the class
        /// </summary>
        public ModifierData()
        {

        }
        /// <summary>
        /// Creates a new instance of the class with the given value
        /// </summary>
        /// <param name="value">Value to be stored</param>
        public ModifierData(string value)
        {
            // Only the string field is set; the other fields keep their defaults.
            m_string = value;
        }

    }
}
