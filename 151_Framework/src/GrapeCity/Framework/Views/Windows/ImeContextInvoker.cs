using System;
using System.Reflection;
using System.Windows.Forms;

namespace GrapeCity.Framework.Views.Windows
{
    /// <summary>
    /// Calls a non-public IME member of Control by name (OnImeContextStatusChanged(IntPtr),
    /// UpdateImeContextMode()) on a control, handing its window handle where the member takes one.
    /// A member the runtime doesn't have is skipped.
    /// </summary>
    internal sealed class ImeContextInvoker
    {
        private readonly Control control;

        public ImeContextInvoker(Control control)
        {
            this.control = control;
        }

        public void Invoke(string methodName)
        {
            MethodInfo method = typeof(Control).GetMethod(methodName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (method == null)
            {
                return;
            }
            ParameterInfo[] parameters = method.GetParameters();
            object[] arguments = parameters.Length == 1 && parameters[0].ParameterType == typeof(IntPtr)
                ? new object[] { control.Handle }
                : new object[0];
            method.Invoke(control, arguments);
        }
    }

    /// <summary>An element that can keep the pen's press-and-hold (right-click) gesture off at a point.</summary>
    internal interface IPressAndHoldBehavior
    {
        bool ShouldDisablePressAndHoldBehaviorAt(System.Drawing.Point location);
    }
}
