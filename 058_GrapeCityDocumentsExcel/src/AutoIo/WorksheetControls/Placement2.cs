/*
 * Stores an id, an IntegerValue anchor, a caption, a tag and a list of Appearance children. Frame2
 * and Panel each wrap one, forward only Anchor and Caption, and create it on the first write.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class Placement2
    {
        /// <summary>
        /// Id, Tag and Children can only be set on a Placement2 held directly, because the wrappers
        /// do not expose them.
        /// </summary>
        private string id;
        private IntegerValue anchor;
        private string caption;
        private string tag;
        /// <summary>
        /// Children may be null, and each Appearance in it can in turn carry GridRegion parts.
        /// </summary>
        private IReadOnlyList<Appearance> children;

        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        public IntegerValue Anchor
        {
            get
            {
                return this.anchor;
            }

            set
            {
                this.anchor = value;
            }
        }

        public string Caption
        {
            get
            {
                return this.caption;
            }

            set
            {
                this.caption = value;
            }
        }

        public string Tag
        {
            get
            {
                return this.tag;
            }

            set
            {
                this.tag = value;
            }
        }

        public IReadOnlyList<Appearance> Children
        {
            get
            {
                return this.children;
            }

            set
            {
                this.children = value;
            }
        }
    }
}
