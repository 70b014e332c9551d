using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// A report item containing information about rendering a custom report item.
	/// </summary>
	public interface ICustomReportItem: IReportItem
	{
		/// <summary>
		/// Provides a render-time report item.
		/// </summary>
		/// <remarks>
		/// Will be empty before layout initialization and in exceptional cases.
		/// </remarks>
		IReportItem RenderItem { get; }

		/// <summary>
		/// Returns the render time report item for the specified dpi values.
		/// </summary>
		IReportItem GetRenderItem(float dpiX, float dpiY);

		/// <summary>
		/// Returns the custom data item that defines a custom data output.
		/// </summary>
		CustomData CustomData { get; }

		/// <summary>
		/// Returns the string value of the parent data element or empty if not in a data element contex.
		/// </summary>
		string DataElementValue { get; }

		/// <summary>
		/// Returns the type of a custom report item in a string form.
		/// </summary>
		string Type { get; }

		/// <summary>
		/// Returns the collection of all application-defined properties.
		/// </summary>
		IEnumerable<KeyValuePair<string, object>> CustomProperties { get; }

		/// <summary>
		/// Returns the collection of name byte array pairs for image properties.
		/// </summary>
		/// <remarks>
		/// Will be empty before layout has been initialized.
		/// </remarks>
		IEnumerable<KeyValuePair<string, byte[]>> ReferencedImages { get; }
	}
}
