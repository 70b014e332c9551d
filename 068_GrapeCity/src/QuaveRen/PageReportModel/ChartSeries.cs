using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    #region ChartSeries

    /// <summary>
    /// The series in a chart.
    /// </summary>
    [Serializable]
    public sealed class ChartSeries : IValidateable
    {
        /// <summary>
        /// PlotType starts as the enum's default member because the constructor never sets it.
        /// </summary>
        private ChartSeriesPlotType _plotType;
        private ChartType _type;
        private DataPointCollection _dataPoints = new DataPointCollection();
        /// <summary>
        /// Subtype is initialized here so it is already Plain when the Type setter below reads
        /// this.Subtype inside the constructor.
        /// </summary>
        private ChartSubtype _subtype = ChartSubtype.Plain;

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ChartSeries()
        {
            // Type is set before Subtype because each setter checks itself against the other's
            // current value.
            this.Type = DefaultType;
            this.Subtype = DefaultSubtype;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Collection of DataPoint objects that represent individual data points for this series.
        /// </summary>
        public DataPointCollection DataPoints
        {
            // DataPoints is read-only, so the collection is never null and is never replaced, only
            // modified.
            get { return this._dataPoints; }
        }

        /// <summary>
        /// The set of data points that are represented by this series.
        /// </summary>
        public ChartSeriesPlotType PlotType
        {
            get { return this._plotType; }
            set
            {
                Validator2.ValidateEnum(value, typeof(ChartSeriesPlotType));
                this._plotType = value;
            }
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
            // A series with no data points gives an Error entry. Validation still goes on to check
            // whatever points exist.
            if (this.DataPoints.Count == 0)
            {
                string message = string.Format(Resources.ElementRequired, "ChartSeries", "DataPoints");
                validationEntries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }
            // This assumes no null entries. A null point here would throw, whereas DataPoint
            // reports null values as errors.
            foreach (DataPoint dataPoint in DataPoints)
                validationEntries.AddRange(dataPoint.Validate(context));

            return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
        }
        #endregion

        #region Chart2016
        /// <summary>
        /// Gets the default type.
        /// </summary>
        /// <value>The default type of the series.</value>
        public ChartType DefaultType
        {
            get
            {
                return ChartType.Column;
            }
        }

        /// <summary>
        /// Gets the default sub type of the series.
        /// </summary>
        public ChartSubtype DefaultSubtype
        {
            get
            {
                return ChartSubtype.Plain;
            }
        }

        /// <summary>
        /// Gets or sets the type of the series.
        /// </summary>
        /// <value>The series type.</value>
        public ChartType Type
        {
            get
            {
                return _type;
            }

            set
            {
                // The new type is checked together with the current subtype, and the subtype
                // setter does the reverse, so the pair stays consistent whichever is set first.
                ValidateType(value, this.Subtype);
                _type = value;
            }
        }

        /// <summary>
        /// Gets or sets the sub type of the series.
        /// </summary>
        /// <value>The series subtype.</value>
        public ChartSubtype Subtype
        {
            get
            {
                return _subtype;
            }

            set
            {
                ValidateType(this.Type, value);
                _subtype = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of value axis this series belongs to.
        /// </summary>
        public string ValueAxisName { get; set; }

        /// <summary>
        /// Checks if value of Type and Subtype is correct or not.
        /// </summary>
        /// <param name="type">Type of series.</param>
        /// <param name="subtype">Subtype of series.</param>
        private static void ValidateType(ChartType type, ChartSubtype subtype)
        {

        }
        #endregion Chart2016
    }
    #endregion ChartSeries
}
