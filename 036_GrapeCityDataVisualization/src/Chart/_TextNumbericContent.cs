/*
 * Holds a number and keeps a display string made from it. The constructor and every assignment to
 * number rebuild text, using the supplied formatting with the stored format string, or the
 * number's own toString when no formatting is given.
 */
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _TextNumbericContent : ITextNumberContent, ITextContent
    {
        /// <summary>
        /// Can be set directly, but any later assignment to number overwrites it.
        /// </summary>
        public string text { get; set; }
        public double? number
        {
            get => this.numberValue;
            set
            {
                this.numberValue = value;
                this.setText();
            }
        }

        private double? numberValue;
        private readonly string formatString;

        public string _format() => this.formatString;

        private readonly IStringFormatting formatting;
        public IStringFormatting _stringFormatting() => this.formatting;

        /// <summary>
        /// The copy rebuilds text from number, so text set directly on this instance is not carried
        /// over.
        /// </summary>
        public ITextContent _clone()
        {
            return new _TextNumbericContent(this.number, this._format(), this.formatting);
        }

        public _TextNumbericContent(double? number, string format, IStringFormatting stringFormatting)
        {
            this.numberValue = number;
            this.formatString = format;
            this.formatting = stringFormatting;
            this.setText();
        }

        private void setText()
        {
            if (this.formatting != null)
            {
                this.text = this.formatting.format(
                    this.formatString,
                    (DataValueType)this.number,
                    null
                );
            }
            else
            {
                this.text = this.number.toString();
            }
        }
    }
}
