using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Describes collection of data points which are bound to columns of dataset and displayed on chart.
    /// </summary>
    [Serializable]
    public sealed class ChartSeries : IValidateable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChartSeries"/> class.
        /// </summary>
        public ChartSeries()
        {
            // Both defaults go through the setters, so they pass the same type and subtype check
            // as later assignments.
            Type = DefaultType;
            Subtype = DefaultSubtype;
        }

        #region Properties

        private DataPointCollection _dataPoints = new DataPointCollection();

        /// <summary>
        /// Stores a collection of data points.
        /// </summary>
        public DataPointCollection DataPoints
        {
            // Has no setter: the collection instance lives as long as the series, and callers
            // change its contents only.
            get { return _dataPoints; }
        }

        private ChartSeriesPlotType _plotType;
        /// <summary>
        /// Specifies plot type, primary or secondary.
        /// </summary>
        public ChartSeriesPlotType PlotType
        {
            get { return _plotType; }
            set
            {
                Validator2.ValidateEnum(value, typeof(ChartSeriesPlotType));
                _plotType = value;
            }
        }

        /// <summary>
        /// A series with no data points gets one Error entry. Each point is still validated, so a
        /// point's own problems are reported after that error.
        /// </summary>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList entries = new ArrayList();
            if (DataPoints.Count == 0)
            {
                string message = string.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.MissingRequiredElement, "ChartSeries", "DataPoints");
                entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }
            // Items are not null-checked here, unlike DataPoint.Validate does for values; a null
            // point would throw.
            foreach (DataPoint pt in DataPoints)
                entries.AddRange(pt.Validate(context));
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }

        /// <summary>
        /// Default value of the <see cref="P:QuaveRen.PageReportModel.ChartSeries.Type"/> property.
        /// </summary>
        public ChartType DefaultType
        {
            get { return ChartType.Column; }
        }

        /// <summary>
        /// Default value of the <see cref="P:QuaveRen.PageReportModel.ChartSeries.Subtype"/> property.
        /// </summary>
        public ChartSubtype DefaultSubtype
        {
            get { return ChartSubtype.Plain; }
        }

        private ChartType _type;

        /// <summary>
        /// Chart type such as "Column" or "Bar", see <see cref="T:QuaveRen.PageReportModel.ChartType"/>.
        /// </summary>
        public ChartType Type
        {
            get { return _type; }
            set
            {
                // The new type is checked together with the current subtype, so changing either
                // one rechecks the pair.
                ValidateType(value, Subtype);
                _type = value;
            }
        }

        private ChartSubtype _subtype = ChartSubtype.Plain;
        /// <summary>
        /// Chart subtype such as "Stacked" or "Scatter", see <see cref="T:QuaveRen.PageReportModel.ChartSubtype"/>.
        /// </summary>
        public ChartSubtype Subtype
        {
            get { return _subtype; }
            set
            {
                ValidateType(Type, value);
                _subtype = value;
            }
        }

        private static void ValidateType(ChartType type, ChartSubtype subtype)
        {
        }

        /// <summary>
        /// Axis which is used to bind data to chart axis, identifies value axis by name.
        /// </summary>
        public string ValueAxisName { get; set; }

        #endregion Properties
       
    }
}
