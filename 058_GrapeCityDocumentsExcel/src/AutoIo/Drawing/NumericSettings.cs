/*
 * Carries four optional numeric settings, two nullable doubles, a nullable int and a format
 * string, each as a plain get/set property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class NumericSettings
    {
        /// <summary>
        /// The nullable types let a reader tell an unset value (null) from an explicit zero;
        /// nothing here supplies defaults, so the consuming code decides what a missing Scale,
        /// Offset or Precision means.
        /// </summary>
        private double? scale;
        private string format;
        private double? offset;
        private int? precision;
        public double? Scale
          {
            get
            {
                return this.scale;
            }	
            set
            {
                this.scale = value;
            }
        }
        public string Format
          {
            get
            {
                return this.format;
            }	
            set
            {
                this.format = value;
            }
        }
        public double? Offset
          {
            get
            {
                return this.offset;
            }	
            set
            {
                this.offset = value;
            }
        }
        public int? Precision
          {
            get
            {
                return this.precision;
            }	
            set
            {
                this.precision = value;
            }
        }
    }
}
