using GrapeCity.QuaveRen.BarCodes;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Description of the Designer Options for the MaxCode.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignMaxiCodeOptions
    {
        /// <summary>
        /// A default instance holds the first MaxiCodeMode member, since no parameterless
        /// constructor is defined.
        /// </summary>
        private readonly MaxiCodeMode _mode;

        /// <summary>
        /// Initializes a new instance of this instance using the specified mode.
        /// </summary>
        /// <param name="mode"><see cref="MaxiCodeMode"/> value for this instance.</param>
        public DesignMaxiCodeOptions(MaxiCodeMode mode)
        {
            // The mode is stored as given without checking it is a defined enum member.
            _mode = mode;
        }

        /// <summary>
        /// Gets the <see cref="MaxiCodeMode"/> of the data symbol.
        /// </summary>
        [Description("Desc_MaxiCode_Mode")]
        public MaxiCodeMode Mode => _mode;
    }
}
