/*
 * Stores two strings, Name and Path, with a ValueCollection2 and a FormatOptions, each as a
 * get/set property with no logic.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class SeriesEntry
    {
        private string name;
        /// <summary>
        /// Path is kept as raw text; nothing here checks its form, so any parsing or lookup happens
        /// in the code that reads it.
        /// </summary>
        private string path;
        private ValueCollection2 marker;
        private FormatOptions offset;
        public string Name
          {
            get
            {
                return this.name;
            }	
            set
            {
                this.name = value;
            }
        }
        public string Path
          {
            get
            {
                return this.path;
            }	
            set
            {
                this.path = value;
            }
        }
        public ValueCollection2 Marker
          {
            get
            {
                return this.marker;
            }	
            set
            {
                this.marker = value;
            }
        }
        public FormatOptions Offset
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
    }
}
