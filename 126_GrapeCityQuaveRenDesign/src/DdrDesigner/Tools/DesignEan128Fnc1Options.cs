using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Represents options of EAN-128 with Code 128A and Code 128B barcodes if at least one of the FNC1 suffixes is enabled.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignEan128Fnc1Options
    {
        /// <summary>
        /// All three settings are plain ints with no unit conversion here; a default instance has
        /// zero for each.
        /// </summary>
        private readonly int _dpi;
        private readonly int _moduleSize;
        private readonly int _barAdjust;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignEan128Fnc1Options"/> struct with the specified DpiResolution, NarrowBarWidth and BarAdjust.
        /// </summary>
        /// <param name="dpi">The dpiResolution for this instance.</param>
        /// <param name="moduleSize">the moduleSize for this instance.</param>
        /// <param name="barAdjust">The barAdjust for this instance.</param>
        public DesignEan128Fnc1Options(int dpi, int moduleSize, int barAdjust)
        {
            // Values are copied without checks, so a negative bar adjust or zero dpi is passed on
            // unchanged.
            _dpi = dpi;
            _moduleSize = moduleSize;
            _barAdjust = barAdjust;
        }

        /// <summary>
        /// Gets the DpiResolution by the value of Dpi.
        /// </summary>
        [Description("Desc_Code128Options_Dpi")]
        public int Dpi => _dpi;

        /// <summary>
        /// Gets the NarrowBarWidth by the value of ModuleSize.
        /// </summary>
        [Description("Desc_Code128Options_ModuleSize")]
        public int ModuleSize => _moduleSize;

        /// <summary>
        /// The BarAdjust speicifed in pixels subtracts pixels from the bar size.
        /// </summary>
        [Description("Desc_Code128Options_BarAdjust")]
        public int BarAdjust => _barAdjust; 
    }
}
