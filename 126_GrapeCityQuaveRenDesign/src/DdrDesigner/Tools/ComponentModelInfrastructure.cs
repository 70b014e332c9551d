/*
 * Gives component-model code a type-descriptor context and a way to build property descriptors
 * from lambdas. TypeDescriptorContext holds the given instance, property descriptor and container,
 * and passes every service request to the wrapped provider. Its change hooks approve and ignore
 * all edits. CreatePropertyDescriptor turns an expression such as x => x.Name into T's descriptor
 * for that name, with the added attributes.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal class TypeDescriptorContext : ITypeDescriptorContext
    {
        private readonly IServiceProvider _serviceProvider;

        public TypeDescriptorContext(IServiceProvider serviceProvider, object instance, PropertyDescriptor propertyDescriptor, IContainer container)
        {
            _serviceProvider = serviceProvider;
            Instance = instance;
            PropertyDescriptor = propertyDescriptor;
            Container = container;
        }

        public IContainer Container { get; }

        public object GetService(Type serviceType)
        {
            return _serviceProvider.GetService(serviceType);
        }

        /// <summary>
        /// Every pending change is approved, and OnComponentChanged is empty, so no change
        /// notification comes from this context.
        /// </summary>
        public bool OnComponentChanging()
        {
            return true;
        }

        public void OnComponentChanged()
        {
        }

        public object Instance { get; }

        public PropertyDescriptor PropertyDescriptor { get; }
    }

    internal static class TypeDescriptorHelper
    {
        public static PropertyDescriptor CreatePropertyDescriptor<T, TValue>(this T item, Expression<Func<T, TValue>> propertyExpression, params Attribute[] attributes)
        {
            // The lambda body is cast directly to a member access, so only a body like x => x.Name
            // fits here. The item argument only lets the compiler infer T.
            var memberInfo = ((MemberExpression)propertyExpression.Body).Member;
            // The property is found by member name alone among T's descriptors. The descriptor is
            // then rebuilt with the extra attributes added.
            var propertyInfo = TypeDescriptor.GetProperties(typeof(T))[memberInfo.Name];
            return TypeDescriptor.CreateProperty(typeof(T), propertyInfo, attributes);
        }
    }
}
