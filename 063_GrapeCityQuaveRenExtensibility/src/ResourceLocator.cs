using System;

namespace GrapeCity.QuaveRen.Extensibility
{
	/// <summary>
	/// When implemented, acts as a common interface, enabling an implementer to create a class that a report builder can use to locate resources associated with a report such as parameters, 
	/// images, KPI metadata, custom code assemblies, subreports, among others.
	/// </summary>
	public abstract class ResourceLocator
	{
		/// <summary>
		/// Temporarily replaced during the two-argument GetResource call and restored afterwards.
		/// </summary>
		private IServiceProvider _serviceProvider;
		private Uri _baseUri;
		
		/// <summary>
		/// When implemented in inheriting class, gets the resource.
		/// </summary>
		/// <param name="resourceInfo">The <see cref="ResourceInfo">information</see> for the resource to locate.</param>
		/// <returns>The resource</returns>
		public abstract Resource GetResource(ResourceInfo resourceInfo);
		
		/// <summary>
		/// Gets or sets the service provider for the instance.
		/// </summary>
		public IServiceProvider ServiceProvider
		{
			get => this._serviceProvider;
			set => this._serviceProvider = value;
		}

		/// <summary>
		/// Gets or sets the base <see cref="Uri"/> introduced due to included resources.
		/// </summary>
		/// <exception cref="ArgumentException">When set to null</exception>
		public Uri BaseUri
		{
			get => this._baseUri;
			set
			{
				// Only null is rejected; relative URIs are accepted here.
				if (value == null)
					throw new ArgumentException("Base Uri can not be null", nameof(value));
				this._baseUri = value;
			}
		}

		/// <summary>
		/// Resource locator method which can be used with a different service provider.
		/// </summary>
		/// <param name="resourceInfo">The <see cref="ResourceInfo">information</see> about the resource to be located.</param>
		/// <param name="serviceProvider">One time service provider for resource resolution.</param>
		/// <returns>The resource information.</returns>
		/// <remarks>It is up to the implementer to decide if the override is to be used with <see cref="ServiceProvider"/> or to be separate and NOT be interchangable.</remarks>
		public virtual Resource GetResource(ResourceInfo resourceInfo, IServiceProvider serviceProvider)
		{
			// The previous provider is saved so the one-time provider does not outlive this call.
			var currentServiceProvider = this.ServiceProvider;
			this.ServiceProvider = serviceProvider;
			// The previous provider is restored even if the abstract overload throws.
			// Concurrent calls on one instance also see each other's
			// provider.
			try
			{
				var resource = this.GetResource(resourceInfo);
				return resource;
			}
			finally
			{
				this.ServiceProvider = currentServiceProvider;
			}
		}
	}
}
