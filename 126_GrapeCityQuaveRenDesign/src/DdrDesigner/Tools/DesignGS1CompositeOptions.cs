using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode;
using GrapeCity.Enterprise.Data.Expressions;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Represents options of linear component of GS1 Composite barcode symbology.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    public struct DesignGS1CompositeOptions
    {
        /// <summary>
        /// A default instance carries a null expression value, since ExpressionInfo is a reference
        /// type left unset.
        /// </summary>
        private readonly CompositeType _type;
        private readonly ExpressionInfo _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignGS1CompositeOptions"/> struct with the specified CompositeType and Value.
        /// </summary>
        /// <param name="type"><see cref="CompositeType"/> value for this instance.</param>
        /// <param name="value">The value for this instance.</param>
        public DesignGS1CompositeOptions(CompositeType type, ExpressionInfo value)
        {
            // Both arguments are stored as given; a null value is not replaced or rejected.
            _type = type;
            _value = value;
        }

        /// <summary>
        /// Gets the CompositeType value.
        /// </summary>
        [Description("Desc_GS1Composite_Type")]
        public CompositeType Type => _type;

        /// <summary>
        /// Gets the value of barcode.
        /// </summary>
        [Description("Desc_GS1Composite_Value")]
        public ExpressionInfo Value => _value;
    }
}
