using System.Collections;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents a symbol displayed at each data point in a chart.
	/// </summary>
	[System.Serializable]
	public sealed class Marker : IValidateable
	{
		#region Public constructors

		#endregion

		#region Public properties
		/// <summary>
		/// Gets or sets an expression specifying the type of symbol for the data point. 
		/// </summary>
		/// <exception cref="System.ArgumentException">Attempting to set an invalid <c>MarkerType</c> value.</exception>
		public MarkerType Type
		{
			get { return _type; }
			set
			{
				ArgumentValidator.ValidateEnum( value, typeof( MarkerType ) );
				_type = value;
			}
		}

		/// <summary>
		/// Gets or sets an expression for the size of the marker.
		/// </summary>
		public Length Size
		{
			get { return _size; }
			set
			{
				// Only the length check runs here; no range is given, unlike Axis.Offset.
				ArgumentValidator.ValidateLength( value );
				_size = value;
			}
		}

		/// <summary>
		/// Gets or sets the style of the marker.
		/// </summary>
		public Style Style { get => _style; set => _style = value; }

		/// <summary>
		/// Validates the Marker.
		/// </summary>
		/// <param name="context">The <see cref="ValidationContext"/> to use for validation.</param>
		/// <exception cref="System.ArgumentNullException">Parameter value cannot be <c>null</c>.</exception>
		public ValidationEntry[] Validate( ValidationContext context )
		{
			if( context == null )
			{
				throw new System.ArgumentNullException( nameof( context ) );
			}

			var entries = new ArrayList();

			// The marker's type and size are not checked here, only its style.
			if( Style != null )
			{
				entries.AddRange( Style.Validate( context ) );
			}

			return (ValidationEntry[])entries.ToArray( typeof( ValidationEntry ) );
		}

		#endregion

		#region Fields
		private MarkerType _type;
		private Length _size;
		private Style _style = new Style();
		#endregion
	}
}
