/*
 * Holds theme font settings for expressions: family and size are stored as given, while Style and
 * Weight accept only strings that name a member of the FontStyle or FontWeight enum and otherwise
 * keep their previous value and trace an error.
 */
using System;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.QuaveRen.PageReportModel;
using Length = GrapeCity.QuaveRen.Extensibility.Definition.Components.Length;

namespace GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes
{
    /// <summary>
    /// Provides font information for external typeface data types.
    /// </summary>
    [Serializable]
    public sealed class Font
    {
        private string _family = string.Empty;
        private Length _size = (Length)string.Empty;
        private string _style = string.Empty;
        private string _weight = string.Empty;

        /// <summary>
        /// Constructor for Font.
        /// </summary>
        public Font()
        {
        }

        /// <summary>
        /// The font name.
        /// </summary>
        public string Family { get { return _family; } set { _family = value; } }

        /// <summary>
        /// The font size.
        /// </summary>
        public Length Size { get { return _size; } set { _size = value; } }

        /// <summary>
        /// The font style name.
        /// </summary>
        public string Style
        {
            get
            {
                return _style;
            }
            set
            {
                // Enum.IsDefined matches the string against member names exactly, including case,
                // and a null value makes it throw ArgumentNullException.
                if (System.Enum.IsDefined(typeof(FontStyle), (string)value))
                {
                    _style = value;
                }
                else
                {
                    // A rejected value is only traced and no exception reaches the caller; since
                    // no enum member has an empty name, the empty default can't be restored
                    // through this setter.
                    DiagContext.Data.TraceError("Unable to set Font.Style string to " + value);
                }
            }
        }

        /// <summary>
        /// The font weight name.
        /// </summary>
        public string Weight
        {
            get
            {
                return _weight;
            }
            set
            {
                // Same rule as Style, checked against FontWeight.
                if (System.Enum.IsDefined(typeof(FontWeight), (string)value))
                {
                    _weight = value;
                }
                else
                {
                    DiagContext.Data.TraceError("Unable to set Font.Weight string to " + value);
                }
            }
        }

    }
}
