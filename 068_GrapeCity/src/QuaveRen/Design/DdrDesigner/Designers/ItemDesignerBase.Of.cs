/*
 * Base for designers that wrap one item of type TItem and expose its properties for editing,
 * filtered by the IsFpl flag. Properties are registered through ComponentProperty and
 * ComponentProperties, which hand Component to the inherited helpers. The generic overload nests a
 * second designer for a sub-object and publishes it as a shadow property named after the member.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal abstract class ItemDesignerBase<TItem> : ItemDesignerBase, IItemDesigner<TItem>
	{
		/// <summary>
		/// Called on every read of IsFpl, so the answer is recomputed each time rather than fixed
		/// at construction.
		/// </summary>
		private readonly Func<bool> _isFpl;

		protected ItemDesignerBase(TItem component)
		{
			Component = component;
			_isFpl = () => Utils.IsInFpl(Component as IComponent);
		}

		protected ItemDesignerBase(TItem component, Func<bool> isFpl)
		{
			Component = component;
			_isFpl = isFpl;
		}

		protected bool IsFpl => _isFpl();

		public override PropertyDescriptorCollection GetProperties()
		{
			return FilterFplCpl(base.GetProperties(), IsFpl);
		}

		public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return FilterFplCpl(base.GetProperties(attributes), IsFpl);
		}

		/// <summary>
		/// When fpl is false, properties marked FplOnlyAttribute are dropped; when true, those
		/// marked CplOnlyAttribute are dropped. Unmarked properties pass in both cases and keep
		/// their order.
		/// </summary>
		private static PropertyDescriptorCollection FilterFplCpl(PropertyDescriptorCollection pc, bool fpl)
		{
			var props = pc.OfType<PropertyDescriptor>();
			return new PropertyDescriptorCollection(
				(!fpl ? props.Where(x => !x.Attributes.OfType<FplOnlyAttribute>().Any()) : props.Where(x => !x.Attributes.OfType<CplOnlyAttribute>().Any()))
				.ToArray());
		}

		[Browsable(false)]
		public TItem Component { get; private set; }

		protected PropertyDescriptor ComponentProperty(
			Expression<Func<TItem, object>> propertyExpression,
			string prefix,
			params Attribute[] attributes)
		{
			return AddProperty(Component, propertyExpression, prefix, attributes);
		}

		protected PropertyDescriptor ComponentProperty(
			Expression<Func<TItem, object>> propertyExpression,
			params Attribute[] attributes)
		{
			return AddProperty(Component, propertyExpression, attributes);
		}

		protected void ComponentProperties(params Expression<Func<TItem, object>>[] properties)
		{
			AddPropertiesInternal(Component, null, properties);
		}

		protected void ComponentProperties(CategoryAttribute category, params Expression<Func<TItem, object>>[] properties)
		{
			AddPropertiesInternal(Component, category, properties);
		}

		protected PropertyDescriptor ComponentProperty<TDesigner,TProp>(
			Expression<Func<TItem, object>> propertyExpression,
			params Attribute[] attributes)
			where TDesigner : ItemDesignerBase<TProp>
		{
			// The member name becomes the dictionary key and the shown name. The value is read
			// from Component once, here, and the nested designer is built around that instance.
			var name = GetMemberInfo(propertyExpression).Member.Name;
			var val = propertyExpression.Compile().Invoke(Component);
			var designer = (TDesigner) Activator.CreateInstance(typeof(TDesigner), val);
			var owner = new PropertyOwner<TProp>(designer);

			if (!attributes.OfType<DisplayNameAttribute>().Any())
			{
				// Moves the existing attributes right by one so the default DisplayName sits
				// first: two attributes give a three-slot array with them at 1 and 2.
				var newAttributes = new Attribute[attributes.Length+1];
				attributes.CopyTo(newAttributes, 1);
				attributes = newAttributes;
				attributes[0] = new DisplayNameAttribute(name);
			}

			// Binds to the owner's Value, the nested designer, then renames the property so it
			// appears as the member rather than as Value.
			var prop = CreateShadowProperty(owner, null, "Value", attributes);
			_shadowProperties[name] = prop;
			_shadowPropertyOwners[prop] = owner;
			SetSite(prop, ()=>designer);
			((ObservableShadowProperty)prop).OverrideName(name);
			return prop;
		}

		/// <summary>
		/// Holder whose Value property gives the shadow property something to bind to.
		/// </summary>
		private class PropertyOwner<TProperty>
		{
			public PropertyOwner(ItemDesignerBase<TProperty> val)
			{
				Value = val;
			}

			public ItemDesignerBase<TProperty> Value { get; }
		}
	}
}
