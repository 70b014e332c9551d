using System;
using System.Collections;
using GrapeCity.QuaveRen.PageReportModel.Chart;
using GrapeCity.QuaveRen.Expressions.Internal;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a point of data for a chart data region.
	/// </summary>
	[Serializable()]
	public sealed class DataPoint : IValidateable
	{
		private bool _showBeginEndMarkersOnly;
		private DataValueCollection _dataValues = new DataValueCollection();
		private DataLabel _dataLabel = new DataLabel();
		private Action _action = new Action();
		private ExpressionInfo _toolTip = ExpressionInfo.EmptyString;
		private Style _style = new Style();
		private Marker _marker = new Marker();
		private string _dataElementName = "";
		/// <summary>
		/// Points go to data output by default.
		/// </summary>
		private DataElementOutput _dataElementOutput = DataElementOutput.Output;

		public DataPoint()
		{
			// Clears the border color default, so a point draws no border color unless the caller
			// sets one.
			this.Style.BorderColor.Default = ExpressionInfo.FromString(string.Empty);
		}

		/// <summary>
		/// Gets a collection of DataValue instances in a chart data region.
		/// </summary>
		/// <remarks>
		/// Data values are usually expressions that are contain fields from a dataset.
		/// </remarks>
		public DataValueCollection DataValues
		{
			get
			{
				return this._dataValues;
			}
		}

        /// <summary>
        /// Gets or sets a data label to be displayed on each data point.
        /// </summary>
        public DataLabel DataLabel
		{
			get
			{
				return this._dataLabel;
			}
			// Null is accepted; Validate skips null children rather than throwing.
			set
			{
				this._dataLabel = value;
			}
		}

		/// <summary>
		/// Gets or sets the Action instance associated with this data point.
		/// </summary>
		public Action Action
		{
			get
			{
				return this._action;
			}
			set
			{
				this._action = value;
			}
		}

		/// <summary>
        /// Gets or sets style information for an area in a chart in report.
        /// </summary>
		public Style Style
		{
			get
			{
				return this._style;
			}
			set
			{
				this._style = value;
			}
		}

		/// <summary>
		/// Gets or sets the marker of the data point.
		/// </summary>
		public Marker Marker
		{
			get
			{
				return this._marker;
			}
			set
			{
				this._marker = value;
			}
		}

		/// <summary>
		/// An optional name that uniquely identifies the point.
		/// </summary>
		public string DataElementName
		{
			get
			{
				return this._dataElementName;
			}
			set
			{
				// Null is normalized to an empty string, so the getter never returns null.
				if (null == value)
					value = "";

				this._dataElementName = value;
			}
		}

		/// <summary>
		/// Specifies whether this point is rendered in the output. If the point is a new category or series group, this 
		/// forces a category or series label to appear. DataElementStyle must be Auto for this property to be used.
		/// </summary>
		public DataElementOutput DataElementOutput
		{
			get
			{
				return this._dataElementOutput;
			}

			set
			{
				// Throws before assigning, so an invalid value never replaces the current output
				// mode.
				ValidationUtils.ValidateEnum(value, typeof (DataElementOutput));
				this._dataElementOutput = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether only the first and the last markers are shown.
		/// </summary>
		public bool ShowBeginEndMarkersOnly
		{
			get 
			{
				return this._showBeginEndMarkersOnly;
			}
			set 
			{
				this._showBeginEndMarkersOnly = value;
			}
		}

		/// <summary>
		/// Gets or sets the tooltip text to be associated with the data point in the output.
		/// </summary>
		public ExpressionInfo ToolTip
		{
			get
			{
				return this._toolTip;
			}
			set
			{
				this._toolTip = value;
			}
		}

        /// <summary>
        /// Validates the component and returns a list of ReportEntry instances describing validation errors and warnings.
        /// </summary>
        /// <param name="context"><see cref="ValidationContext" /> instance containing information related to the parent report.</param>
        /// <returns>Array of <see cref="ValidationEntry" /> instances describing validation errors.</returns>
        /// <remarks>
        /// Derived classes can override this method to customize validation of an instance of the class, e.g. to add extra checks of property values or do some other customization. Custom validation code should first call the base implementation of the method and then validate any specific conditions related to the custom object.
        /// </remarks>
        /// <exception cref="ArgumentNullException">Thrown if the passed context value is null.</exception>
        public ValidationEntry[] Validate(ValidationContext context)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            ArrayList results = new ArrayList();
            // A point with no values is an error, since it has nothing to plot.
            if (this.DataValues.Count == 0)
            {
                const DdrResources.ResourceKey key = DdrResources.ResourceKey.NoCollectionItems;
                string message = DdrResources.GetString(key, "DataPoint", "DataValues");
                results.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
            }
            foreach (DataValue dataValue in this.DataValues)
            {
                // A null slot in the collection is reported as a missing value instead of throwing
                // NullReferenceException.
                if (dataValue != null)
                    results.AddRange(dataValue.Validate(context));
                else
                {
                    const DdrResources.ResourceKey key = DdrResources.ResourceKey.NoCollectionItems;
                    string message = DdrResources.GetString(key, "DataValue", "Value");
                    results.Add(new ValidationEntry(Severity.Error, message, new InvalidOperationException(message), this));
                }
            }

            // Child checks run in a fixed order: label, style, marker. Entries come back in that
            // order.
            if (this.DataLabel != null)
                results.AddRange(this.DataLabel.Validate(context));

            if (this.Style != null)
                results.AddRange(this.Style.Validate(context));

            if (this.Marker != null)
                results.AddRange(this.Marker.Validate(context));

            return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
        }
    }
}
