/*
 * Names a group and lists its Panel controls. OptionGroup.Options holds ControlGroup entries, and
 * each Panel leads on to Shape2 and then Cell2.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class ControlGroup
    {
        private string name;
        /// <summary>
        /// The list reference is kept as set and may be null.
        /// </summary>
        private IReadOnlyList<Panel> controls;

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

        public IReadOnlyList<Panel> Controls
        {
            get
            {
                return this.controls;
            }

            set
            {
                this.controls = value;
            }
        }
    }
}
