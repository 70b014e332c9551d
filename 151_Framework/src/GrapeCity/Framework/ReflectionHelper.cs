using System;
using System.Reflection;

namespace GrapeCity.Framework
{
	/// <summary>The kind of member ReflectionHelper looks up.</summary>
	internal enum ReflectionType
	{
		Field,
		Property,
		Method,
	}

	/// <summary>
	/// Finds the name a non-public framework member has in the running runtime: the given name, or
	/// the same name with a leading underscore, as later runtimes name private fields.
	/// </summary>
	internal static class ReflectionHelper
	{
		public static string GetNewName(ReflectionType kind, Type type, string name)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
			foreach (string candidate in new[] { name, "_" + name })
			{
				bool found;
				switch (kind)
				{
					case ReflectionType.Field:
						found = type.GetField(candidate, flags) != null;
						break;
					case ReflectionType.Property:
						found = type.GetProperty(candidate, flags) != null;
						break;
					default:
						found = type.GetMember(candidate, MemberTypes.Method, flags).Length > 0;
						break;
				}
				if (found)
				{
					return candidate;
				}
			}
			return name;
		}
	}
}
