/*
 * Reflection helpers that let wrappers use report objects whose types are known only by name. A
 * typed lambda supplies a member name, and the member is looked up on the object's runtime type.
 * Each accessor returns null or the default, or does nothing, when the component is null or the
 * member is not found.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper
{
    internal static class Utils
    {
        public static bool InheritsFrom(this Type type, Type baseType)
        {
            // Matches by namespace and name rather than by Type identity, starting at the type
            // itself, so a class derived from a same-named type in another assembly counts as
            // inheriting.
            for (var current = type; current != null; current = current.BaseType)
            {
                if (current.Namespace == baseType.Namespace && current.Name == baseType.Name)
                    return true;
            }
            return false;
        }

        public static void SubscribeEvent(object component, object wrapper, string eventName, EventHandler handler)
        {
            if (component == null || wrapper == null)
                return;

            var eventInfo = component.GetType().GetEvent(eventName);
            // CreateDelegate rebinds the handler's method to wrapper in the event's own delegate
            // type, so the method must be an instance method of wrapper with a compatible
            // signature. An unknown eventName leaves eventInfo null and throws
            // NullReferenceException.
            var target = Delegate.CreateDelegate(eventInfo.EventHandlerType, wrapper, handler.Method);
            eventInfo.AddEventHandler(component, target);
        }

        public static void UnSubscribeEvent(object component, object wrapper, string eventName, EventHandler handler)
        {
            if (component == null)
                return;

            var eventInfo = component.GetType().GetEvent(eventName);
            // A new delegate with the same target and method equals the subscribed one, which is
            // what RemoveEventHandler needs.
            var target = Delegate.CreateDelegate(eventInfo.EventHandlerType, wrapper, handler.Method);
            eventInfo.RemoveEventHandler(component, target);
        }

        public static object CallMethod<TSource>(object component, Expression<Action<TSource>> methodLambda, object[] args = null)
        {
            if (component == null)
                return null;

            var method = GetMethodInfo(component, methodLambda);
            if (method != null)
                return method.Invoke(component, args);
            return null;
        }

        public static TProperty GetPropertyValue<TSource, TProperty>(this object component, Expression<Func<TSource, TProperty>> propertyLambda)
        {
            if (component == null)
                return default(TProperty);

            var property = GetPropertyInfo(component, propertyLambda);
            if (property != null)
                return (TProperty)property.GetValue(component);
            return default(TProperty);
        }

        public static void SetPropertyValue<TSource, TProperty>(object component, Expression<Func<TSource, TProperty>> propertyLambda, TProperty value)
        {
            if (component == null)
                return;

            var property = GetPropertyInfo(component, propertyLambda);
            if (property != null)
                property.SetValue(component, value);
        }

        private static PropertyInfo GetPropertyInfo<TSource, TProperty>(object component, Expression<Func<TSource, TProperty>> propertyLambda)
        {
            var member = propertyLambda.Body as MemberExpression;
            if (member == null)
                return null;

            var property = member.Member as PropertyInfo;
            if (property == null)
                return null;

            // Only the name is kept; the property is resolved again on the component's actual
            // type.
            return component.GetType().GetProperty(property.Name);
        }

        private static MethodInfo GetMethodInfo<TSource>(object component, Expression<Action<TSource>> methodLambda)
        {
            var call = methodLambda.Body as MethodCallExpression;
            if (call == null)
                return null;

            var method = call.Method;
            // Lookup is by name alone, so an overloaded method name makes GetMethod throw
            // AmbiguousMatchException.
            return component.GetType().GetMethod(method.Name);
        }
    }
}
