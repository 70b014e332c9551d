namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Transferable object between the extension's process and the host process.
	/// </summary>
	public interface ICustomReportItem
	{
		/// <summary>
		/// The property bag for the custom report item.
		/// </summary>
		CustomData CustomData { get; }

		/// <summary>
		/// The value of a CustomReportItem's data element in XML.
		/// </summary>
		string DataElementValue { get; }
        
        /// <summary>
        /// The platform specific type of report item that is drawn as the custom report item image.
        /// </summary>
        IReportItem RenderItem { get; } 
        /// <summary>
        /// Returns the platform specific type of report item that is drawn as the custom report item image.
        /// </summary>
        /// <param name="dpiX">A horizontal resolution of a platform specific graphics device</param>
        /// <param name="dpiY">A vertical resolution of a platform specific graphics device</param>
        /// <returns>Platform-specific object that renders the custom report item.</returns>
        IReportItem GetRenderItem(float dpiX, float dpiY);
    }
}
