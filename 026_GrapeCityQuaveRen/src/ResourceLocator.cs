namespace GrapeCity.QuaveRen
{
	using System;

	/// <summary>
	/// Provides a structure to store a stream of a resource and its parent's Uri.
	/// </summary>
	public struct Resource
	{
		/// <summary>
		/// Field to store the stream of a resource.
		/// </summary>
		private System.IO.Stream _value;

		/// <summary>
		/// Field to store the Uri of a resource's parent.
		/// </summary>
		private Uri _parentUri;

		/// <summary>
		/// Gets the stream of a resource.
		/// </summary>
		public System.IO.Stream Value
		{
			get
			{
				return _value;
			}
		}

		/// <summary>
		/// Gets the Uri of a resource's parent.
		/// </summary>
		public Uri ParentUri
		{
			get
			{
				return _parentUri;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Resource"/> structure.
		/// </summary>
		/// <param name="stream">A stream of a resource.</param>
		/// <param name="parentUri">The parent Uri of a resource.</param>
		public Resource(System.IO.Stream stream, Uri parentUri)
		{
			_value = stream;
			_parentUri = parentUri;
		}
	}

	/// <summary>
	/// Provides a structure to store properties to find a resource by <see cref="ResourceLocator"/>.
	/// </summary>
	public struct ResourceInfo
	{

		/// <summary>
		/// Gets a relative Uri of resource.
		/// </summary>
		public string Name
		{
			get;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ResourceInfo"/> structure with a resource name.
		/// </summary>
		/// <param name="name">The relative Uri of the resource to get.</param>
		public ResourceInfo(string name)
		{
			Name = name;
		}
	}

	/// <summary>
	/// Provides a base class to locate the given resource.
	/// </summary>
	public abstract class ResourceLocator
	{
		/// <summary>
		/// Gets or sets the BaseUri which points to the folder the resource locator will look for resources.
		/// </summary>
		private Uri _baseUri;

		/// <summary>
		/// Get the service provider which passed to the resource stream provider.
		/// </summary>
		public System.IServiceProvider ServiceProvider
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the base uri.
		/// </summary>
		public Uri BaseUri
		{
			get
			{
				return _baseUri;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentException(@"Base Uri can not be null", @"value");
				}
				_baseUri = value;
			}
		}

		/// <summary>
		/// Creates a new resource locator that should be used to locate resources embedded within the specified subreport. 
		/// </summary>
		/// <param name="subreportName">The name of the subreport for which to create a new resource locator.</param>
		/// <returns>A new resource locator for the specified subreport.</returns>
		public virtual ResourceLocator Fork(string subreportName)
		{
			return this;
		}

		/// <summary>
		/// Gets a <see cref="Resource"/> structure containing a resource as <see cref="Stream"/> and its parent Uri.
		/// </summary>
		/// <param name="resourceInfo">Resource name.</param>
		/// <param name="serviceProvider">Service, like designer host, passed to resource stream provider.</param>
		/// <returns>
		/// A <see cref="Resource"/> structure which contains a stream of the given resource name and its parent Uri.
		/// If can't find the resource stream, the <see cref="Resource.Value"/> of <see cref="Resource"/> will return null.
		/// </returns>
		public virtual Resource GetResource(ResourceInfo resourceInfo, System.IServiceProvider serviceProvider)
		{
			lock (this)
			{
				var oldServiceProvider = ServiceProvider;
				ServiceProvider = serviceProvider;
				var result = GetResource(resourceInfo);
				ServiceProvider = oldServiceProvider;
				return result;
			}
		}

		/// <summary>
		/// Get a <see cref="Resource"/> structure which contains a resource as <see cref="Stream"/> and its parent Uri.
		/// </summary>
		/// <param name="resourceInfo">An instance of <see cref="ResourceInfo"/>, which contains properties to search a specified resource.</param>
		/// <returns>
		/// A <see cref="Resource"/> structure which contains a resource as <see cref="Stream"/> and its parent Uri. 
		/// If can't find the specified resource, the <see cref="Resource.Value"/> will return null.
		/// </returns>
		public abstract Resource GetResource(ResourceInfo resourceInfo);
	}
}
