/*
 * Groups a description, a list of Shape2 entries and a Placement2 whose Anchor and Caption are
 * forwarded the same way as in Frame2. Reads give null while no placement exists, and the first
 * write creates one that later writes share.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class Panel
    {
        private ControlSet controlSet;
        private Placement2 placement;
        /// <summary>
        /// Each Shape2 holds Cell2 items, so a Panel reaches the grid through its shapes. The list
        /// is kept as set.
        /// </summary>
        private IReadOnlyList<Shape2> shapes;
        private string description;

        /// <summary>
        /// Only Anchor and Caption are exposed. The placement's Id, Tag and Children stay at their
        /// defaults when set through this class.
        /// </summary>
        public IntegerValue Anchor
        {
            get
            {
                return this.placement?.Anchor;
            }

            set
            {
                this.placement ??= new();
                this.placement.Anchor = value;
            }
        }

        public string Caption
        {
            get
            {
                return this.placement?.Caption;
            }

            set
            {
                this.placement ??= new();
                this.placement.Caption = value;
            }
        }

        public IReadOnlyList<Shape2> Shapes
        {
            get
            {
                return this.shapes;
            }

            set
            {
                this.shapes = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
            }
        }
    }
}
