/*
 * Holds the major and minor font sets of a theme under a name. The indexer picks one set by
 * ThemeFont and asks it for a typeface for the workbook's culture, and Clone deep-copies whichever
 * sets are present.
 */
using System;
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal class FontScheme : IThemeFontSet
    {
        private string name;

        private FontSet majorFont;

        private FontSet minorFont;

        public string Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }

        public FontSet MajorFont {
            get {
                return this.majorFont;
            }

            set {
                this.majorFont = value;
            }
        }

        public FontSet MinorFont {
            get {
                return this.minorFont;
            }

            set {
                this.minorFont = value;
            }
        }

        [System.Runtime.CompilerServices.IndexerName("FontName")]
        public string this[ThemeFont themeFont, WorkbookContext3 cultureProvider] {
            get {
                // Only Major and Minor are resolved. Any other ThemeFont, or a request for a set
                // that is null, falls through to the ArgumentException.
                if (themeFont == ThemeFont.Major && this.MajorFont != null)
                {
                    return this.MajorFont.GetTypeface(cultureProvider);
                }
                if (themeFont == ThemeFont.Minor && this.MinorFont != null)
                {
                    return this.MinorFont.GetTypeface(cultureProvider);
                }
                throw new ArgumentException(Excel.Resources.ResourceStrings.ExceptionInvalidArgument2 + themeFont.ToString());
            }
        }

        public IThemeFontSet Clone()
        {
            FontScheme newScheme = new FontScheme();
            newScheme.Name = this.Name;
            // A null font set stays null in the copy rather than becoming an empty FontSet.
            if (this.MajorFont != null)
            {
                newScheme.MajorFont = this.MajorFont.Clone();
            }
            if (this.MinorFont != null)
            {
                newScheme.MinorFont = this.MinorFont.Clone();
            }
            return newScheme;
        }
    }
}
