/*
 * Calls properties and methods on an object by name through reflection, matching names
 * case-insensitively and passing the invariant culture for argument conversion. Each helper wraps
 * its call's failure in AccessWrapper.AccessWrapperException, with a message built from the nested
 * format table and the original exception kept as inner when one is caught. ClearSelection
 * composes the helpers: it reads a Controls collection, walks it by index and resets the
 * InSelection flag on each selected item.
 */
using System;
using System.Globalization;
using System.Reflection;
using GrapeCity.QuaveRen.Imports.Access;
using AccessWrapper = GrapeCity.QuaveRen.Imports.Access.AccessWrapper;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
	internal class AccessHelper
	{
		public static object GetProperty(object obj, string propName)
		{
			try
			{
				// A null argument array means only a property read without index arguments is
				// matched. IgnoreCase lets a name such as "count" match Count.
				return obj.GetType().InvokeMember(propName, BindingFlags.IgnoreCase | BindingFlags.GetProperty, Type.DefaultBinder, obj, null, CultureInfo.InvariantCulture);
			}
			catch (System.Exception ex)
			{
				// The message names the property and the full name of the object's runtime type,
				// so callers can tell which object lacked it.
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.UnavailableBasicProperty, propName, obj.GetType().FullName), ex);
			}
			catch
			{
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.UnavailableBasicProperty, propName, obj.GetType().FullName));
			}
		}

		public static void SetProperty(object obj, string propName, object val)
		{
			try
			{
				// The new value travels as the single element of the argument array, so this
				// targets a property set without index arguments.
				obj.GetType().InvokeMember(propName, BindingFlags.IgnoreCase | BindingFlags.SetProperty, Type.DefaultBinder, obj, new object[]
				{
				    val
				});
			}
			catch (System.Exception ex)
			{
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.UnavailableBasicProperty, propName, obj.GetType().FullName), ex);
			}
			catch
			{
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.UnavailableBasicProperty, propName, obj.GetType().FullName));
			}
		}

		/// <summary>
		/// baseObjName is used only in the error message, where it takes the place of the runtime
		/// type name that the other overload reports.
		/// </summary>
		public static object CallMethod(string baseObjName, object obj, string methodName, object[] parameters)
		{
			try
			{
				return obj.GetType().InvokeMember(methodName, BindingFlags.IgnoreCase | BindingFlags.InvokeMethod, Type.DefaultBinder, obj, parameters, CultureInfo.InvariantCulture);
			}
			catch (System.Exception ex)
			{
				// Uses the parameterized-method message, with the caller's name for the object in
				// place of its type.
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.InaccessibleParameterizedMethod, methodName, baseObjName), ex);
			}
			catch
			{
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.InaccessibleParameterizedMethod, methodName, baseObjName));
			}
		}

		public static object CallMethod(object obj, string methodName, object[] parameters)
		{
			try
			{
				return obj.GetType().InvokeMember(methodName, BindingFlags.IgnoreCase | BindingFlags.InvokeMethod, Type.DefaultBinder, obj, parameters, CultureInfo.InvariantCulture);
			}
			catch (System.Exception ex)
			{
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.InaccessibleParameterizedMethod, methodName, obj.GetType().FullName), ex);
			}
			catch
			{
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.InaccessibleParameterizedMethod, methodName, obj.GetType().FullName));
			}
		}

		/// <summary>
		/// No arguments are passed, so only a method that takes none can match. Any return value is
		/// discarded.
		/// </summary>
		public static void CallMethod(object obj, string methodName)
		{
			try
			{
				obj.GetType().InvokeMember(methodName, BindingFlags.IgnoreCase | BindingFlags.InvokeMethod, Type.DefaultBinder, obj, null, CultureInfo.InvariantCulture);
			}
			catch (System.Exception ex)
			{
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.InaccessibleBasicMethod, methodName, obj.GetType().FullName), ex);
			}
			catch
			{
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.InaccessibleBasicMethod, methodName, obj.GetType().FullName));
			}
		}

		/// <summary>
		/// args are the property's index arguments; ClearSelection passes {i} to Item to fetch the
		/// i-th control.
		/// </summary>
		public static object GetProperty(object obj, string propName, object[] args)
		{
			try
			{
				return obj.GetType().InvokeMember(propName, BindingFlags.IgnoreCase | BindingFlags.GetProperty, Type.DefaultBinder, obj, args, CultureInfo.InvariantCulture);
			}
			catch (System.Exception ex)
			{
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.UnavailableParameterizedProperty, propName, obj.GetType().FullName), ex);
			}
			catch
			{
				throw new AccessWrapper.AccessWrapperException(ResourceStrings.GetString(ResourceStrings.ResourceId.UnavailableParameterizedProperty, propName, obj.GetType().FullName));
			}
		}

		/// <summary>
		/// Count is read once before the loop. For a Count of 3, items 0, 1 and 2 are read. Only
		/// those whose InSelection is true get a write, so unselected controls see no set call.
		/// </summary>
		public static void ClearSelection(object accessObject)
		{
			object property = GetProperty(accessObject, "Controls");
			int num = (int)GetProperty(property, "Count");
			for (int i = 0; i < num; i++)
			{
				object property2 = GetProperty(property, "Item", new object[]
				{
				    i
				});
				if ((bool)GetProperty(property2, "InSelection"))
				{
					SetProperty(property2, "InSelection", false);
				}
			}
		}

		/// <summary>
		/// Holds the English format strings for the wrapped exceptions. The private constructor
		/// keeps it from being instantiated.
		/// </summary>
		private class ResourceStrings
		{
			#region ResourceStrings class

			private ResourceStrings() { }

			internal enum ResourceId
			{
				UnavailableBasicProperty,
				UnavailableParameterizedProperty,
				InaccessibleBasicMethod,
				InaccessibleParameterizedMethod
			}

			/// <summary>
			/// Formats with the current UI culture, which affects how culture-sensitive arguments
			/// are rendered.
			/// </summary>
			internal static string GetString(ResourceId resourceId, params object[] args)
			{
				return GetString(CultureInfo.CurrentUICulture, resourceId, args);
			}

			private static string GetString(CultureInfo culture, ResourceId resourceId, params object[] args)
			{
				string format;
				switch (resourceId)
				{
					case ResourceId.UnavailableBasicProperty: format = "The property {0} is not available in {1}."; break;
					case ResourceId.UnavailableParameterizedProperty: format = "The parameterized property {0} of {1} could not be accessed."; break;
					case ResourceId.InaccessibleBasicMethod: format = "The method {0} is not available in {1}."; break;
					case ResourceId.InaccessibleParameterizedMethod: format = "The parameterized method {0} of {1} could not be accessed."; break;
					default: format = ""; break;
				}
				// {0} takes the member name and {1} the type or object name. For example,
				// UnavailableBasicProperty with ("Count", "A.B") gives "The property Count is not
				// available in A.B."
				return string.Format(culture, format, args);
			}

			#endregion ResourceStrings class
		}
	}
}
