using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// A marker in a ChartMap.
    /// </summary>
    [Serializable]
    public sealed class Marker : IValidateable
    {
        /// <summary>
        /// Size has no initializer, so it holds the default Length until it is set through the
        /// checked setter.
        /// </summary>
        private MarkerType _type;
        private Length _size;
        private Style _style = new Style();
        
        #region Constructor
        /// <summary>
        /// Constructs a Marker object.
        /// </summary>
        public Marker()
        {
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// The type of the Marker.
        /// </summary>
        public MarkerType Type
        {
            get { return this._type; }
            set
            {
                Validator2.ValidateEnum(value, typeof(MarkerType));
                this._type = value;
            }
        }

        /// <summary>
        /// The size of the Marker.
        /// </summary>
        public Length Size
        {
            get { return this._size; }
            set
            {
                // This check takes no bounds, unlike Axis.Offset, which is limited to 0 to 160in.
                Validator2.ValidateLength(value);
                this._size = value;
            }
        }

        /// <summary>
        /// The style of the data label.
        /// </summary>
        public Style Style
        {
            get { return this._style; }
            set { this._style = value; }
        }
        #endregion Properties

        #region IValidateable Members
        /// <summary>
        /// Returns the validation results.
        /// </summary>
        /// <param name="context">
        /// The context used to determine what validations to make and what data values come from.
        /// </param>
        /// <returns>The validation results.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList validationEntries = new ArrayList();
            // Type and Size are checked only in their setters. Validate looks only at the marker's
            // style.
            if (this.Style != null) validationEntries.AddRange(this.Style.Validate(context));

            return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
        }
        #endregion
    }
}
