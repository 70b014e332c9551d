/*
 * Names a group, gives it a value of its own and lists its VmlProperty entries. All three are
 * plain stored fields.
 */
namespace GrapeCity.Documents.Excel.AutoIo.VmlDrawing
{
    using System.Collections.Generic;
    class VmlPropertyGroup
    {
        private string name;
        private string value;
        /// <summary>
        /// Duplicate keys across entries are not detected. The list is kept by reference exactly as
        /// set, so a lookup by key would have to scan it.
        /// </summary>
        private IReadOnlyList<VmlProperty> properties;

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

        public IReadOnlyList<VmlProperty> Properties
        {
            get
            {
                return this.properties;
            }

            set
            {
                this.properties = value;
            }
        }
    }
}
