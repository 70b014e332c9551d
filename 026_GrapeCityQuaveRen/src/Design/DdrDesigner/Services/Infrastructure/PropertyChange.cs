/*
 * Records one property edit as a dotted component path, a property name and the old and new
 * values, and replays it through Swap. Each Swap call applies the old value and then the new one
 * in turn, so the first call undoes the edit and the next redoes it. The target is found again on
 * every call by ResolveComponent and ResolveProperty rather than being held as a reference.
 * OnChangeRollback reuses Swap. Before each swap, the tab index captured at construction is
 * selected again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	internal sealed class PropertyChange : ITransactedChange, IDisposable
	{
		private readonly IDesignerHost _host;
		private readonly string _componentName;
		private readonly Type _componentType;
		private readonly string _propertyName;
		private readonly object _oldValue;
		private readonly object _newValue;
		private bool _swapped;
		private Tools.IFplTabPagesService _fplTabPageService;
		/// <summary>
		/// Fetched lazily from the host. If the service is missing, the field stays null and the
		/// lookup runs again on the next access.
		/// </summary>
		private Tools.IFplTabPagesService FplTabPageService => _fplTabPageService ??= _host.GetService(typeof(Tools.IFplTabPagesService)) as Tools.IFplTabPagesService;

		/// <summary>
		/// Stays -1 when no tab service existed at construction, and Swap then skips selecting a
		/// tab.
		/// </summary>
		private readonly int _fixedPageNumber = -1;

		public PropertyChange(IDesignerHost host, string componentName, Type componentType, string propertyName, object oldValue, object newValue)
		{
			if (host == null)
			{
				throw new ArgumentNullException(nameof(host));
			}

			// componentType may be null; it is only used to pick the style fallback in
			// ResolveProperty.
			if (string.IsNullOrEmpty(componentName))
			{
				throw new ArgumentNullException(nameof(componentName));
			}

			if (string.IsNullOrEmpty(propertyName))
			{
				throw new ArgumentNullException(nameof(propertyName));
			}

			_host = host;
			_componentName = componentName;
			_componentType = componentType;
			_propertyName = propertyName;
			_oldValue = oldValue;
			_newValue = newValue;
			// Remember which tab was active when the change was recorded so Swap can return to it.
			if (FplTabPageService != null)
			{
				_fixedPageNumber = FplTabPageService.SelectedTabIndex;
			}
		}

		[SuppressMessage("Microsoft.Performance", "CA1818:DoNotCallPropertiesThatCloneValuesInLoops", Justification = "used as frontend for InvokeSet for original-owner notification"), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Checked by called method")]
		[SuppressMessage("GrapeCity.Ddr.WdD.Services.Infrastructure.UndoSvc", "SCID0010:LegitEmptyBlock", Justification = "OK")]
		public void Dispose()
		{
			// nothing to do
		}

		[SuppressMessage("GrapeCity.Ddr.WdD.Services.Infrastructure.UndoSvc", "SCID0011:ForceExceptionCast", Justification = "OK"), SuppressMessage("GrapeCity.Ddr.WdD.Services.Infrastructure.UndoSvc", "SCID0013:ForceBoolCast", Justification = "OK"), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "used as frontend for InvokeSet for original-owner notification")]
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "passed as frontend for PropertyChangedEvent"), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "Checked by called method")]
		public void Swap()
		{
			if (_fixedPageNumber >= 0 && FplTabPageService != null)
			{
				FplTabPageService.SelectTab(_fixedPageNumber);
			}

			// take the value to set
			var swapValue = _swapped ? _newValue : _oldValue;

			// get the component owning the property
			var component = ResolveComponent();

			// flip the flag after accessing value 
			_swapped = !_swapped;

			// The flag has already flipped, so a failed lookup still advances the old/new
			// alternation for the next call.
			if (component == null)
			{
				Trace.TraceError("PropertyChange.Swap: invalid component state for undo action");
				return;
			}

			// First shot: assume that value is collection which can perform notifications bypassing specific collection methods
			if (component is Designers.INotifyingCollection notifyingCollection)
			{
				// The stored value must be an IEnumerable; the whole content is replaced through
				// the collection's own notifying path.
				notifyingCollection.ReplaceAllWithNotify((IEnumerable) swapValue);
				return;
			}

			// Second shot: assume collection and perform operation on collection itself
			if (component is IList cl)
			{
				cl.Clear();	// NOT A GOOD IDEA BUT NEEDED FOR CHART/MAP DESIGNERS
				// A null value becomes an empty array, so the list ends up cleared.
				foreach (var item in (IEnumerable)(swapValue ?? new object[0]))
				{
					cl.Add(item);
				}
				return;
			}

			// Third shot: a property of component - try and get property descriptor
			var property = ResolveProperty(component);
			if (property == null)
			{
				Trace.TraceError($"PropertyChange.Swap: unable to resolve descriptor for '{_componentName}.{_propertyName}' property");
				return;
			}

			// incomplete & wrong try for owner change notifications
			// works only if native resolution is made
			if (component is ICustomTypeDescriptor ctd)
			{
				// The value is set on the owner the descriptor reports, which can differ from the
				// wrapper object.
				component = ctd.GetPropertyOwner(property);
			}

			// set the property value
			property.SetValue(component, swapValue);
		}

		public void OnChangeComplete()
		{
			// component is modified - no additional actions
		}

		public void OnChangeRollback()
		{
			Swap();
		}

		private object ResolveComponent()
		{
			// For example, "Report1.Items.2" finds the container component sited as "Report1" and
			// reads its Items property. If that value is an IList, it takes element 2. A missing
			// name, a non-integer index or an out-of-range index returns null.
			var path = _componentName.Split('.');
			object component = _host.Container.Components.Cast<IComponent>()
				.FirstOrDefault(x => x.Site != null && x.Site.Name == path[0]);

			for (var index = 1; index < path.Length; index++)
			{
				if (component == null)
				{
					return null;
				}

				var name = path[index];
				if (component is IList cl)
				{
					if (!int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out var itemIndex))
					{
						return null;
					}

					// Valid indices run from 0 to Count-1; an empty list rejects every index.
					if (itemIndex < 0 || itemIndex > cl.Count - 1)
					{
						return null;
					}

					component = cl[itemIndex];
				}
				else
				{
					var pd = TypeDescriptor.GetProperties(component)[name];
					if (pd == null)
					{
						return null;
					}

					component = pd.GetValue(component);
				}
			}

			return component;
		}

		private PropertyDescriptor ResolveProperty(object component)
		{
			var pd = TypeDescriptor.GetProperties(component)[_propertyName];
			// The style fallback runs only when normal lookup fails and the change was recorded
			// against a StyleDesigner.
			if (pd != null || _componentType != typeof(Designers.StyleDesigner))
			{
				return pd;
			}

			// extract property descriptor from input collection
			var designedComponent = component as System.ComponentModel.IComponent;
			if (designedComponent == null)
			{
				return null;
			}

			// Report component designers expose style properties through their StyleDesigner.
			if (_host.GetDesigner(designedComponent) is Designers.ReportComponentDesigner reportComponentDesigner)
			{
				return reportComponentDesigner.StyleDesigner.GetProperties()[_propertyName];
			}

			if (!(component is Designers.ToC.TocDesigner.LevelDesigner levelDesigner))
			{
				return null;
			}

			// TOC level designers expose style properties through their Style.
			return levelDesigner.Style.GetProperties()[_propertyName];

		}

		public override string ToString()
		{
			// Returns the dotted component path, which serves as this change's label.
			return _componentName;
		}
	}
}
