/*
 * Builds an object coder from an ordered list of property descriptors, each wrapping a getter and
 * setter around a value coder. Each Prop call appends a descriptor, and End returns a coder whose
 * encode writes one named value per descriptor in that order. Its decode creates a new object and
 * sets each descriptor's property by matching names. A property missing from the input is decoded
 * from Undefined, so its value coder decides what it becomes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Enterprise.Data.Expressions;
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal class PropertyCoderBuilder<T0> where T0 : new()
    {
        public PropertyCoderBuilder<T0> Prop<TProperty>(string name, System.Linq.Expressions.Expression<Func<T0, TProperty>> getter, ValueCoder<TProperty> coder)
        {
            var getterFn = getter.Compile();
            var setterFn = ExpressionHelpers.ConvertToSetter(getter);
            return Prop(name, coder, getterFn, setterFn);
        }
        public PropertyCoderBuilder<T0> Prop<TProperty>(System.Linq.Expressions.Expression<Func<T0, TProperty>> getter, ValueCoder<TProperty> coder)
        {
            var name = ExpressionHelpers.GetPropertyName(getter);
            var getterFn = getter.Compile();
            var setterFn = ExpressionHelpers.ConvertToSetter(getter);
            return Prop(name, coder, getterFn, setterFn);
        }
        public PropertyCoderBuilder<T0> Prop<TProperty>(string name, ValueCoder<TProperty> coder, Func<T0, TProperty> getterFn, Action<T0, TProperty> setterFn)
        {
            // The value coder is captured in both closures, so a descriptor converts between the
            // property's type and RdlValue on its own.
            _descriptors.Add(new PropertyDescriptor<T0>(name, Get: (Func<T0, RdlValue>)(o => coder.Encode(getterFn(o))), Set: (Action<T0, RdlValue>)((o, pw) => setterFn(o, coder.Decode(pw)))));
            return this;
        }
        /// <summary>
        /// The returned coder keeps using this builder's descriptor list, so Prop calls made after
        /// End also change its behavior.
        /// </summary>
        public ValueCoder<T0> End()
        {
            return new ValueCoder<T0>(Encode, Decode);
        }
        private RdlValue Encode(T0 o)
        {
            return new ObjectValue(_descriptors.Select(prop => new PropertyValue(prop.Name, prop.Get(o))).ToList().AsReadOnly());
        }
        private T0 Decode(RdlValue pw)
        {
            // Any input that is not an ObjectValue is rejected with ArgumentException.
            if (!(pw is ObjectValue obj))
                throw new ArgumentException("Object was expected.");
            return _Decode(obj);
        }
        private T0 _Decode(ObjectValue obj)
        {
            var o = new T0();
            // Each descriptor's name is found by a linear scan where the first match wins; input
            // properties that no descriptor names are ignored.
            foreach (var propInfo in _descriptors)
            {
                var pwProp = (RdlValue)JsonVariants.Undefined;
                if (obj.Properties != null)
                    foreach (var prop in obj.Properties)
                    {
                        if (prop.Name == propInfo.Name)
                        {
                            pwProp = prop.Value;
                            break;
                        }
                    }
                // Set runs even when no property matched, passing Undefined to the value coder.
                propInfo.Set(o, pwProp);
            }
            return o;
        }
        private readonly List<PropertyDescriptor<T0>> _descriptors = new List<PropertyDescriptor<T0>>();

        private record PropertyDescriptor<T1>(string Name, Func<T1, RdlValue> Get, Action<T1, RdlValue> Set) where T1 : new();
    }
}
