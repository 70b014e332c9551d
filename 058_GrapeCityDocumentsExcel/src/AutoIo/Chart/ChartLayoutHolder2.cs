/*
 * Keeps one ExtensionList reference that callers read and replace through a single property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Chart
{

    internal class ChartLayoutHolder2
    {

        private ExtensionList currentLayout;

        public ExtensionList CurrentLayout
        {
            get
            {
                return this.currentLayout;
            }
            set
            {
                // Stores any value, null included, without checks, replacing whatever was held
                // before.
                this.currentLayout = value;
            }
        }
    }
}
