using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Defines an interface for settings object that are produced and consumed by device plug-ins.
	/// </summary>
	public interface ISettings
	{
		/// <summary>
		/// Returns string content of supported settings
		/// </summary>
		/// <returns>NameValueCollection</returns>
		NameValueCollection GetSettings();

		/// <summary>
		/// Applys NameValueCollection type to settings
		/// </summary>
		/// <param name="settings">NameValeCollection type settings parameter </param>
		void ApplySettings(NameValueCollection settings);
	}
}
