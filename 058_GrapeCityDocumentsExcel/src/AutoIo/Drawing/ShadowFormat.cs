/*
 * Groups a CornerRadii, two Padding objects and an OptionGroup as get/set properties with no logic
 * of its own.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ShadowFormat
    {
        private CornerRadii corners;
        /// <summary>
        /// Inner and Outer are separate fields of the same Padding class, each with its own Left,
        /// Top and Right; assigning one Padding instance to both would make edits through either
        /// visible through the other.
        /// </summary>
        private Padding inner;
        private Padding outer;
        private OptionGroup frame;
        public CornerRadii Corners
          {
            get
            {
                return this.corners;
            }	
            set
            {
                this.corners = value;
            }
        }
        public Padding Inner
          {
            get
            {
                return this.inner;
            }	
            set
            {
                this.inner = value;
            }
        }
        public Padding Outer
          {
            get
            {
                return this.outer;
            }	
            set
            {
                this.outer = value;
            }
        }
        public OptionGroup Frame
          {
            get
            {
                return this.frame;
            }	
            set
            {
                this.frame = value;
            }
        }
    }
}
