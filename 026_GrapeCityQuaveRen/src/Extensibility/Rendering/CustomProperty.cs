using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// A property consisting of name - value pair. Used for setting rdl custom properties during import.
	/// </summary>
	public sealed class CustomProperty
	{
		/// <summary>
		/// Both fields are set only by the constructor, so a property never changes after creation.
		/// </summary>
		private readonly string _name;
		private readonly object _value;

		/// <summary>
		/// Initializes an instance of <see cref="CustomProperty"/> with <paramref name="name"/> and <paramref name="value"/>.  
		/// </summary>
		public CustomProperty(string name, object value)
		{
			_name = name;
			_value = value;
		}

		/// <summary>
		/// Name of rdl custom property.
		/// </summary>
		public string Name => _name;

		/// <summary>
		/// Value of rdl custom property.
		/// </summary>
		public object Value => _value;
	}
}
