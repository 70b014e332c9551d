/*
 * Holds one string Value. ShapeProperties3 exposes it through its ShapeName property as the
 * Primary slot of its DualLayout.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ShapeName
    {
        private string value;

        public string Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
            }
        }
    }
}
