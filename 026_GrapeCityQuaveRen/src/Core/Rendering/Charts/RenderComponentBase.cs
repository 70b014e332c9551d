/*
 * Supplies the default render component: it has no children, and GetService returns null for every
 * type. Derived classes override RenderComponents to expose children.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <exclude/>
	abstract class RenderComponentBase : IRenderComponent, IServiceProvider
	{
		#region IRenderComponent Members

		/// <summary>
		/// Implemented explicitly, so Parent is reachable only through IRenderComponent.
		/// </summary>
		IRenderComponent IRenderComponent.Parent { get; set; }

		public virtual IEnumerable<IRenderComponent> RenderComponents => Enumerable.Empty<IRenderComponent>();

		public virtual object GetService(Type serviceType) => null;

		#endregion
	}
}
