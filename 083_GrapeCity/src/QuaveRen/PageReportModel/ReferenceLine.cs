using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions.Internal;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.PageReportModel.Chart;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Defines a reference line that can be displayed in the plot area of the Chart. 
    /// </summary>
    [Serializable]
    public sealed class ReferenceLine : IValidateable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceLine" /> class.
        /// </summary>
        public ReferenceLine()
        {
            // The defaults give a thin dotted dark-gray line, set as defaults so explicit style
            // values still win.
            _style = new Style();
            _style.BorderColor.Default = ExpressionInfo.Parse("DarkGray");
            _style.BorderStyle.Default = ExpressionInfo.Parse("Dotted");
            _style.BorderWidth.Default = ExpressionInfo.Parse("0.25pt");
        }

        private Style _style;
        /// <summary>
        /// An empty value means no coordinate has been given.
        /// </summary>
        private ExpressionInfo _value = ExpressionInfo.EmptyString;
        /// <summary>
        /// An empty label means the line gets no legend entry, as the Value summary notes.
        /// </summary>
        private string _legendLabel = "";

        /// <summary>
        /// An expression that evaluates to a numeric value that represents the coordinate value for the reference line. Set to Auto to use the minimum or maximum value of the axis based on the direction and type of axis (both, X, or Y).
        /// </summary>
        public ExpressionInfo Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Style properties for the ReferenceLine. The style properties allow setting the SystemPropertyType.Background color to other than "Transparent" and the SystemPropertyType.BorderStyle to other than "None"
        /// </summary>
        public Style Style
        {
            get
            {
                return _style;
            }
            set
            {
                _style = value;
            }
        } 

        /// <summary>
        /// An text string that represents the label that will show in the legend, if it is enabled, for the reference line. An empty string ("") means that no legend entry will be captured.
        /// </summary>
        public string LegendLabel
        {
            get
            {
                return _legendLabel;
            }
            set
            {
                // Null is stored as given; unlike DataElementName, it is not turned into an empty
                // string.
                _legendLabel = value;
            }
        }

        /// <summary>
        /// Validates the component and returns a List of <see cref="ValidationEntry"/> instances describing validation errors and warnings
        /// </summary>
        /// <param name="context"><see cref="ValidationContext" /> instance containing information related to the parent report</param>
        /// <returns>List of <see cref="ValidationEntry" /> instances describing validation errors</returns>
        /// <remarks>
        /// Derived classes can override this method to customize validation of an instance of the class, e.g. to add extra checks of property values or do some other customization. Custom validation code should first call the base implementation of the method and then validate any specific conditions related to the custom object.
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">Thrown if the passed context value is null</exception>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            // A generic list is used here, so no array cast is needed on return.
            List<ValidationEntry> results = new List<ValidationEntry>();

            if (this.Style != null)
                results.AddRange(this.Style.Validate(context));

            return results.ToArray();
        }
    }
}
