using System;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	/// <summary>
	/// Ensapsulates the contextType that is used to uniquely identify each component object, as well as an ID into the specified component menu.
	/// </summary>
	public struct ContextMenuId
	{
		/// <summary>
		/// Uniquely identifies the component.  We use it as a type identification for the objects to determine menu commands for the component
		/// </summary>
		private readonly Guid context;

		/// <summary>
		/// The type of the component this context applies to. If this context applies to all components(like the component tray), would be null.
		/// We check for the type because we could have multiple component in the tray that inherit from one another.
		/// </summary>
		private readonly Type componentType;

		/// <summary>
		/// The menu id.
		/// </summary>
		private readonly int id;

		/// <summary>
		/// Initializes a new instance of the ContextMenuId class.
		/// </summary>
		public ContextMenuId(Type componentType, Guid context, int id)
		{
			// The default value of this struct has a null type, an empty guid and id 0, so
			// IsApplicable treats it as matching every component whose context is the empty guid.
			this.componentType = componentType;
			this.context = context;
			this.id = id;
		}

		/// <summary>
		/// Gets the context.
		/// Uniquly identifies the component. We use it as a type identification for the objects to determine menu commands for the component.
		/// </summary>
		/// <value>The unique identification</value>
		public Guid Context
		{
			get
			{
				return context;
			}
		}

		/// <summary>
		/// Gets the type of the component that this context is applicable to.
		/// </summary>
		/// <value>The type of the component.</value>
		public Type ComponentType
		{
			get
			{
				return componentType;
			}
		}

		/// <summary>
		/// Gets the id.
		/// </summary>
		/// <value>The id.</value>
		public int Id
		{
			get
			{
				return id;
			}
		}

		/// <summary>
		/// Determines whether the specified component is applicable to this context, by comparing its type
		/// with the componetType of this context, and if the otherContext is the same. if the
		/// component type is null, only the contexts are compared.
		/// </summary>
		/// <param name="component">The component.</param>
		/// <param name="otherContext">The other context.</param>
		/// <returns>
		/// 	<c>true</c> if component is valid for this context; otherwise, <c>false</c>. 
		/// </returns>
		public bool IsApplicable(IComponent component, Guid otherContext)
		{
			// A null ComponentType accepts any component, and a null component passes the type
			// test. Otherwise the type must match exactly, so a subclass of ComponentType is
			// rejected.
			if (ComponentType != null && (component != null && component.GetType() != ComponentType))
				return false;
			// Once the type test passes, applicability rests only on the guids being equal.
			return otherContext == Context;
		}
	}
}
