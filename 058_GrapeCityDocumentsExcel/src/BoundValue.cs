/*
 * Adds three binding fields to ElementStyle: IsDefault is a nullable bool, so null stays distinct
 * from false, while Key and Path are strings stored unchecked.
 */
namespace GrapeCity.Documents.Excel
{
    internal class BoundValue:ElementStyle
    {
        public bool? IsDefault
        {
            get { return this.isDefault; }
            set { this.isDefault = value; }
        }
        private bool? isDefault;
        public string Key
        {
            get { return this.key; }
            set { this.key = value; }
        }
        private string key;
        public string Path
        {
            get { return this.path; }
            set { this.path = value; }
        }
        private string path;
    }
}
