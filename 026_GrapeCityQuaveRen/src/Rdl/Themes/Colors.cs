using System;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Rdl.Themes
{
    /// <summary>
    /// Holds the base colors of a theme
    /// </summary>
    [Serializable]
    public class Colors
    {
        /// <summary>
        /// Indexed by BaseColor, so the enum order must match the array slots and BaseColorCount.
        /// </summary>
        private readonly string[] _colors;
        /// <summary>
        /// Must equal the number of BaseColor members; a larger enum would index past the array.
        /// </summary>
        private const int BaseColorCount = 12;
        /// <summary>
        /// The number of color derivations, i.e the number of different color lightnesses and darknesses which will be serialized
        /// </summary>
        public const int ColorDerivationCount = 6;

        /// <summary>
        /// Initializes the contained colors to empty state.
        /// </summary>
        public Colors()
        {
            // Every slot starts as null until set.
            _colors = new string[BaseColorCount];
        }

        /// <summary>
        /// The dark 1 Color.
        /// </summary>
        public string Dark1
        {
            get { return _colors[(int)BaseColor.Dark1]; }
            set { _colors[(int)BaseColor.Dark1] = value; }
        }

        /// <summary>
        /// The light 1 color.
        /// </summary>
        public string Light1
        {
            get { return _colors[(int)BaseColor.Light1]; }
            set { _colors[(int)BaseColor.Light1] = value; }
        }

        /// <summary>
        /// The dark 2 color.
        /// </summary>
        public string Dark2
        {
            get { return _colors[(int)BaseColor.Dark2]; }
            set { _colors[(int)BaseColor.Dark2] = value; }
        }

        /// <summary>
        /// The light 2 color.
        /// </summary>		
        public string Light2
        {
            get { return _colors[(int)BaseColor.Light2]; }
            set { _colors[(int)BaseColor.Light2] = value; }
        }

        /// <summary>
        /// The accent 1 color.
        /// </summary>
        public string Accent1
        {
            get { return _colors[(int)BaseColor.Accent1]; }
            set { _colors[(int)BaseColor.Accent1] = value; }
        }

        /// <summary>
        /// The accent 2 color.
        /// </summary>
        public string Accent2
        {
            get { return _colors[(int)BaseColor.Accent2]; }
            set { _colors[(int)BaseColor.Accent2] = value; }
        }

        /// <summary>
        /// The accent 3 color.
        /// </summary>
        public string Accent3
        {
            get { return _colors[(int)BaseColor.Accent3]; }
            set { _colors[(int)BaseColor.Accent3] = value; }
        }

        /// <summary>
        /// The accent 4 color.
        /// </summary>
        public string Accent4
        {
            get { return _colors[(int)BaseColor.Accent4]; }
            set { _colors[(int)BaseColor.Accent4] = value; }
        }

        /// <summary>
        /// The accent 5 color.
        /// </summary>	
        public string Accent5
        {
            get { return _colors[(int)BaseColor.Accent5]; }
            set { _colors[(int)BaseColor.Accent5] = value; }
        }

        /// <summary>
        /// The accent 6 color
        /// </summary>
        public string Accent6
        {
            get { return _colors[(int)BaseColor.Accent6]; }
            set { _colors[(int)BaseColor.Accent6] = value; }
        }

        /// <summary>
        /// The hyperlink color.
        /// </summary>
        public string Hyperlink
        {
            get { return _colors[(int)BaseColor.Hyperlink]; }
            set { _colors[(int)BaseColor.Hyperlink] = value; }
        }

        /// <summary>
        /// The followed hyperlink color.
        /// </summary>
        public string HyperlinkFollowed
        {
            get { return _colors[(int)BaseColor.HyperlinkFollowed]; }
            set { _colors[(int)BaseColor.HyperlinkFollowed] = value; }
        }

        /// <summary>
        /// Returns a color at a given zero-based index.
        /// </summary>
        /// <param name="baseColorIndex">The zero-based index of the base color to be retrieved.</param>
        /// <returns>The color as a string in the format #RRGGBB </returns>
        public string this[int baseColorIndex]
        {
            get
            {
                // Out of range returns null and logs instead of throwing.
                if (baseColorIndex < 0 || baseColorIndex >= BaseColorCount)
                {
                    Trace.TraceError("Invalid baseColorIndex: " + baseColorIndex.ToString());
                    return null;
                }
                return _colors[baseColorIndex];
            }
        }

        

        /// <summary>
        /// Returns a color using its base color name.
        /// </summary>
        /// <param name="name">A string containing the name of the base color to be retrieved.</param>
        /// <returns>The color as a string in the format #RRGGBB </returns>
        public string this[string name]
        {
            get 
            {
                try 
                {
                    // Case-insensitive, so "accent1" works; a null name throws
                    // ArgumentNullException, which is not caught here.
                    BaseColor value = (BaseColor)Enum.Parse(typeof(BaseColor), name, true);
                    // A numeric string such as "20" parses to an undefined enum value and throws
                    // IndexOutOfRangeException, which is not caught.
                    return _colors[(int)value];
                }
                catch (ArgumentException x)
                {
                    Trace.TraceError("Unable to locate color named '" + name + "' Exception: " + x.ToString());
                }
                return null;
            }
        }

        ///<summary>
        /// Indicates one of the 12 core theme colors.
        ///</summary>
        public enum BaseColor
        {
            /// <summary>
            /// The color Dark 1 as used in a rich text box. 
            /// </summary>
            Dark1 = 0,

            /// <summary>
            /// The color Light 1 as used in a rich text box. 
            /// </summary>
            Light1,

            /// <summary>
            /// The color Dark 2 as used in a rich text box. 
            /// </summary>
            Dark2,

            /// <summary>
            /// The color Light 2 as used in a rich text box. 
            /// </summary>
            Light2,

            /// <summary>
            /// The color Accent 1 as used in a rich text box. 
            /// </summary>
            Accent1,

            /// <summary>
            /// The color Accent 2 as used in a rich text box. 
            /// </summary>
            Accent2,

            /// <summary>
            /// The color Accent 3 as used in a rich text box. 
            /// </summary>
            Accent3,

            /// <summary>
            /// The color Accent 4 as used in a rich text box. 
            /// </summary>
            Accent4,

            /// <summary>
            /// The color Accent 5 as used in a rich text box. 
            /// </summary>
            Accent5,

            /// <summary>
            /// The color Accent 6 as used in a rich text box. 
            /// </summary>
            Accent6,

            /// <summary>
            /// The color used on hyperlink text. 
            /// </summary>
            Hyperlink,

            /// <summary>
            /// The color used on hyperlink text after the link has been used. 
            /// </summary>
            HyperlinkFollowed
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="colors">The colors to copy.</param>
        protected Colors(Colors colors) : this()
        {
            for (int i = 0; i < BaseColorCount; i++)
            {
                // Strings are immutable, so copying the references gives an independent copy.
                _colors[i] = colors._colors[i];
            }
        }
    }
}
