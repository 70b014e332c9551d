/*
 * Wraps designer services for a root component. When the component has a site, it fetches the
 * designer host and change service from that site. Every method checks whether it is running at
 * design time. Outside design time, the callbacks run with null and the designer is not notified.
 * At design time, changes are wrapped in change notifications or a designer transaction.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen
{
	internal sealed class DesignTimeHelper2
	{
		readonly bool _designTime;
		bool _initializing;
		readonly IDesignerHost _host;
		readonly IComponentChangeService _componentChangeService;
		IInheritanceService _inheritanceService;

		public DesignTimeHelper2(IComponent rootComponent)
		{
			if (rootComponent == null)
				throw new ArgumentNullException("rootComponent");

			var site = rootComponent.Site;
			// Without a site, the helper stays in run-time mode and the host and change service
			// stay null.
			if (site == null)
				return;

			_designTime = true;
			// Assumes the site's container is the designer host.
			_host = (IDesignerHost)site.Container;
			_componentChangeService = (IComponentChangeService)_host.GetService(typeof(IComponentChangeService));
		}

		public bool IsDesignTime
		{
			get { return _designTime; }
		}

		public IDesignerHost Host
		{
			get { return _host; }
		}

		IInheritanceService InheritanceService
		{
			get
			{
				// Fetched lazily and cached; a null result is requested again on the next read.
				if (_designTime && _inheritanceService == null)
				{
					_inheritanceService = _host.GetService(typeof(IInheritanceService)) as IInheritanceService;
				}
				return _inheritanceService;
			}
		}

		public bool IsInherited(IComponent component)
		{
			return _designTime && IsInheritedImpl(component);
		}

		bool IsInheritedImpl(IComponent component)
		{
			// Returns false when no inheritance service is available.
			return InheritanceService != null &&
				   InheritanceService.GetInheritanceAttribute(component).InheritanceLevel !=
				   InheritanceLevel.NotInherited;
		}

		public void DestroyComponent(IComponent component)
		{
			if (component == null)
				throw new ArgumentNullException("component");
			if (_designTime)
				_host.DestroyComponent(component);
		}

		public void UpdateCollection(object component, string propertyName, Action<PropertyDescriptor> action)
		{
			var propertyDescriptor = TypeDescriptor.GetProperties(component)[propertyName];

			// Outside design time, the property descriptor is looked up but not used, and the
			// action gets null.
			if (!_designTime)
			{
				action.Invoke(null);
				return;
			}

			// The action runs between OnComponentChanging and OnComponentChanged, so the designer
			// records the change.
			_componentChangeService.OnComponentChanging(component, propertyDescriptor);
			action.Invoke(propertyDescriptor);
			_componentChangeService.OnComponentChanged(component, propertyDescriptor, null, null);
		}

		public void DoTransaction(string transactionName, Action<DesignerTransaction> action)
		{
			if (!_designTime)
			{
				action.Invoke(null);
				return;
			}
			// Commit runs only if the action returns normally; an exception leaves the transaction
			// disposed without a commit.
			using (DesignerTransaction dt = _host.CreateTransaction(transactionName))
			{
				action.Invoke(dt);
				dt.Commit();
			}
		}

		/// <summary>
		/// Must be paired with EndUpdateCollection for the same component and property.
		/// </summary>
		public void BeginUpdateCollection(object component, string propertyName)
		{
			if (_designTime)
			{
				var propertyDescriptor = TypeDescriptor.GetProperties(component)[propertyName];
				_componentChangeService.OnComponentChanging(component, propertyDescriptor);
			}
		}

		public void EndUpdateCollection(object component, string propertyName)
		{
			if (_designTime)
			{
				var propertyDescriptor = TypeDescriptor.GetProperties(component)[propertyName];
				_componentChangeService.OnComponentChanged(component, propertyDescriptor, null, null);
			}
		}
	}
}
