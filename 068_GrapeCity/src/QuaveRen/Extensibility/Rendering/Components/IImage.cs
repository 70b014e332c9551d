using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Provides access to the properties that identify an Image report item instance.
	/// </summary>
	public interface IImage : IStaticItem
	{
		/// <summary>
		/// Gets the serialized array of bytes containing the image data.
		/// </summary>
		object Value { get; }

		/// <summary>
		/// Gets a value representing the element &lt;ImageSource&gt; of the report item.
		/// </summary>
		ImageSource Source { get; }

		/// <summary>
		/// Gets the representation of the element &lt;MIMEType&gt; of the report item.
		/// </summary>
		string MimeType { get; }

		/// <summary>
		/// Gets the value or expression representation of the element &lt;Sizing&gt; of the report item.
		/// </summary>
		ImageSizing Sizing { get; }

		/// <summary>
		/// Gets the value or expression that identifies the horizontal alignment of the element &lt;ImageSource&gt; of the report item.
		/// </summary>
		string HorizontalAlignment { get; }

		/// <summary>
		/// Gets the value or expression that identifies the vertical alignment of the element &lt;ImageSource&gt; of the report item.
		/// </summary>
		string VerticalAlignment { get; }
	}
}
