using System;
using System.Collections;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.Expressions.Internal;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the legend in a chart data region.
	/// </summary>
	[Serializable()]
	public sealed class Legend : IValidateable
	{
		/// <summary>
		/// Legends start hidden and must be turned on by the caller.
		/// </summary>
		private bool _visible = false;
		private Style _style = null;
		private LegendPosition _position;
		private LegendLayout _layout;
		private bool _insidePlotArea;
		/// <summary>
		/// Defaults to true, unlike the other flags here, which start false.
		/// </summary>
		private bool _useSmartSettings = true;

		public Legend() : base()
		{
			// Every legend owns its own Style, so changing one legend's font never affects
			// another.
			this._style = new Style();

			//Init Default properties
			_style.FontSize = ExpressionInfo.FromString("8pt");
		}

		/// <summary>
		/// Gets or sets a value indicating whether the legend is visible.
		/// </summary>
		public bool Visible
		{
			get
			{
				return this._visible;
			}
			set
			{
				this._visible = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the legend will be auto fit.
		/// </summary>
		public bool UseSmartSettings
		{
			get
			{
				return this._useSmartSettings;
			}
			set
			{
				this._useSmartSettings = value;
			}
		}

		/// <summary>
		/// Gets or sets style information for the text in the legend.
		/// </summary>
		/// <remarks>
		/// Changes are local: this property only changes text into the legend.
		/// </remarks>
		public Style Style
		{
			get
			{
				return this._style;
			}
			// Null is accepted; Validate then skips the style checks.
			set
			{
				this._style = value;
			}
		}

		/// <summary>
		/// Gets or sets the position of the legend in the chart area.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Position value is not a member of the <see cref="GrapeCity.QuaveRen.PageReportModel.LegendPosition"/> enumeration.
		/// </exception>
		public LegendPosition Position
		{
			get
			{
				return this._position;
			}
			set
			{
				// Throws before assigning, so an out-of-range value leaves the old position
				// unchanged.
				ValidationUtils.ValidateEnum(value, typeof(LegendPosition));
				this._position = value;
			}
		}

		/// <summary>
		/// The layout of the legend.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">
		/// Value of Layout is not a member of the <see cref="GrapeCity.QuaveRen.PageReportModel.LegendLayout"/> enumeration.
		/// </exception>
		public LegendLayout Layout
		{
			get
			{
				return this._layout;
			}
			set
			{
				// Throws before assigning, so a rejected value never reaches the field.
				ValidationUtils.ValidateEnum(value, typeof(LegendLayout));
				this._layout = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to place the legend inside the plot area.
		/// </summary>
		public bool InsidePlotArea
		{
			get
			{
				return this._insidePlotArea;
			}
			set
			{
				this._insidePlotArea = value;
			}
		}

		/// <summary>
		/// Validates the component and returns a list of ReportEntry instances describing validation errors and warnings
		/// </summary>
		/// <param name="context"><see cref="ValidationContext" /> instance containing information related to the parent report</param>
		/// <returns>Array of <see cref="ValidationEntry" /> instances describing validation errors</returns>
		/// <remarks>
		/// Derived classes can override this method to customize validation of an instance of the class, e.g. to add extra checks of property values or do some other customization. Custom validation code should first call the base implementation of the method and then validate any specific conditions related to the custom object.
		/// </remarks>
		/// <exception cref="System.ArgumentNullException">Thrown if the passed context value is null</exception>
		public ValidationEntry[] Validate(ValidationContext context)
		{
			if (context == null)
				throw new ArgumentNullException("context");

			ArrayList results = new ArrayList();

			// A legend without a style yields no entries rather than failing.
			if (this.Style != null)
				results.AddRange(this.Style.Validate(context));

			return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
		}
	}
}
