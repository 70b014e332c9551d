using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Represents options of Code 49 barcode symbology.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignCode49Options
    {
        /// <summary>
        /// A default instance has grouping off and group number zero.
        /// </summary>
        private readonly bool grouping;
        private readonly int groupNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignCode49Options"/> struct with the specified grouping value and group number value.
        /// </summary>
        /// <param name="grouping">Indicates that we are dealing with a grouped barcode.</param>
        /// <param name="groupNumber">Indicates the group to which the current string is assigned.</param>
        public DesignCode49Options(bool grouping, int groupNumber)
        {
            // The group number is stored even when grouping is false; the two values are not tied
            // together here.
            this.grouping = grouping;
            this.groupNumber = groupNumber;
        }

        /// <summary>
        /// Indicates that the barcode is a grouping barcode.
        /// </summary>
        [Description("Desc_Code49Options_Grouping")]
        public bool Grouping => grouping; 

        /// <summary>
        /// Indicates the group to which the current string is assigned.
        /// </summary>
        public int GroupNumber => groupNumber;        
    }
}
