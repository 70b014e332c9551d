using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// This class represents static memory report image item - ie. the one that has been already evaluated.
	/// </summary>
	public sealed class MemoryImage : MemoryReportItem, Extensibility.Rendering.Components.IImage
	{
		/// <summary>
		/// Despite the summary on Value, it takes any object, not only a byte array.
		/// </summary>
		private object _value;

		/// <summary>
		/// Initializes a new instance of the <see cref="MemoryImage"/> class.
		/// </summary>
		public MemoryImage()
		{
			// Default alignment puts the image in the top-left corner until a caller changes it.
			HorizontalAlignment = "Left";
			VerticalAlignment = "Top";
		}

		/// <summary>
		/// Gets a service object of the specified type.
		/// </summary>
		/// <param name="serviceType">The service interface to return.</param>
		/// <returns>
		/// A service object of type <paramref name="serviceType"/>.-or- null
		/// if there is no service object of type <paramref name="serviceType"/>.
		/// </returns>
		public override object GetService(Type serviceType)
		{
			return null;
		}

		/// <summary>
		/// Gets/sets the byte array with the image contents.
		/// </summary>
		public object Value
		{
			get { return _value; }
			set { _value = value; }
		}

		/// <summary>
		/// Gets or sets the source of the image.
		/// </summary>
		public ImageSource Source { get; set; }

		/// <summary>
		/// Gets or sets the mime type of the image value.
		/// </summary>
		public string MimeType { get; set; }

		/// <summary>
		/// Gets or sets how the image should be sized.
		/// </summary>
		public ImageSizing Sizing { get; set; }

		/// <summary>
		/// Gets or sets the horizontal alignment for an image.
		/// </summary>
		public string HorizontalAlignment { get; set; }

		/// <summary>
		/// Gets or sets the vertical alignment for an image.
		/// </summary>
		public string VerticalAlignment { get; set; }

		/// <summary>
		/// Can the report item grow vertically?
		/// </summary>
		public bool CanGrow
		{
			// Only auto-sizing lets the item change height; every other sizing keeps the fixed
			// height.
			get { return Sizing == ImageSizing.AutoSize; }
		}

		/// <summary>
		/// Can the report item shrink vertically?
		/// </summary>
		public bool CanShrink
		{
			get { return Sizing == ImageSizing.AutoSize; }
		}

		// The extension API's enums hold the model's values.
		Extensibility.Rendering.Components.ImageSource Extensibility.Rendering.Components.IImage.Source =>
			(Extensibility.Rendering.Components.ImageSource)Source;

		Extensibility.Definition.Components.ImageSizing Extensibility.Rendering.Components.IImage.Sizing =>
			(Extensibility.Definition.Components.ImageSizing)Sizing;

		/// <summary>
		/// Decodes an evaluated byte array; other values (paths) give null.
		/// </summary>
		public System.Drawing.Image GetDrawImageCopy() =>
			_value is byte[] bytes ? ImageExtensions.DecodeImageCopy(new System.IO.MemoryStream(bytes)) : null;

		public float HorizontalResolution => this.GetResolution().Width;

		public float VerticalResolution => this.GetResolution().Height;
	}
}
