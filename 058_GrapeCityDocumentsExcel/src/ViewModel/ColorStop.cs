/*
 * Plain data holder pairing a chart color option with a numeric band from StartValue to EndValue
 * and a display caption; every property stores and returns its field unchanged.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class ColorStop
    {
        private GrapeCity.DataVisualization.Options.IColorOption color;
        /// <summary>
        /// Setters never check that StartValue is at most EndValue, so callers must keep each band
        /// ordered themselves.
        /// </summary>
        private double startValue;
        private double endValue;
        private string caption;


        public GrapeCity.DataVisualization.Options.IColorOption Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
            }
        }

        public double StartValue
        {
            get { return this.startValue; }
            set
            {
                this.startValue = value;
            }
        }

        public double EndValue
        {
            get { return this.endValue; }
            set
            {
                this.endValue = value;
            }
        }

        public string Caption
        {
            get { return this.caption; }
            set
            {
                this.caption = value;
            }
        }
    }
}
