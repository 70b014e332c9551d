/*
 * Performs late-bound reflection calls on arbitrary objects: reading and writing properties,
 * including indexed ones, and invoking methods by name. Names match case-insensitively, so "count"
 * finds "Count". Each helper catches any failure and rethrows it as AccessWrapperException, with a
 * message built by the nested Resources class. ClearSelection is built from the property helpers:
 * it walks a control collection by index and clears the InSelection flag on each selected entry.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Imports.Access.AccessWrapper;

namespace GrapeCity.QuaveRen.Imports.Access
{
	internal class AccessHelper
	{
		public AccessHelper()
		{
		}

		#region CustomMethods
		/// <summary>
		/// Reads a property with no index arguments through InvokeMember, using the invariant
		/// culture for any value conversion. When the call fails, the original exception is
		/// attached as the inner exception.
		/// </summary>
		public static object GetProperty(object obj, string propName)
		{
			try
			{
				return obj.GetType().InvokeMember(propName,
					BindingFlags.IgnoreCase | BindingFlags.GetProperty,
					Type.DefaultBinder, obj, null, CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
				throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.UnavailableBasicProperty, propName, obj.GetType().FullName),
					ex);
			}
			catch
			{
				throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.UnavailableBasicProperty, propName, obj.GetType().FullName));
			}
		}
        /// <summary>
        /// Passes val as the single argument to the setter. No culture is supplied here, unlike the
        /// getters. A failed write reports the same "not available" message as a failed read.
        /// </summary>
        public static void SetProperty(object obj, string propName, object val)
		{
			try
			{
				obj.GetType().InvokeMember(propName,
					BindingFlags.IgnoreCase | BindingFlags.SetProperty,
					Type.DefaultBinder, obj, new object[]{val});
			}
			catch (Exception ex)
			{
                throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.UnavailableBasicProperty, propName, obj.GetType().FullName),
					ex);
			}
			catch
			{
				throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.UnavailableBasicProperty, propName, obj.GetType().FullName));
			}
		}
        /// <summary>
        /// Behaves like the overload below, except that the error message names the caller-supplied
        /// baseObjName instead of the runtime type name. This gives callers a readable label for
        /// objects whose runtime type name is not meaningful to them.
        /// </summary>
        public static object CallMethod(string baseObjName, object obj, string methodName, params object[] parameters)
		{
			try
			{
				return obj.GetType().InvokeMember(methodName,
					BindingFlags.IgnoreCase | BindingFlags.InvokeMethod,
					Type.DefaultBinder, obj, parameters, CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
                throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.InaccessibleParameterizedMethod, methodName, baseObjName),
					ex);
			}
			catch
			{
                throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.InaccessibleParameterizedMethod, methodName, baseObjName));
			}
		}
        /// <summary>
        /// The params array is handed to InvokeMember as the argument list, and the method's return
        /// value is passed back unchanged.
        /// </summary>
        public static object CallMethod(object obj, string methodName, params object[] parameters)
		{
			try
			{
				return obj.GetType().InvokeMember(methodName,
					BindingFlags.IgnoreCase | BindingFlags.InvokeMethod,
					Type.DefaultBinder, obj, parameters, CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
                throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.InaccessibleParameterizedMethod, methodName, obj.GetType().FullName),
					ex);
			}
			catch
			{
                throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.InaccessibleParameterizedMethod, methodName, obj.GetType().FullName));
			}
		}
        /// <summary>
        /// Invokes a method with no arguments and discards its return value. Failures use the
        /// InaccessibleBasicMethod message rather than the parameterized one.
        /// </summary>
        public static void CallMethod(object obj, string methodName)
		{
			try
			{
				obj.GetType().InvokeMember(methodName,
					BindingFlags.IgnoreCase | BindingFlags.InvokeMethod,
					Type.DefaultBinder, obj, null, CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
                throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.InaccessibleBasicMethod, methodName, obj.GetType().FullName),
					ex);
			}
			catch
			{
                throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.InaccessibleBasicMethod, methodName, obj.GetType().FullName));
			}
		}
        /// <summary>
        /// Reads an indexed property, with args supplying the index values. For example,
        /// GetProperty(controls, "Item", 0) reads the first element. A call with only two arguments
        /// binds to the non-params overload above.
        /// </summary>
        public static object GetProperty(object obj, string propName, params object[] args)
		{
			try
			{
				return obj.GetType().InvokeMember(propName,
					BindingFlags.IgnoreCase | BindingFlags.GetProperty,
					Type.DefaultBinder, obj, args, CultureInfo.InvariantCulture);
			}
			catch (Exception ex)
			{
                    throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.UnavailableParameterizedProperty, propName, obj.GetType().FullName),
ex);
                }
                catch
                {
                    throw new AccessWrapperException(Resources.GetString(Resources.ResourceId.UnavailableParameterizedProperty, propName, obj.GetType().FullName));
                }
            }

            /// <summary>
            /// Reads Count once and then visits indexes 0 to Count-1 through the Item property. It
            /// writes InSelection only on controls where it is currently true. If the collection is
            /// empty, the loop does not run. Count is unboxed directly to int, so a property
            /// returning any other type fails with InvalidCastException outside the wrapper.
            /// </summary>
            public static void ClearSelection(object accessObject)
            {
                var controls = GetProperty(accessObject, "Controls");
                var count = (int) GetProperty(controls, "Count");
                for (int i = 0; i < count; i++)
                {
                    // The explicit array is used directly as the params argument list, so the
                    // index i becomes the single Item argument.
                    var control = GetProperty(controls, "Item", new object[] { i });
                    if ((bool) GetProperty(control, "InSelection"))
                    {
                        SetProperty(control, "InSelection", false);
                    }
                }
            }
        
        #endregion
        #region Resources
/// <summary>
/// Holds only static members behind a private constructor. It maps each ResourceId to a fixed
/// English template.
/// </summary>
private class Resources
{
    #region Fields

    // Resource IDs and strings
    internal enum ResourceId
    {
        UnavailableBasicProperty, // by default: "The property {0} is not available in {1}."
        UnavailableParameterizedProperty, // by default: "The parameterized property {0} of {1} could not be accessed."
        InaccessibleBasicMethod, // by default: "The method {0} is not available in {1}."
        InaccessibleParameterizedMethod // by default: "The parameterized method {0} of {1} could not be accessed."
    }

    #endregion

    #region "Constructors"
    private Resources() { }
    #endregion

    #region "Methods"
    /// <summary>
    /// Formats with the current UI culture, which affects how numeric or date arguments are
    /// rendered.
    /// </summary>
    internal static string GetString(ResourceId resourceId, params object[] args)
    {
      return GetString(CultureInfo.CurrentUICulture, resourceId, args);
    }
    private static string GetString(CultureInfo culture, ResourceId resourceId, params object[] args)
    {
      // Return the resource corresponding to the passed in ACT message
      // constants
      string messageString;

      switch (resourceId) {
        case ResourceId.UnavailableBasicProperty:
          messageString = "The property {0} is not available in {1}.";
          break;

        case ResourceId.UnavailableParameterizedProperty:
          messageString = "The parameterized property {0} of {1} could not be accessed.";
          break;

        case ResourceId.InaccessibleBasicMethod:
          messageString = "The method {0} is not available in {1}.";
          break;

        case ResourceId.InaccessibleParameterizedMethod:
          messageString = "The parameterized method {0} of {1} could not be accessed.";
          break;

        default:
          messageString = "";
          break;
      }
      // Argument {0} is the member name and {1} the type name or label. For example,
      // UnavailableBasicProperty with ("Count", "System.Object") yields "The property Count is not
      // available in System.Object."
      return string.Format(culture, messageString, args);
    }
    #endregion
}
        #endregion
    }
}
