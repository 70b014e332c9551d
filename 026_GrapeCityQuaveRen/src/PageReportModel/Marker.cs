using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes marker which is used to mark area occupied by data point on chart.
    /// </summary>
    [Serializable]
    public sealed class Marker : IValidateable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Marker"/> class.
        /// </summary>
        public Marker()
        {
        }

        #region Properties

        private MarkerType _type;
        /// <summary>
        /// Size starts as the default Length and is not range-checked until something is assigned
        /// through the setter.
        /// </summary>
        private Length _size;
        private Style _style = new Style();

        /// <summary>
        /// Marker type.
        /// </summary> 
        public MarkerType Type
        {
            get { return _type; }
            set
            {
                Validator2.ValidateEnum(value, typeof(MarkerType));
                _type = value;
            }
        }

        /// <summary>
        /// Marker size.
        /// </summary> 
        public Length Size
        {
            get { return _size; }
            set
            {
                // No bounds are given here, so any range applied is the one built into
                // Validator2.ValidateLength.
                Validator2.ValidateLength(value);
                _size = value;
            }
        }

        /// <summary>Defines style of marker.</summary>
        public Style Style
        {
            get { return _style; }
            set { _style = value; }
        }

        #endregion

        /// <summary>
        /// Validates report model.
        /// </summary>
        /// <param name="context"><see cref="T:ValidationContext"/> instance is used to control
        /// validation procedure depending on assebly version and custom validation flag.</param>
        /// <returns><see cref="T:ValidationEntry"/> instancies which describe invalid elements in the report model.
        /// Returns empty array of entries if no invalid elements found.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            // Only the style is checked; the type and size were already checked when they were
            // set.
            ArrayList entries = new ArrayList();
            if (Style != null)
                entries.AddRange(Style.Validate(context));
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
    }
}
