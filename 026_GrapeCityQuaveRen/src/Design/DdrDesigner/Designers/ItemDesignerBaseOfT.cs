/*
 * Wraps a report item of type TItem as a designer whose property list changes with whether the
 * item is in an FPL context. Subclasses use it to expose chosen item properties, including nested
 * items shown through their own designers. The FPL test is held as a delegate and evaluated on
 * every GetProperties call, and both overloads then drop descriptors tagged for the other mode.
 * The generic ComponentProperty builds a child designer for a property's current value and exposes
 * it as a shadow property renamed to the member name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal abstract class ItemDesignerBase<TItem> : ItemDesignerBase, IItemDesigner<TItem>
    {
        /// <summary>
        /// Called on each IsFpl read, so the answer reflects the component's current state rather
        /// than its state at construction.
        /// </summary>
        private readonly Func<bool> _isFpl;
        protected ItemDesignerBase(TItem component)
        {
            Component = component;
            // The as-cast yields null when TItem does not implement IComponent.
            _isFpl = () => Utils.IsInFpl(Component as IComponent);
        }

        /// <summary>
        /// Lets a subclass supply its own FPL test instead of the IComponent-based default.
        /// </summary>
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
        /// In FPL mode, descriptors carrying CplOnlyAttribute are removed; otherwise those carrying
        /// FplOnlyAttribute are removed. Descriptors with neither attribute are always kept, and
        /// one with both is dropped in either mode.
        /// </summary>
        private static PropertyDescriptorCollection FilterFplCpl(PropertyDescriptorCollection pc, bool fpl)
        {
            var c = pc.OfType<PropertyDescriptor>();
            return new PropertyDescriptorCollection(
                (fpl
                    ? c.Where(x => !x.Attributes.OfType<PageReportModel.CplOnlyAttribute>().Any())
                    : c.Where(x => !x.Attributes.OfType<PageReportModel.FplOnlyAttribute>().Any()))
                        .ToArray());
        }

        [Browsable(false)]
        public TItem Component { get; private set; }

        protected PropertyDescriptor ComponentProperty(System.Linq.Expressions.Expression<Func<TItem, object>> propertyExpression, string prefix,
            params Attribute[] attributes)
        {
            return AddProperty(Component, propertyExpression, prefix, attributes);
        }

        protected PropertyDescriptor ComponentProperty(System.Linq.Expressions.Expression<Func<TItem, object>> propertyExpression,
            params Attribute[] attributes)
        {
            return AddProperty(Component, propertyExpression, attributes);
        }

        protected void ComponentProperties(params System.Linq.Expressions.Expression<Func<TItem, object>>[] properties)
        {
            AddPropertiesInternal(Component, null, properties);
        }

        protected void ComponentProperties(CategoryAttribute category,
            params System.Linq.Expressions.Expression<Func<TItem, object>>[] properties)
        {
            AddPropertiesInternal(Component, category, properties);
        }

        /// <summary>
        /// Exposes a nested item through a TDesigner built from the property value read at this
        /// call. Activator resolves the constructor from that single argument, so TDesigner needs a
        /// public constructor accepting the value.
        /// </summary>
        protected PropertyDescriptor ComponentProperty<TDesigner, TProp>(System.Linq.Expressions.Expression<Func<TItem, object>> propertyExpression,
            params Attribute[] attributes) where TDesigner : ItemDesignerBase<TProp>
        {
            // The member name from the lambda (x => x.Border gives "Border") is the dictionary
            // key, the default display name and the final property name.
            var name = GetMemberInfo(propertyExpression).Member.Name;
            var innerComponent = propertyExpression.Compile().Invoke(Component);
            var designer = (TDesigner)Activator.CreateInstance(typeof(TDesigner), new object[] { innerComponent });

            var propertyOwner = new PropertyOwner<TProp>(designer);

            // Prepends a DisplayName equal to the member name unless the caller gave one. For
            // example, two attributes become a three-element array with DisplayName at index 0.
            if (!attributes.OfType<DisplayNameAttribute>().Any())
            {
                var a = new Attribute[attributes.Length + 1];
                attributes.CopyTo(a, 1);
                attributes = a;
                attributes[0] = new DisplayNameAttribute(name);
            }

            // The shadow property is bound to PropertyOwner.Value, which returns the designer. It
            // is then renamed so it keys and displays as the real member.
            var property = CreateShadowProperty(propertyOwner, null, "Value", attributes);
            _shadowProperties[name] = property;
            _shadowPropertyOwners[property] = propertyOwner;
            SetSite(property, () => designer, null);
            ((ObservableShadowProperty)property).OverrideName(name);
            return property;
        }

        /// <summary>
        /// A holder whose Value property gives the shadow-property machinery a named property that
        /// returns the child designer.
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
