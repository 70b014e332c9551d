namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents a service for getting embedded image from hard disk.
	/// </summary>
	public interface IEmbeddedImageStorage
	{
		/// <summary>
		/// Gets an embedded image from the storage.
		/// </summary>
		/// <param name="key">Key identifying an embedded image.</param>
		/// <returns>Empedded image data; null if key is not found.</returns>
		byte[] GetImageData(string key);
	}
}
