/*
 * Extends ShapeGroup2 with a string Reference, a string Container, a bool Name and a second flag.
 * These hide the base members of the same names, so code holding a ShapeGroup2 reference still
 * sees the base reference, wrapper and name.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    class ShapeGroupInfo : ShapeGroup2
    {
        private string reference;
        private string container;
        private bool name;
        private bool flagTwo;

        // Properties
        public string Reference
        {
            get
            {
                return this.reference;
            }
            set
            {
                this.reference = value;
            }
        }

        public string Container
        {
            get
            {
                return this.container;
            }
            set
            {
                this.container = value;
            }
        }


        public bool Name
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

        public bool FlagTwo
        {
            get
            {
                return this.flagTwo;
            }
            set
            {
                this.flagTwo= value;
            }
        }

        /// <summary>
        /// The base Clone returns a member-wise copy of the runtime type, so the cast holds. Every
        /// field, base fields included, is copied shallowly.
        /// </summary>
        new public ShapeGroupInfo Clone() => (ShapeGroupInfo)base.Clone();
    }
}
