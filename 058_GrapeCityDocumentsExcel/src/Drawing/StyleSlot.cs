/*
 * Holds one block of indices: an id and a count of uses that StyleCounter increments.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class StyleSlot
    {
        public const int Capacity = 1024;

        public int Id
        {
            get { return this.id; }
            set { this.id = value; }
        }

        public int Uses
        {
            get { return this.uses;}
            set
            {
                this.uses = value;
            }
        }

        /// <summary>
        /// A slot counts as full once Uses reaches 1024, and StyleCounter then opens a new slot.
        /// </summary>
        public bool IsFull => Uses >= StyleSlot.Capacity;
        
        private int id;
        private int uses;
    }
}
