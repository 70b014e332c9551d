using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Extensibility
{
	/// <summary>
	/// Defines the common members for all extensions.
	/// </summary>
	public interface IExtension
	{
		/// <summary>
		/// Gets the name of the extension that users see.
		/// </summary>
		string LocalizedName { get; }
		/// <summary>
		/// Configures the extension during initialization.
		/// </summary>
		/// <param name="configurationSettings">Name/value pairs from the builder's configuration file element.</param>
		void SetConfiguration(NameValueCollection configurationSettings);
	}
}
