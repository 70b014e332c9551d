/*
 * Pairs a font typeface name with its panose string. Clone copies both strings into a new entry,
 * and because strings are immutable, the copy is independent.
 */
using GrapeCity.Documents.Excel.Resources;
namespace GrapeCity.Documents.Excel
{
    internal class FontEntry
    {
        private string typeface;

        private string panose;

        public string Typeface {
            get {
                return this.typeface;
            }
            set {
                this.typeface = value;
            }
        }

        public string Panose {
            get {
                return this.panose;
            }
            set {
                this.panose = value;
            }
        }

        public FontEntry Clone()
        {
            return new FontEntry
            {
                Typeface = this.Typeface,
                Panose = this.Panose
            };
        }
    }
}
