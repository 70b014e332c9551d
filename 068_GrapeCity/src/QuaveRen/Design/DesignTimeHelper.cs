/*
 * Wraps the designer services of a root component so callers can edit components the same way at
 * run time and at design time. The constructor fixes the mode once, from whether the root
 * component has a site. Without a site, actions receive null, notifications and destruction are
 * skipped, and IsInherited reports false. With a site, edits raise change notifications and
 * grouped work runs inside a designer transaction.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design
{
	internal sealed class DesignTimeHelper
	{
		public DesignTimeHelper(IComponent rootComponent)
		{
			if (rootComponent == null)
				throw new ArgumentNullException(nameof(rootComponent));

			var site = rootComponent.Site;
			if (site == null)
				return;
			_designTime = true;
			// The site's container is cast directly to IDesignerHost, so a sited component whose
			// container is not a designer host throws here.
			_host = (IDesignerHost)site.Container;
			_componentChangeService = (IComponentChangeService)_host.GetService(typeof(IComponentChangeService));
		}

		/// <summary>
		/// True if inside designer.
		/// </summary>
		public bool IsDesignTime => _designTime;

		public IDesignerHost Host => _host;

		private IInheritanceService InheritanceService
		{
			get
			{
				// Looked up on first use and cached; a lookup that yields null is repeated on each
				// later access.
				if (_designTime && _inheritanceService == null)
					_inheritanceService = _host.GetService(typeof(IInheritanceService)) as IInheritanceService;
				return _inheritanceService;
			}
		}

		public bool IsInherited(IComponent component)
		{
			return _designTime && IsInheritedImpl(component);
		}

		private bool IsInheritedImpl(IComponent component)
		{
			return InheritanceService != null && InheritanceService.GetInheritanceAttribute(component).InheritanceLevel != InheritanceLevel.NotInherited;
		}

		public void DestroyComponent(IComponent component)
		{
			if (component == null)
				throw new ArgumentNullException(nameof(component));

			if (_designTime)
				_host.DestroyComponent(component);
		}

		public void UpdateCollection(object component, string propertyName, Action<PropertyDescriptor> action)
		{
			var propertyDescriptor = TypeDescriptor.GetProperties(component)[propertyName];
			if (!_designTime)
			{
				action(null);
				return;
			}
			// Changing must come before the mutation and Changed after it, so the designer can
			// track the edit; old and new values are passed as null.
			_componentChangeService.OnComponentChanging(component, propertyDescriptor);
			action(propertyDescriptor);
			_componentChangeService.OnComponentChanged(component, propertyDescriptor, null, null);
		}

		public void DoTransaction(string transactionName, Action<DesignerTransaction> action)
		{
			if (!_designTime)
			{
				action(null);
				return;
			}
			// If the action throws, Commit is skipped and disposing the uncommitted transaction
			// cancels it.
			using (var transaction = _host.CreateTransaction(transactionName))
			{
				action(transaction);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Split form of UpdateCollection: each call should be paired with EndUpdateCollection for
		/// the same component and property once the edit is done.
		/// </summary>
		public void BeginUpdateCollection(object component, string propertyName)
		{
			if (!_designTime)
				return;
			var propertyDescriptor = TypeDescriptor.GetProperties(component)[propertyName];
			_componentChangeService.OnComponentChanging(component, propertyDescriptor);
		}

		public void EndUpdateCollection(object component, string propertyName)
		{
			if (!_designTime)
				return;
			var propertyDescriptor = TypeDescriptor.GetProperties(component)[propertyName];
			_componentChangeService.OnComponentChanged(component, propertyDescriptor, null, null);
		}

		private readonly bool _designTime;
		private bool _initializing;
		private readonly IDesignerHost _host;
		private readonly IComponentChangeService _componentChangeService;
		private IInheritanceService _inheritanceService;
	}
}
