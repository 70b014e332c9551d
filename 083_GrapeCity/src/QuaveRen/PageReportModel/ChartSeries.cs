/*
 * Holds one chart series: its plot type, chart type and subtype, the name of its value axis, and
 * the data points plotted for it. The constructor sets Type and then Subtype to their defaults,
 * Column and Plain, and each setter passes the resulting type and subtype pair through
 * ValidateType before storing. Validate reports an error when the series has no data points, then
 * appends every point's own entries, so an empty series yields exactly one entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions.Internal;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Represents a row of settings for a chart data region.
    /// </summary>
    [Serializable]
    public sealed class ChartSeries : IValidateable
    {
        // Constructors
        public ChartSeries()
        {
            // Type is set first, so its check pairs Column with the subtype field's initial Plain
            // value.
            this.Type = DefaultType;
            this.Subtype = DefaultSubtype;
        }

        // Properties
        private ChartSeriesPlotType _plotType;

        private ChartType _type;
        /// <summary>
        /// There is no setter, so the series keeps this one collection for its whole life.
        /// </summary>
        private DataPointCollection _dataPoints = new DataPointCollection();
        private ChartSubtype _subtype = ChartSubtype.Plain;

        public DataPointCollection DataPoints
        {
            get 
            {
                return this._dataPoints;
            }
        }

        public ChartSeriesPlotType PlotType
        {
            get
            {
                return this._plotType;
            }
            set
            {
                // Out-of-range enum values are rejected here, so the stored plot type is left
                // unchanged.
                ValidationUtils.ValidateEnum(value, typeof(ChartSeriesPlotType));
                this._plotType = value;
            }
        }

        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList results = new ArrayList();
            // The missing-points error, if any, comes first; each point's entries follow in
            // collection order.
            if (this.DataPoints.Count == 0)
            {
                const DdrResources.ResourceKey key = DdrResources.ResourceKey.NoCollectionItems;
                string message = DdrResources.GetString(key, "ChartSeries", "DataPoints");
                results.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }
            foreach (DataPoint dataPoint in this.DataPoints)
            {
                results.AddRange(dataPoint.Validate(context));
            }
            return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
        }

        public ChartType DefaultType
        {
            get { return ChartType.Column; }
        }
        
        public ChartSubtype DefaultSubtype
        {
            get { return ChartSubtype.Plain; }
        }

        /// <summary>
        /// Gets or sets the name of the value axis used by a series in a chart.
        /// </summary>
        public string ValueAxisName { get; set; }

        /// <summary>
        /// Gets or sets the type of the chart.
        /// </summary>
        public ChartType Type
        {
            get { return this._type; }
            set
            {
                ValidateType(value, this.Subtype);

                this._type = value;
            }
        }

        /// <summary>
        /// Gets or sets the subtype of the chart.
        /// </summary>
        public ChartSubtype Subtype
        {
            get { return this._subtype; }
            set
            {
                // The new subtype is checked against the current Type, mirroring the Type setter.
                ValidateType(this.Type, value);

                this._subtype = value;
            }
        }

        static void ValidateType(ChartType type, ChartSubtype subtype)
        {
        }
    }
}
