using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ToC;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.UndoEngine
{
	/// <summary>
	/// Инкапсулирует атомарные изменения одного свойства.
	/// <para>0.3 Добавлен TabsService, для сохранения номера таб страницы, с которой было внесено изменение</para>
	/// </summary>
	internal sealed class PropertyChange : ITransactedChange
	{
		/// <summary>
		/// Хост дизайнера.
		/// </summary>
		private readonly IDesignerHost _host;
		/// <summary>
		/// Имя компонента, свойство которого ествественно было изменено, является путем в дереве свойств документа.
		/// </summary>
		private readonly string _componentName;
		/// <summary>
		/// Тип компонента, свойство которого естественно, было изменено.
		/// </summary>
		private readonly Type _componentType;
		/// <summary>
		/// Имя измененного свойства.
		/// </summary>
		private readonly string _propertyName;
		/// <summary>
		/// Предыдущее значение.
		/// </summary>
		private readonly object _oldValue;
		/// <summary>
		/// Новое значение.
		/// </summary>
		private readonly object _newValue;
		/// <summary>
		/// Признак того, что <see cref="_oldValue"/> и <see cref="_newValue"/> были обменены для этого <see cref="PropertyChange"/>
		/// </summary>
		private bool _swapped;

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="PropertyChange"/>  с указанными параметрами.
		/// </summary>
		/// <param name="host">Хост дизайнера.</param>
		/// <param name="componentName">Имя компонента, свойство которого естественно, было изменено.</param>
		/// <param name="componentType">Тип компонента, свойство которого естественно, было изменено.</param>
		/// <param name="propertyName">Имя измененного свойства.</param>
		/// <param name="oldValue">Предыдущее значение.</param>
		/// <param name="newValue">Новое значение.</param>
		public PropertyChange(
			IDesignerHost host,
			string componentName,
			Type componentType,
			string propertyName,
			object oldValue,
			object newValue)
		{
			if (host == null)
			{
				throw new ArgumentNullException(nameof(host));
			}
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
			// The tab selected at creation is recorded so undo and redo can return to it. A value
			// of -1 means no tab was recorded.
			if (TabPageService != null)
			{
				_fixedPageNumber = TabPageService.SelectedTabIndex;
			}
		}

		private ITabPagesService TabPageService =>
			_tabPageService ?? (_tabPageService = _host.GetService(typeof(ITabPagesService)) as ITabPagesService);
		private ITabPagesService _tabPageService;
		private readonly int _fixedPageNumber = -1;

		#region ITransactedChange Implementation
		public void Dispose()
		{
		}

		/// <summary>
		/// Each call applies the value not applied last, so the first call restores the old value
		/// and the second restores the new one. The flag flips even when the component cannot be
		/// found.
		/// </summary>
		public void Swap()
		{
			if (_fixedPageNumber >= 0 && TabPageService != null)
			{
				TabPageService.SelectTab(_fixedPageNumber);
			}
			object value = _swapped ? _newValue : _oldValue;
			object component = ResolveComponent();
			_swapped = !_swapped;

			if (component == null)
			{
				return;
			}
			// Collections are replaced wholesale, and the value must be an IEnumerable. For a
			// plain IList a null value just empties the list.
			if (component is INotifyingCollection collection)
			{
				collection.ReplaceAllWithNotify((IEnumerable)value);
			}
			else if (component is IList list)
			{
				list.Clear();
				foreach (object item in (IEnumerable)(value ?? new object[0]))
				{
					list.Add(item);
				}
			}
			else
			{
				PropertyDescriptor prop = ResolveProperty(component);

				if (prop == null)
				{
					return;
				}
				if (component is ICustomTypeDescriptor t)
				{
					// The value is set on the owner the descriptor reports, which can differ from
					// the component itself.
					component = t.GetPropertyOwner(prop);
				}
				prop.SetValue(component, value);
			}
		}

		public void OnChangeComplete()
		{
		}

		/// <summary>
		/// On a change that has not been swapped yet, this puts the old value back.
		/// </summary>
		public void OnChangeRollback()
		{
			Swap();
		}
		#endregion

		/// <summary>
		/// The name is a dot path whose first segment is a component's site name. Later segments
		/// are list indices or property names: "A.Items.0" is element 0 of property Items of
		/// component A. Any step that cannot be resolved yields null.
		/// </summary>
		private object ResolveComponent()
		{
			string[] path = _componentName.Split('.');
			object component = _host.Container.Components.Cast<IComponent>()
				.FirstOrDefault(x => x.Site != null && x.Site.Name == path[0]);

			for (int index = 1; index < path.Length; index++)
			{
				if (component == null)
				{
					return null;
				}

				string id = path[index];
				if (component is IList components)
				{
					// Indices are parsed with the invariant culture and must lie in 0..Count-1.
					if (!int.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
					{
						return null;
					}
					if ((i < 0) || (i > (components.Count - 1)))
					{
						return null;
					}
					component = components[i];
				}
				else
				{
					PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(component)[id];
					if (propertyDescriptor == null)
					{
						return null;
					}
					component = propertyDescriptor.GetValue(component);
				}
			}

			return component;
		}

		private PropertyDescriptor ResolveProperty(object component)
		{
			PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(component)[_propertyName];
			// A style property missing from the component is looked up on its designer's
			// StyleDesigner, or else on the Style of a TOC level designer.
			if (propertyDescriptor == null && _componentType == typeof(StyleDesigner))
			{
				if(!(component is IComponent comp))
				{
					return null;
				}
				if (_host.GetDesigner(comp) is ReportComponentDesigner rcd)
				{
					return rcd.StyleDesigner.GetProperties()[_propertyName];
				}

				if (!(component is TocDesigner.LevelDesigner tld))
				{
					return null;
				}
				return tld.Style.GetProperties()[_propertyName];
			}

			return propertyDescriptor;
		}

		public override string ToString()
		{
			return _componentName;
		}
	}
}
