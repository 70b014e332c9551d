using System;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// Represents the definition of custom property.
	/// </summary>
	[Serializable]
	public class CustomPropertyDefinition
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomPropertyDefinition"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		/// <exception cref="System.ArgumentNullException">name</exception>
		public CustomPropertyDefinition( string name, ExpressionInfo value )
		{
			// An empty name is rejected the same way as null, with ArgumentNullException.
			if( name == null || name.Length == 0 )
			{
				throw new ArgumentNullException( nameof( name ) );
			}
			_name = name;
			// A null value is stored as the empty string expression; the setter below has no such
			// guard.
			_value = value == null ? ExpressionInfo.EmptyString : value;
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		public ExpressionInfo Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		private string _name;
		private ExpressionInfo _value = null;
	}
}
