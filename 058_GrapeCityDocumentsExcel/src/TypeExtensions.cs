/*
 * Wraps reflection queries as extension methods, most of which read a single TypeInfo property. It
 * adds searches of a type's base classes and interfaces, either by full name or by type.
 */
using System;
using System.Reflection;
namespace GrapeCity.Documents.Excel
{
  internal static class TypeExtensions
  {
    public static MethodInfo GetMethodInfo(this Delegate method)
    {
      return RuntimeReflectionExtensions.GetMethodInfo(method);
    }

    public static MemberTypes GetMemberKind(this MemberInfo member)
    {
      return member.MemberType;
    }

    public static bool HasOpenGenericParameters(this Type type)
    {
      return type.GetTypeInfo().ContainsGenericParameters;
    }

    public static bool IsInterfaceType(this Type type)
    {
      return type.GetTypeInfo().IsInterface;
    }

    public static bool IsConstructedGeneric(this Type type)
    {
      return type.GetTypeInfo().IsGenericType;
    }

    public static bool IsGenericDefinition(this Type type)
    {
      return type.GetTypeInfo().IsGenericTypeDefinition;
    }

    public static Type GetBaseType(this Type type)
    {
      return type.GetTypeInfo().BaseType;
    }

    public static Assembly GetAssembly(this Type type)
    {
      return type.GetTypeInfo().Assembly;
    }

    public static bool IsEnumType(this Type type)
    {
      return type.GetTypeInfo().IsEnum;
    }

    public static bool IsClassType(this Type type)
    {
      return type.GetTypeInfo().IsClass;
    }

    public static bool IsSealedType(this Type type)
    {
      return type.GetTypeInfo().IsSealed;
    }

    public static bool IsAbstractType(this Type type)
    {
      return type.GetTypeInfo().IsAbstract;
    }

    public static bool IsVisibleType(this Type type)
    {
      return type.GetTypeInfo().IsVisible;
    }

    /// <summary>
    /// IsValueType is also true for enums and primitive types, not only for structs.
    /// </summary>
    public static bool IsStructType(this Type type)
    {
      return type.GetTypeInfo().IsValueType;
    }

    public static bool IsPrimitiveType(this Type type)
    {
      return type.GetTypeInfo().IsPrimitive;
    }

    /// <summary>
    /// Checks the type itself and then each base class by ordinal full-name match. Only if none
    /// matches and searchInterfaces is set are the interfaces from GetInterfaces checked. match is
    /// null when the result is false.
    /// </summary>
    public static bool TryFindBaseType(this Type type, string fullName, bool searchInterfaces, out Type match)
    {
      if (type == (Type) null)
        throw new ArgumentNullException("type");
      for (Type current = type; current != (Type) null; current = current.GetBaseType())
      {
        if (string.Equals(current.FullName, fullName, StringComparison.Ordinal))
        {
          match = current;
          return true;
        }
      }
      if (searchInterfaces)
      {
        foreach (Type baseInterface in type.GetInterfaces())
        {
          if (string.Equals(baseInterface.FullName, fullName, StringComparison.Ordinal))
          {
            match = baseInterface;
            return true;
          }
        }
      }
      match = (Type) null;
      return false;
    }

    public static bool HasBaseNamed(this Type type, string fullName, bool searchInterfaces)
    {
      Type match;
      return type.TryFindBaseType(fullName, searchInterfaces, out match);
    }

    /// <summary>
    /// Checks each class up the base chain and, recursively, the interfaces that each interface
    /// extends. A true result needs equality with interfaceType, so an open generic definition does
    /// not match its constructed forms.
    /// </summary>
    public static bool ImplementsInterface(this Type type, Type interfaceType)
    {
      for (Type current = type; current != (Type) null; current = current.GetBaseType())
      {
        foreach (Type @interface in current.GetInterfaces())
        {
          if (@interface == interfaceType || @interface != (Type) null && @interface.ImplementsInterface(interfaceType))
            return true;
        }
      }
      return false;
    }
  }
}
