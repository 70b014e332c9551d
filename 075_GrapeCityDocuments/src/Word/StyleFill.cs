/*
 * StyleFill keeps a shape style's reference to a theme fill as one stored number: 0 means no fill,
 * 1 to 999 point into the theme's Fills, and values above 1000 point into its BackgroundFills.
 * ThemeFill converts between that number and the FillFormat objects in the document theme's
 * FormatScheme. FillState sorts the raw number into a kind, and GetFormattingSource returns the
 * list the current fill comes from. PlaceholderColor shares this bag's store and root key, and
 * ResetFill clears the number, the color and the nesting level together.
 */
using GrapeCity.Documents.Core;
using System;
using System.Linq;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Defines the fill formatting that should be applied to a shape based on the style that is defined for it.
    /// </summary>
    public class StyleFill : FormattingBag
    {
        /// <summary>
        /// Separates the two one-based ranges, so a stored 1003 means BackgroundFills[2] and a
        /// stored 3 means Fills[2].
        /// </summary>
        internal const int BackgroundFillOffset = 1000;

        internal StyleFill(IFormattingSource2 root, string path) : base(root, path)
        {
        }

        /// <summary>
        /// Returns the <see cref="FillFormat"/> from the theme's <see cref="FormatScheme"/> that is referenced by this <see cref="StyleFill"/>.
        /// </summary>
        public FillFormat ThemeFill
        {
            get
            {
                int index = (int)ThemeFillIndex;
                // Both 0 and exactly 1000 select no entry in either list, so they yield null.
                if (index == 0 || index == BackgroundFillOffset)
                    return null;


                // The number is made zero-based before the list is chosen: 1003 becomes 1002,
                // which is still at least 1000, so BackgroundFills is picked and the index becomes
                // 2.
                index--;

                var formatScheme = Store.Document.Document.Theme.FormatScheme;

                FillFormatList fillList = index < BackgroundFillOffset ? formatScheme.Fills : formatScheme.BackgroundFills;

                if (index >= BackgroundFillOffset)
                {
                    index -= BackgroundFillOffset;
                }

                // A stored number beyond the theme's current list, such as 5 with three fills,
                // gives null instead of throwing.
                if (index >= fillList.Count)
                    return null;

                return fillList[index];
            }



            set
            {
                if (value == null)
                {
                    ThemeFillIndex = 0;
                    return;
                }

                var formatScheme = Store.Document.Document.Theme.FormatScheme;


                // Fills is searched first, so an object present in both lists is stored as a
                // normal fill; a match at position 0 is stored as 1.
                int indx = formatScheme.Fills.IndexOf(value);
                if (indx != -1)
                {
                    ThemeFillIndex = (uint)indx + 1;
                    return;
                }

                indx = formatScheme.BackgroundFills.IndexOf(value);
                if (indx != -1)
                {
                    // A background fill at position 2 is stored as 1003.
                    ThemeFillIndex = (uint)(indx + 1 + BackgroundFillOffset);
                    return;
                }

                // A fill that is in neither theme list cannot be referenced and is rejected.
                throw new ArgumentException(LocalizedMessages.Message173);
            }
        }

        SolidColor _placeholderColor;

        /// <summary>
        /// Defines a color that shall replace any phClr color value that occurs in the theme's interpretation of this styleFill element.
        /// </summary>
        [ApiMember]
        public SolidColor PlaceholderColor
        {
            get
            {
                // Built on first read over the same store and root key, so later reads return one
                // shared instance.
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

        internal void ResetFill()
        {
            ThemeFillIndex = 0;
            PlaceholderColor.ColorType = ColorSource.Automatic;
            PlaceholderColor.RGB = System.Drawing.Color.Black;
            NestingLevel = 0;
        }

        internal uint ThemeFillIndex
        {
            get
            {
                // Reads as 0, the automatic or no-fill state, when nothing is stored.
                return GetPropertyFormatting(0U, nameof(ThemeFillIndex)); ;
            }
            set
            {
                SetPropertyFormatting(value, nameof(ThemeFillIndex));
            }
        }

        internal FillKind FillState
        {
            get
            {
                // 0 refers to no fill of the theme, 1..999 to a fill, 1001.. to a background fill.
                uint index = ThemeFillIndex;
                if (index == 0)
                    return FillKind.Automatic;
                if (index < BackgroundFillOffset)
                    return FillKind.Normal;
                if (index > BackgroundFillOffset)
                    return FillKind.Background;
                // Reached only when the number is exactly 1000.
                return FillKind.Empty;
            }
        }

        internal override object GetFormattingSource(string name)
        {
            if (name == "ThemeFill")
            {
                if (ThemeFill == null)
                {
                    return null;
                }

                // This compares the raw one-based number, so 1 to 999 come from Fills; the null
                // check above has already excluded 0 and 1000.
                if (ThemeFillIndex < 1000)
                    return Store.Document.Document.Theme.FormatScheme.Fills;

                return Store.Document.Document.Theme.FormatScheme.BackgroundFills;
            }

            // Any other name is handled by the base overload with false.
            return GetFormattingSource(name, false);
        }
    }
}
