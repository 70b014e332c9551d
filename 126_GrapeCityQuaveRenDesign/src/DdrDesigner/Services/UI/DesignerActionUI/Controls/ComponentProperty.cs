/*
 * Wraps one named property of an object so DesignerActionUI controls can read it, write it and
 * pick a UI type editor and type converter for it. Create finds the descriptor, then the
 * constructor merges extra member attributes with the descriptor's own and wraps both in a
 * PropertyDescriptorEx. SetValue writes either directly or, for a read-only child of a parent
 * whose converter can create instances, by rebuilding and reassigning the parent value. Components
 * registered through AddComponentUpdateNotification get a ComponentUpdate opened before each write
 * and committed after it.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	// This is a model for internal usage by DesignerActionUI controls
	internal sealed class ComponentProperty
	{
		private readonly PropertyDescriptorEx _property;
		private readonly UITypeEditor _editor;
		private object _component;
		private ArrayList _additionalComponentsToNotify;
		private readonly ComponentProperty _parentProperty;

		private ComponentProperty(PropertyDescriptor property, object component, Type editorType, ComponentProperty parentProperty)
		{
			_property = null;
			_component = component;
			// Editor precedence is an explicit editorType, then the descriptor's own editor, then
			// an EditorAttribute (below). IsSubclassOf is false for UITypeEditor itself, so
			// passing that exact type falls through to the descriptor.
			if (editorType != null && editorType.IsSubclassOf(typeof(UITypeEditor)))
			{
				_editor = (UITypeEditor)Activator.CreateInstance(editorType);
			}
			else
			{
				_editor = property.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
			}

			_additionalComponentsToNotify = null;
			// The CreateAttributes results come first in the array, so FirstOrDefault picks their
			// EditorAttribute or ForceConvertAttribute over one declared on the descriptor.
			var attributes = DdrDesigner.Tools.MemberAttributes.CreateAttributes(component.GetType(), property.Name).Concat(property.Attributes.Cast<Attribute>()).ToArray();
			EditorAttribute editorAttribute = attributes.OfType<EditorAttribute>().FirstOrDefault();
			if (_editor == null && editorAttribute != null)
			{
				_editor = (UITypeEditor)Activator.CreateInstance(Type.GetType(editorAttribute.EditorTypeName));
			}

			var convertAttribute = attributes.OfType<DdrDesigner.Tools.ForceConvertAttribute>().FirstOrDefault();
			if (convertAttribute != null)
			{
				ForceConvert = convertAttribute.ForceConvert;
			}
      
			_property = new PropertyDescriptorEx(property, attributes);
			_parentProperty = parentProperty;
		}

		public static ComponentProperty Create(object component, string propertyName, Type editorType,
			ComponentProperty parentProperty)
		{
			if (component == null)
			{
				throw new ArgumentNullException(nameof(component));
			}

			if (string.IsNullOrEmpty(propertyName))
			{
				throw new ArgumentNullException(nameof(propertyName));
			}

			var props = TypeDescriptor.GetProperties(component);

			// The instance lookup can see properties that only the component's own type descriptor
			// supplies. The type lookup is the fallback when the instance does not expose the
			// name.
			var property = props[propertyName];
			if (property == null)
			{
				props = TypeDescriptor.GetProperties(component.GetType());
				property = props[propertyName];
			}

			if (property == null)
			{
				throw new ArgumentException("Property '" + propertyName + "' does not exist.");
			}

			return new ComponentProperty(property, component, editorType, parentProperty);
		}

		public static ComponentProperty Create(object component, string propertyName, Type editorType)
		{
			return Create(component, propertyName, editorType, null);
		}

		public static ComponentProperty Create(object component, string propertyName)
		{
			return Create(component, propertyName, null, null);
		}

		[Obsolete("Use SetValue or GetValue instead of accessing the property descriptor directly. " +
		          "Alternatively, encapsulate the required property of the PropertyDescriptor on this class.")]
		public PropertyDescriptorEx Property => _property;

		public Type PropertyType => _property.PropertyType;

		public object Component => _component;

		public TypeConverter TypeConverter => _property.Converter;

		public UITypeEditor UITypeEditor => _editor;

		public bool ForceConvert { get; private set; }

		public void SetValue(object value)
		{
			var componentUpdates = BeginComponentUpdateNotifications();

			// change the parent object and set it
			if (_property.IsReadOnly && _parentProperty != null && _parentProperty.TypeConverter.GetCreateInstanceSupported())
			{
				// The parent value is re-read first so the copied property values match what the
				// parent currently holds.
				_component = _parentProperty.GetValue();

				var properties = _parentProperty.PropertyType.GetProperties();
				var dictionaryValues = new Hashtable();
				foreach (var property in properties)
				{
					dictionaryValues[property.Name] = property.GetValue(Component, null);
				}

				dictionaryValues[_property.Name] = value;

				var valueNew = _parentProperty.TypeConverter.CreateInstance(dictionaryValues);
				_parentProperty.SetValue(valueNew);
				// After reassignment, _component points at the new parent value so later GetValue
				// calls read the updated object.
				_component = _parentProperty.GetValue();
			}
			else
			{
				_property.SetValue(Component, value);
			}

			// Commits run only after the write, pairing with the updates opened before it; if the
			// write throws, none are committed.
			foreach (var update in componentUpdates)
			{
				update.Commit();
			}
		}

		public object GetValue()
		{
			return _property == null ? null : _property.GetValue(Component);
		}

		public void AddComponentUpdateNotification(IComponent component, PropertyDescriptor propertyDescriptor)
		{
			// Each extra component gets its own wrapper with no editor type and no parent, used
			// only to build its ComponentUpdate.
			var componentProperty = new ComponentProperty(propertyDescriptor, component, null, null);

			if (_additionalComponentsToNotify == null)
			{
				_additionalComponentsToNotify = new ArrayList();
			}

			_additionalComponentsToNotify.Add(componentProperty);
		}

		// private / internal methods
		private System.Collections.Generic.IEnumerable<DdrDesigner.Tools.ComponentUpdate.ComponentUpdate> BeginComponentUpdateNotifications()
		{
			// With nothing registered an empty array is returned, so SetValue's commit loop simply
			// does nothing.
			if (_additionalComponentsToNotify == null)
			{
				return new DdrDesigner.Tools.ComponentUpdate.ComponentUpdate[0];
			}

			var count = _additionalComponentsToNotify.Count;
			var componentUpdates = new DdrDesigner.Tools.ComponentUpdate.ComponentUpdate[count];
			for (var index = 0; index < count; index++)
			{
				var additionalComponent = (ComponentProperty)_additionalComponentsToNotify[index];
				componentUpdates[index] = additionalComponent.CreateComponentUpdater();
			}

			return componentUpdates;
		}

		private DdrDesigner.Tools.ComponentUpdate.ComponentUpdate CreateComponentUpdater()
		{
			var component = Component as IComponent;
			if (component == null)
			{
				// A ComponentUpdate needs an IComponent, so a wrapper around a plain object cannot
				// be used as a notification target.
				throw new InvalidOperationException("ComponentUpdate can only be used with IComponent objects.");
			}

			return new DdrDesigner.Tools.ComponentUpdate.ComponentUpdate(component, _property);
		}
	}
}
