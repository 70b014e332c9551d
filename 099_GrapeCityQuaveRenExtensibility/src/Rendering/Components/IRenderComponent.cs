using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Defines the components of a Render Component that can access a Service object.
	/// </summary>
	public interface IRenderComponent : IServiceProvider
	{
		/// <summary>
		/// Gets and sets the parent of the RenderComponent.
		/// </summary>
		IRenderComponent Parent
		{
			get;
			// The setter lets the host attach or move a component, so Parent may change after the
			// component is created.
			set;
		}

		/// <summary>
		/// Gets the child RenderComponent objects.
		/// </summary>
        IRenderComponentCollection RenderComponents { get;} 
	}
}
