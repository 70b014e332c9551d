/*
 * Exposes the first expression of a report's default-value collection as a single editable
 * property, with a string-expression type converter and an expression editor attached for property
 * grids. Reads return element 0 when the collection has entries. Otherwise they return a new
 * expression made from an empty string. Writes replace element 0 inside a ComponentUpdate scope on
 * the stored report and descriptor.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;

using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class DesignDefaultValue
    {
        /// <summary>
        /// Only index 0 is ever read or written. This stays null after the parameterless
        /// constructor or when null default values are passed.
        /// </summary>
        ExpressionInfoCollection _realDefaultValues;
        /// <summary>
        /// Used only by the setter, which returns before using this unless the collection is
        /// non-empty. So a null left by the parameterless constructor is not reached there.
        /// </summary>
        Report _report;
        System.ComponentModel.PropertyDescriptor _descriptor;

        /// <summary>
        /// Initializes a new instance of the DesignDefaultValue class.
        /// </summary>
        public DesignDefaultValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the DesignDefaultValue class with a specific report, property descriptor and DateSet default values.
        /// </summary>
        public DesignDefaultValue(Report report, System.ComponentModel.PropertyDescriptor descriptor, ExpressionInfoCollection defaultValues)
        {
            if (report == null)
                throw new System.ArgumentNullException("report");
            if (descriptor == null)
                throw new System.ArgumentNullException("descriptor");
            _descriptor = descriptor;
            _report = report;
            // A null argument leaves the field null, so the property falls back to the empty
            // expression and ignores writes.
            if (defaultValues != null)
                _realDefaultValues = defaultValues;
        }

        /// <summary>
        /// Gets or sets the DefaultValue.
        /// </summary>
        [TypeConverter(typeof(Tools.StringExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo DefaultValue
        {
            [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "It's necessary for the commonlity features."),
            SuppressMessage("Microsoft.Maintainability", "CA1500:VariableNamesShouldNotMatchFieldNames", Justification = "It's necessary for the commonlity features.")]
            get
            {
                // With three default values, only the first is shown; the rest are untouched.
                if (_realDefaultValues != null && _realDefaultValues.Count > 0)
                    return _realDefaultValues[0];

                // A fresh instance each call; it is not stored, so editing it does not reach the
                // report.
                return ExpressionInfo.FromString(string.Empty);
            }
            set
            {
                // The setter replaces, never appends. With a null or empty collection the assigned
                // value is discarded.
                if (_realDefaultValues != null && _realDefaultValues.Count > 0)
                    using (new ComponentUpdate(_report, _descriptor))
                        _realDefaultValues[0] = value; 
            }
        }
    }
}
