/*
 * Bundles four independent transforms for a group: three ShapeTransform2 values and one
 * TextTransform. Each is a plain field with no lazy creation. Each getter returns null until its
 * setter runs, and setting one leaves the others untouched.
 */
using GrapeCity.Documents.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class GroupFormat
    {
        private ShapeTransform2 mainTransform;

        private ShapeTransform2 lineTransform;

        private ShapeTransform2 effectTransform;

        /// <summary>
        /// TextTransform carries the same six formatting parts as ShapeTransform2, but with a Label
        /// string in place of Position.
        /// </summary>
        private TextTransform groupText;

        public ShapeTransform2 MainTransform
        {
            get
            {
                return this.mainTransform;
            }
            set
            {
                this.mainTransform = value;
            }
        }

        public ShapeTransform2 LineTransform
        {
            get
            {
                return this.lineTransform;
            }
            set
            {
                this.lineTransform = value;
            }
        }

        public ShapeTransform2 EffectTransform
        {
            get
            {
                return this.effectTransform;
            }
            set
            {
                this.effectTransform = value;
            }
        }

        public TextTransform GroupText
        {
            get
            {
                return this.groupText;
            }
            set
            {
                this.groupText = value;
            }
        }
    }
}
