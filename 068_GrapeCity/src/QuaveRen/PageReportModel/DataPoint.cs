using System;
using System.Collections;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.AssemblyResources;


namespace GrapeCity.QuaveRen.PageReportModel
{
    #region DataPoint

    /// <summary>
    /// DataPoint defines an individual element of a series that will be plotted on a Chart.
    /// </summary>
    [Serializable]
    public sealed class DataPoint : IValidateable
    {
        #region Fields
        /// <summary>
        /// DataValues is created here and has no setter, so it can never be null.
        /// </summary>
        private bool _showBeginEndMarkersOnly;
        private DataValueCollection _dataValues = new DataValueCollection();
        private DataLabel _dataLabel = new DataLabel();
        private Action _action = new Action();
        private ExpressionInfo _toolTip = ExpressionInfo.EmptyString;
        private Style _style = new Style();
        private Marker _marker = new Marker();
        /// <summary>
        /// DataElementName defaults to empty, and its setter turns null into empty, so readers
        /// never see null.
        /// </summary>
        private string _dataElementName = "";
        private DataElementOutput _dataElementOutput = DataElementOutput.Output;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Constructs a DataPoint object.
        /// </summary>
        public DataPoint()
        {
            // The border color default is set to an empty string expression instead of a named
            // color, unlike the other chart parts.
            this.Style.BorderColor.Default = ExpressionInfo.FromString(string.Empty);
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Collection of DataValue objects that represents one or more values for a DataPoint.
        /// </summary>
        public DataValueCollection DataValues
        {
            get { return this._dataValues; }
        }

        /// <summary>
        /// The properties of a DataLabel for this DataPoint.
        /// </summary>
        public DataLabel DataLabel
        {
            get { return this._dataLabel; }
            set { this._dataLabel = value; }
        }

        /// <summary>
        /// The action that should be performed when a user cilcks this DataPoint.
        /// </summary>
        public Action Action
        {
            get { return this._action; }
            set { this._action = value; }
        }

        /// <summary>
        /// The style of the DataPoint.
        /// </summary>
        public Style Style
        {
            get { return this._style; }
            set { this._style = value; }
        }

        /// <summary>
        /// The style of the marker at the DataPoint.
        /// </summary>
        public Marker Marker
        {
            get { return _marker; }
            set { _marker = value; }
        }

        /// <summary>
        /// The name to be assigned to the DataPoint when it is converted to an XML element in a custom extension.
        /// </summary>
        public string DataElementName
        {
            get { return this._dataElementName; }
            set
            {
                // Null becomes "" so the empty-string invariant from the field initializer is
                // kept.
                if (value == null)
                    value = "";
                _dataElementName = value;
            }
        }

        /// <summary>
        /// Specifies whether the DataPoint should be output as an XML element in a custom extension.
        /// </summary>
        public DataElementOutput DataElementOutput
        {
            get { return this._dataElementOutput; }
            set
            {
                Validator2.ValidateEnum(value, typeof(DataElementOutput));
                this._dataElementOutput = value;
            }
        }

        /// <summary>
        /// A value of True indicates that for all but the first and the last data point in the series,
        /// only the marker is displayed, no line is shown.
        /// </summary>
        public bool ShowBeginEndMarkersOnly
        {
            get { return this._showBeginEndMarkersOnly; }
            set { this._showBeginEndMarkersOnly = value; }
        }

        /// <summary>
        /// Gets or sets the tool tip expression.
        /// </summary>
        /// <value>The value of the expression bound to the tool tip.</value>
        /// <returns>The value of the expression bound to the tool tip.</returns>
        public ExpressionInfo ToolTip
        {
            get { return this._toolTip; }
            set { this._toolTip = value; }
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
            // A point with no values gives an Error entry. The checks that follow still run.
            if (this.DataValues.Count == 0)
            {
                string message = string.Format(Resources.ElementRequired, "DataPoint", "DataValues");
                validationEntries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }
            foreach (DataValue dataValue in DataValues)
            {
                // A null entry in DataValues is reported as a missing Value instead of throwing,
                // so one bad entry does not stop validation.
                if (dataValue != null)
                {
                    validationEntries.AddRange(dataValue.Validate(context));
                }
                else
                {
                    string message = string.Format(Resources.ElementRequired, "DataValue", "Value");
                    validationEntries.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
                }
            }
            // DataLabel, Style and Marker have public setters and may be null, so each is checked
            // before it is validated.
            if (this.DataLabel != null) validationEntries.AddRange(this.DataLabel.Validate(context));
            if (this.Style != null) validationEntries.AddRange(this.Style.Validate(context));
            if (this.Marker != null) validationEntries.AddRange(this.Marker.Validate(context));

            return (ValidationEntry[])validationEntries.ToArray(typeof(ValidationEntry));
        }
        #endregion
    }
    #endregion DataPoint
}
