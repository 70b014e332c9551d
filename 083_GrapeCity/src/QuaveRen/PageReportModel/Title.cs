using System;
using GrapeCity.QuaveRen.Expressions.Internal;
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using System.Collections;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents an axis title, chart title, or legend in a chart data region.
	/// </summary>
	[Serializable()]
	public class Title : IValidateable
	{
		/// <summary>
		/// Captions start empty, and the Parse default for the font size applies to every derived
		/// title as well.
		/// </summary>
		private ExpressionInfo _caption = ExpressionInfo.EmptyString;
		private Style _style = null;
		private TitlePosition _position;
		/// <summary>
		/// Titles start vertical.
		/// </summary>
		private bool _vertical = true;

		public Title()
			: base()
		{
			// Each title owns its own Style, so setting the font on one title never changes
			// another.
			this._style = new Style();

			//Init Default properties
			_style.FontSize = ExpressionInfo.Parse("8pt");
		}

		/// <summary>
		/// Gets or sets the expression for the title caption in a chart data region.
		/// </summary>
		public ExpressionInfo Caption
		{
			get
			{
				return this._caption;
			}
			set
			{
				this._caption = value;
			}
		}

		/// <summary>
		/// Gets or sets style information for a title (axis title, chart title, or legend caption) in a chart report item.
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
		/// Gets or sets the position for the title (axis title, chart title, or legend caption) in a chart data region.
		/// </summary>
		/// <exception cref="System.ArgumentOutOfRangeException">Thrown if position not member of <see cref="TitlePosition"/>.</exception>
		public TitlePosition Position
		{
			get
			{
				return this._position;
			}
			set
			{
				// Throws before assigning, so an invalid position is never stored.
				ValidationUtils.ValidateEnum(value, typeof(TitlePosition));
				this._position = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the title is vertical or horizontal.
		/// </summary>
		public bool Vertical
		{
			get
			{
				return this._vertical;
			}
			set
			{
				this._vertical = value;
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

			// The caption must be a valid expression even when empty; the message names the Title
			// owner and the Caption property.
			ContextualValidationTools.CheckIfExpressionIsBad(
				this.Caption, results,
				context, DdrResources.ResourceKey.DdlcErrInExpressionProperty,
				new object[] { "Title", "Caption", this.Caption },
				this);

			// A null style is skipped, so a title with no style still validates.
			if (this.Style != null)
				results.AddRange(this.Style.Validate(context));

			return (ValidationEntry[])results.ToArray(typeof(ValidationEntry));
		}

	}
}
