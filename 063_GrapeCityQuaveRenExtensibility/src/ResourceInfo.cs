namespace GrapeCity.QuaveRen.Extensibility
{
	/// <summary>
	/// Describes an <see cref="ResourceLocator"/> request, without modification, to an underlying resource provider, such as a specific file system path or a URL.
	/// </summary>
	public struct ResourceInfo
	{
		/// <summary>
		/// A default instance has a null name; the constructor also accepts null or empty names
		/// without checking.
		/// </summary>
		private string _name;
		
		/// <summary>
		/// Gets the name of the resource.
		/// </summary>
		public string Name => this._name;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GrapeCity.QuaveRen.Extensibility.ResourceInfo"/> class.
		/// </summary>
		/// <param name="name">The name of the resource.</param>
		public ResourceInfo(string name)
		{
			// The name is kept exactly as passed, with no normalization of paths or URLs.
			this._name = name;
		}
	}
}
