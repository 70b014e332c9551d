/*
 * Holds one path step as two raw strings, a command and its data. Nothing is parsed, so a command
 * with missing or malformed data is stored as given.
 */
namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
    class VmlPathSegment
    {
        private string command;
        private string data;

        public string Command
        {
            get
            {
                return this.command;
            }

            set
            {
                this.command = value;
            }
        }

        public string Data
        {
            get
            {
                return this.data;
            }

            set
            {
                this.data = value;
            }
        }
    }
}
