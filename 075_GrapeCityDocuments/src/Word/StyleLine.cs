using GrapeCity.Documents.Core;
using System;
using System.Linq;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Defines the line formatting that should be applied to a shape based on the style that is defined for it.
    /// </summary>
    public class StyleLine : FormattingBag
    {
        internal StyleLine(IFormattingSource2 root, string path) : base(root, path)
        {
        }


        /// <summary>
        /// Returns the <see cref="LineFormat"/> from the theme's <see cref="FormatScheme"/> that is referenced by this <see cref="StyleLine"/>.
        /// </summary>
        public LineFormat ThemeLine
        {
            get
            {
                int index = (int)ThemeLineIndex;
                // Index 0 means no theme line; the stored value is unsigned, so after the cast
                // only values of 2^31 and above turn negative, and -1 is the cast of
                // uint.MaxValue.
                if (index == -1 || index == 0)
                    return null;

                // Stored indexes are one-based, so 1 selects the first entry in the theme's Lines.
                index--;

                LineFormatList lineList = Store.Document.Document.Theme.FormatScheme.Lines;

                // An index past the end of the theme's line list gives null rather than throwing.
                if (index >= lineList.Count)
                    return null;

                return lineList[index];
            }

            set
            {
                if (value == null)
                {
                    ThemeLineIndex = 0;
                    return;
                }

                LineFormatList lineList = Store.Document.Document.Theme.FormatScheme.Lines;

                int indx = lineList.IndexOf(value);
                // Only line formats that belong to the current theme's format scheme can be
                // assigned.
                if (indx == -1)
                {
                    throw new ArgumentException(LocalizedMessages.Message173);
                }

                ThemeLineIndex = (uint)indx + 1;
            }
        }

        SolidColor _placeholderColor;

        /// <summary>
        /// Defines a color that shall replace any phClr color value that occurs in the theme's interpretation of this styleLine element.
        /// </summary>
        [ApiMember]
        public SolidColor PlaceholderColor
        {
            get
            {
                if (_placeholderColor == null)
                    _placeholderColor = new SolidColor(Store, RootKey, false);
                return _placeholderColor;
            }

        }

        int _nestingLevel;

        internal int NestingLevel
        {
            get
            {
                return _nestingLevel;
            }
            set
            {
                _nestingLevel = value;
            }
        }

        /// <summary>
        /// Unlike ResetFill, this leaves NestingLevel unchanged.
        /// </summary>
        internal void ResetLine()
        {
            ThemeLineIndex = 0;
            PlaceholderColor.ColorType = ColorSource.Automatic;
            PlaceholderColor.RGB = System.Drawing.Color.Black;
        }

        internal uint ThemeLineIndex
        {
            get
            {
                return GetPropertyFormatting(0U, nameof(ThemeLineIndex)); ;
            }
            set
            {
                SetPropertyFormatting(value, nameof(ThemeLineIndex));
            }
        }

        internal override object GetFormattingSource(string name)
        {
            if (name == "ThemeLine")
            {
                // Returns null when the index is 0 or does not resolve to a theme line.
                if (ThemeLine == null)
                {
                    return null;
                }

                return Store.Document.Document.Theme.FormatScheme.Lines;
            }

            return GetFormattingSource(name, false);
        }
    }
}
