namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	/// <summary>
	/// Provides information about custom property.
	/// </summary>
	[Serializable]
	public class CustomPropertyDefinition
	{
		private string _name = default;
		private GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo _value = default;

		/// <summary>
		/// Constructs a CustomProperty with specified name and value.
		/// </summary>
		/// <param name="name">The name of custom property.</param>
		/// <param name="value">The value of the custom property.</param>
		public CustomPropertyDefinition(string name, GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo value)
		{
			// Both null and empty names throw ArgumentNullException, so a caller cannot tell the
			// two apart by exception type.
			if (name == null || name.Length == 0)
				throw new System.ArgumentNullException("name");

			if (value == null)
				throw new System.ArgumentNullException("value");

			// The constructor requires a non-empty name and a non-null value, but the setters
			// below accept any value, null included.
			_name = name;
			_value = value;
		}

		/// <summary>
		/// Gets or sets the name of the custom property.
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// Gets or sets the value of the custom property.
		/// </summary>
		public GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo Value
		{
			get { return _value; }
			set { _value = value; }
		}
	}

	/// <summary>
	/// Represents a collection of <see cref="CustomPropertyDefinition"/> objects.
	/// </summary>
	[Serializable]
	public sealed class CustomPropertyDefinitionCollection : Collection<CustomPropertyDefinition>
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomPropertyDefinitionCollection"/> class.
		/// </summary>
		public CustomPropertyDefinitionCollection()
		{
		}

		/// <summary>
		/// Gets the <see cref="CustomPropertyDefinition"/> instance containing the specified name.
		/// </summary>
		public CustomPropertyDefinition this[string name]
		{
			// Matching is ordinal and case-sensitive. Duplicates are allowed, so the first match
			// wins, and a missing name gives null instead of an exception.
			get { return this.FirstOrDefault(item => string.Equals(name, item.Name)); }
		}

		/// <summary>
		/// Adds the range.
		/// </summary>
		/// <param name="collection">Aggregation of <see cref="CustomPropertyDefinition"/> objects.</param>
		public void AddRange(IEnumerable<CustomPropertyDefinition> collection)
		{
			// A null source is ignored; duplicate names are added as separate entries.
			if (collection == null)
				return;

			foreach (CustomPropertyDefinition item in collection)
				Add(item);
		}
	}
}
