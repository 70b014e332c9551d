/*
 * Pairs a key string with a SharedStringItem; SharedStringTable keeps a read-only list of these
 * entries, and nothing here checks that keys are unique or non-null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.SharedStrings
{
    internal class SharedStringEntry
    {
        public string Key
        {
            get
            {
                return this.key;
            }
            set
            {
                this.key = value;
            }
        }
        public SharedStringItem Item
        {
            get
            {
                return this.item;
            }
            set
            {
                this.item = value;
            }
        }

        private string key;

        private SharedStringItem item;
    }
}
