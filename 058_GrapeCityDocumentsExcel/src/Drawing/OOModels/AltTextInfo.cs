/*
 * Holds a title and a description string and can copy itself; strings cannot be changed in place,
 * so the copy can be altered without affecting the source.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal class AltTextInfo
    {
        private string title;
        private string description;

        public AltTextInfo Clone()
        {
            return (AltTextInfo)this.MemberwiseClone();
        }

        public string Title { get { return title; } set { title = value; } }
        public string Description { get { return this.description; } set { this.description = value; } }
    }
}
