using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.ReportsCore;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.ReportsCore.Definition.Components;
// ReSharper disable once CheckNamespace
namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Contains values indicating which group a page break should occur for grouping DataRegions.
    /// </summary>
    public class PageBreak
    {
        private BreakLocation _breakLocation;
        /// <summary>
        /// Both expressions start as the constant false, matching the DefaultValue attributes that
        /// serializers compare against.
        /// </summary>
        private ExpressionInfo _disabled = ExpressionInfo.Parse("false");
        private ExpressionInfo _resetPageNumber = ExpressionInfo.Parse("false");

        /// <summary>
        /// Determines whether a page break can occur between DataRegions or Items. The default value is None.
        /// </summary>
        [DefaultValue(BreakLocation.None)]
        public BreakLocation BreakLocation
        {
            get => _breakLocation;
            set => _breakLocation = value;
        }

        /// <summary>
        /// An expression that determines whether page breaks can be disabled. Set Disabled to true to ignore page breaks.
        /// </summary>
        [DefaultValue(false)]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo Disabled
        {
            get => _disabled; set
            {
                // Only an expression accepted as Boolean is stored; a rejected value leaves the
                // old expression unchanged.
                ValidationUtils.ValidateBoolean(value);
                _disabled = value;
            }
        }

        /// <summary>
        /// An expression that determines whether the report engine will reset the beginning page number of the report to 1 after the page beak.
        /// </summary>
        [DefaultValue(false)]
        [ExpressionBaseType(typeof(bool))]
        public ExpressionInfo ResetPageNumber
        {
            get => _resetPageNumber; set
            {
                // Same Boolean check as Disabled; on failure the previous expression stays in
                // place.
                ValidationUtils.ValidateBoolean(value);
                _resetPageNumber = value;
            }
        }
    }
}
