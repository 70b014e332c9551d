/*
 * Presents one style property for a whole grid row or column by reaching through to the style
 * designer of each report item in it. GetValue folds the items' values into one: equal values are
 * kept, an IMergeable value absorbs the next, and any other mismatch gives null. SetValue writes
 * the value into every item's style designer inside one designer-host transaction. An IMergeable
 * value is instead merged into each item's current value before the write. The reset and
 * serialization members pair the i-th descriptor with the i-th report item.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	internal sealed class MergedShadowProperty : ShadowProperty
	{
		private readonly PropertyDescriptor[] _descriptors;
		private object _lastEvaluatedObject;
		private StyleDesigner _styleDesigner;

		public MergedShadowProperty(PropertyDescriptor fromDescriptor, string displayName, PropertyDescriptor[] descriptors) : base(fromDescriptor, displayName, false)
		{
			_descriptors = descriptors;
		}

		public override AttributeCollection Attributes
		{
			// Attributes come only from the first descriptor, so the array must not be empty.
			get { return _descriptors[0].Attributes; }
		}

		public override bool IsReadOnly
		{
			// Read-only only when every descriptor is; an empty array counts as read-only.
			get { return _descriptors.All(t => t.IsReadOnly); }
		}

		public override bool CanResetValue(object component)
		{
			// Descriptor i is checked against report item i; when the row has fewer items, the row
			// itself is passed instead.
			for (int i = 0; i < _descriptors.Length; i++)
			{
				if (!_descriptors[i].CanResetValue(GetPropertyComponent(component, i)))
					return false;
			}
			return true;
		}
		public override bool ShouldSerializeValue(object component)
		{
			for (int i = 0; i < _descriptors.Length; i++)
			{
				if (!_descriptors[i].ShouldSerializeValue(GetPropertyComponent(component, i)))
					return false;
			}
			return true;
		}
		public override void ResetValue(object component)
		{
			for (int i = 0; i < _descriptors.Length; i++)
			{
				_descriptors[i].ResetValue(GetPropertyComponent(component, i));
			}
		}

		public override void SetValue(object component, object value)
		{
			var valueIsOfProperty = value != null && Descriptor.PropertyType.IsInstanceOfType(value);
			var mergeable = value as IMergeable;

			// Null values and values that are neither of the property type nor IMergeable are
			// ignored without any change.
			if (!valueIsOfProperty && mergeable == null)
				return;

			GridRowColumn row = component as GridRowColumn;
			if (row == null)
				return;
			var host = GetHost(component);
			// Groups all item writes into one transaction; the finally block commits it even if a
			// write throws.
			var transaction = host == null ? null : host.CreateTransaction();
			try
			{
				foreach (var item in row.GetReportItems())
				{
					StyleDesigner styleDesigner = GetStyleDesigner(item);
					if (styleDesigner != null)
					{
						PropertyDescriptor property = StyleDesigner.GetPropertyDescriptor(styleDesigner, Descriptor.Name);
						if (property != null)
						{
							// The merge uses the unchanged mergeable each time, so each item gets
							// its own old value merged rather than the previous item's result.
							if (!valueIsOfProperty)
							{
								object oldValue = property.GetValue(styleDesigner);
								value = mergeable.Merge(oldValue);
							}

							property.SetValue(styleDesigner, value);
						}
					}
				}
			}
			finally
			{
				transaction?.Commit();
			}
		}

		public override object GetValue(object component)
		{
			if (ComponentType == typeof(StyleDesigner))
				return Descriptor.GetValue(component);

			if (component is GridRowColumn row)
			{
				object mergedValue = null;

				var styleDesigners = row.GetReportItems().Select(GetStyleDesigner).Where(styleDisigner => styleDisigner != null).ToList();
				foreach (var styleDesigner in styleDesigners)
				{
					IMergeable mergeable = mergedValue as IMergeable;
					// Font reads the resolved computed style; other properties read the item's own
					// style value.
					object value = Descriptor.Name == "Font" ? GetComputedValue(styleDesigner) : GetReportItemValue(styleDesigner);

					// Example: "Red","Red" gives "Red", while "Red","Blue" gives null and stops. A
					// null before any value also gives null and stops.
					if (mergedValue == null && value != null || mergedValue != null && mergedValue.Equals(value))
					{
						mergedValue = value;
					}
					else if (mergeable != null && value != null)
					{
						mergedValue = mergeable.Merge(value);
					}
					else
					{
						mergedValue = null;
						break;
					}
				}

				// Unless the fold produced a MergedFont, Font falls back to the first item's raw
				// value.
				if (mergedValue is not MergedFont && Descriptor.Name == "Font" && styleDesigners.Count > 0)
				{
					mergedValue = GetReportItemValue(styleDesigners[0]);
				}

				return mergedValue;
			}

			return null;
		}

		private object GetReportItemValue(System.ComponentModel.IComponent styleDesigner)
		{
			var descriptor = StyleDesigner.GetPropertyDescriptor(styleDesigner, Descriptor.Name);
			return descriptor?.GetValue(styleDesigner);
		}

		private object GetComputedValue(StyleDesigner styleDesigner)
		{
			var computedStyle = styleDesigner.ComputedStyle;
			var propertyDescriptor = computedStyle == null ? null : TypeDescriptor.GetProperties(typeof(ComputedStyle))[Descriptor.Name];
			return propertyDescriptor?.GetValue(styleDesigner.ComputedStyle);
		}

		private static object GetPropertyComponent(object component, int i)
		{
			if (component is GridRowColumn row)
			{
				var collection = (component as GridRowColumn).GetReportItems();
				if (i < collection.Count)
					return collection[i];
			}
			return component;
		}

		private static IDesignerHost GetHost(object target)
		{
			if (target is IComponent component && component.Site != null)
			{
				return component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			}
			return null;
		}

		private StyleDesigner GetStyleDesigner(object target)
		{
			// Compared by reference; the cache is only set on success, so failed lookups are
			// retried every time.
			if (_lastEvaluatedObject == target)
			{
				return _styleDesigner;
			}

			if (!(target is IComponent component) || component.Site == null)
			{
				return null;
			}

			var host = GetHost(target);
			var designer = host == null ? null : host.GetDesigner(component) as ReportComponentDesigner;
			if (designer == null)
			{
				return null;
			}

			_lastEvaluatedObject = component;
			_styleDesigner = designer.StyleDesigner;

			return _styleDesigner;
		}
	}
}
