using System;
using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Describes one data point which is bound to dataset column and displayed in data region.
	/// </summary>
    [Serializable]
	public sealed class DataPoint : IValidateable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DataPoint"/> class.
		/// </summary>
		public DataPoint()
		{
		    // Data points start with an empty border color expression, which differs from the
		    // DarkGray and Gainsboro defaults of axes and gridlines.
		    this.Style.BorderColor.Default = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.FromString(string.Empty);
        }

		#region Properties

		/// <summary>
		/// Every child object starts non-null and the tooltip starts as the empty-string
		/// expression, so a new point validates without null errors except for missing values.
		/// </summary>
		private bool _showBeginEndMarkersOnly;
        private DataValueCollection _dataValues = new DataValueCollection();
        private DataLabel _dataLabel = new DataLabel();
        private Action _action = new Action();
        private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _toolTip = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString;
        private Style _style = new Style();
        private Marker _marker = new Marker();
        private string _dataElementName = "";
        private DataElementOutput _dataElementOutput = DataElementOutput.Output;

        /// <summary>
        /// Collection of data values.
        /// </summary>
        public DataValueCollection DataValues
        {
            get { return _dataValues; }
        }

        /// <summary>
        /// Data point label.
        /// </summary>
        public DataLabel DataLabel
        {
            get { return _dataLabel; }
            set { _dataLabel = value; }
        }

        /// <summary>
        /// Action associated with this data point.
        /// </summary>
        public Action Action
        {
            get { return _action; }
            set { _action = value; }
        }

        /// <summary>
        /// Style of data point.
        /// </summary>
        public Style Style
        {
            get { return _style; }
            set { _style = value; }
        }

        /// <summary>
        /// Marker which is used to mark area occupied by data point on chart.
        /// </summary> 
        public Marker Marker
        {
            get { return _marker; }
            set { _marker = value; }
        }

        /// <summary>
        /// Name of data point element.
        /// </summary> 
        public string DataElementName
        {
            get { return _dataElementName; }
            // Null is stored as "", so the getter never returns null.
            set { _dataElementName = value ?? ""; }
        }

        /// <summary>
        /// Determines whether data point is outputed via XML.
        /// </summary>
        public DataElementOutput DataElementOutput
        {
            get { return _dataElementOutput; }
            set
            {
                Validator2.ValidateEnum(value, typeof(DataElementOutput));
                _dataElementOutput = value;
            }
        }

        /// <summary>Whether only begin-end marker should be shown and not whole line.</summary>
        public bool ShowBeginEndMarkersOnly
        {
            get { return _showBeginEndMarkersOnly; }
            set
            {
                _showBeginEndMarkersOnly = value;
            }
        }

        /// <summary>
        /// Tooltip of a data point.
        /// </summary>
        public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo ToolTip
        {
            get { return _toolTip; }
            set { _toolTip = value; }
        }
        
        /// <summary>
        /// Validates report model.
        /// </summary>
        /// <param name="context"><see cref="ValidationContext"/> instance is used to control
        ///    validation procedure depending on assebly version and custom validation flag.</param>
        /// <returns><see cref="ValidationEntry"/> instancies which describe invalid elements in the report model.
        ///    Returns empty array of entries if no invalid elements found.</returns>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            // Reports an Error when DataValues is empty, and a separate Error for each null entry
            // in it. Non-null values, the label, the style and the marker validate their own
            // content. Action and ToolTip are not checked here.
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList entries = new ArrayList();
            if (DataValues.Count == 0)
            {
                string message = string.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.MissingRequiredElement, "DataPoint", "DataValues");
                entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }
            foreach (DataValue dataValue in DataValues)
            {
                if (dataValue != null)
                    entries.AddRange(dataValue.Validate(context));
                else
                {
                    // The null entry itself is reported as a missing DataValue Value, with this
                    // point as the source.
                    string message = string.Format(GrapeCity.QuaveRen.Rdl.AssemblyResources.Resources.MissingRequiredElement, "DataValue", "Value");
                    entries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
                }
            }
            if (DataLabel != null)
                entries.AddRange(DataLabel.Validate(context));
            if (Style != null)
                entries.AddRange(Style.Validate(context));
            if (Marker != null)
                entries.AddRange(Marker.Validate(context));
            return (ValidationEntry[])entries.ToArray(typeof(ValidationEntry));
        }
        #endregion Properties
    }
}
