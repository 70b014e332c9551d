/*
 * Lets a control compute its preferred size the way Windows Forms layout does. It reaches the
 * framework's internal CommonProperties type through reflection: GetSpecifiedBounds goes through
 * CallCommonProperties, which finds the type once, and CallMethod, which invokes the method by
 * name. AdjustPreferredSize then replaces the preferred width with the proposed width when the
 * control is anchored left and right.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal static class GetPreferredSizeHelper
    {
        /// <summary>
        /// Null until the first CallCommonProperties call, then reused for every later call.
        /// </summary>
        private static System.Type CommonPropertiesType;

        public static Rectangle GetSpecifiedBounds(System.Windows.Forms.Control control)
        {
            return (Rectangle)CallCommonProperties(
                "GetSpecifiedBounds",
                new object[] { control });
        }

        public static object CallCommonProperties(string methodName, object[] args)
        {
            if (CommonPropertiesType == null)
            {
                // Looked up by name in the assembly that holds Form, because the type is not
                // public.
                CommonPropertiesType =
                    System.Reflection.Assembly.GetAssembly(typeof(System.Windows.Forms.Form)).GetType("System.Windows.Forms.Layout.CommonProperties");
            }

            return CallMethod(CommonPropertiesType, methodName, args);
        }

        public static object CallMethod(Type type, string methodName, params object[] arguments)
        {

            Type[] argumentTypes = arguments == null ? null : new Type[arguments.Length];

            if (argumentTypes != null)
            {
                for (int i = 0; i < arguments.Length; ++i)
                {
                    // The overload is chosen from the runtime type of each argument, so the values
                    // passed must match the target's parameter types exactly.
                    argumentTypes[i] = arguments[i].GetType();
                }
            }

            const BindingFlags bindingFlags =
                BindingFlags.Public |
                BindingFlags.NonPublic |
                BindingFlags.Static |
                BindingFlags.Instance;

            const CallingConventions conventions =
                CallingConventions.Any;

            var method = type.GetMethod(
                methodName,
                bindingFlags,
                null,
                conventions,
                argumentTypes,
                null
                );

            // The call passes a null target, so only static methods can be invoked this way.
            return method.Invoke(null, arguments);
        }

        public static void AdjustPreferredSize(System.Windows.Forms.Control control, ref System.Drawing.Size preferredSize, System.Drawing.Size proposedSize)
        {
            System.Windows.Forms.AnchorStyles eleven = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            // An empty proposed size means no layout constraint, so the size is left alone unless
            // the control is anchored on all four sides.
            if (proposedSize.IsEmpty && control.Anchor != eleven)
            {
                return;
            }

            // The width counts only from 0 up to 32766; 32767 or more is treated as unbounded.
            bool flag = (proposedSize.Width < 32767) && !(proposedSize.Width < 0);
            System.Windows.Forms.AnchorStyles eleven2 = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            bool flag2 = (control.Anchor & eleven2) == eleven2;
            // Example: with Anchor Left|Right and a proposed 200x0, the preferred width becomes
            // 200.
            if (flag2 & flag)
            {
                preferredSize.Width = proposedSize.Width;
            }
        }
    }
}
