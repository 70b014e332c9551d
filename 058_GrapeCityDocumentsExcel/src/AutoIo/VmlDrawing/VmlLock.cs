/*
 * Groups three string settings, target, enabled and mode, behind plain accessors with no defaults.
 */
namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
    class VmlLock
    {
        private string target;
        /// <summary>
        /// Enabled is a string rather than a bool. Null, empty or any other text is stored without
        /// conversion, and interpreting it is left to the caller.
        /// </summary>
        private string enabled;
        private string mode;

        public string Target
        {
            get
            {
                return this.target;
            }

            set
            {
                this.target = value;
            }
        }

        public string Enabled
        {
            get
            {
                return this.enabled;
            }

            set
            {
                this.enabled = value;
            }
        }

        public string Mode
        {
            get
            {
                return this.mode;
            }

            set
            {
                this.mode = value;
            }
        }
    }
}
