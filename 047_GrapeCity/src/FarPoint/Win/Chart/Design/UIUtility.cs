/*
 * Shows editor forms owned by a component while keeping them from flashing as they open. Both
 * public methods go through PepareForShowing, which hides the form (minimized, fully transparent,
 * one pixel narrower) and hooks its Shown and FormClosed events. On Shown the form is restored,
 * brought to the foreground and redrawn; on FormClosed the optional callback receives the form.
 * ShowModal returns at once, while ShowDialog blocks and returns the result.
 */
using GrapeCity.Win.Spread.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Protocol.Exceptions;
using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Protocol.PropertyGrid;
using Microsoft.DotNet.DesignTools.Services;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FarPoint.Win.Chart.Design
{
    internal class UIUtility
    {
        /// <summary>
        /// Single shared instance made by the static constructor; the private constructor stops
        /// other code from creating more.
        /// </summary>
        public static UIUtility Instance;
        
        static UIUtility()
        {
            Instance = new UIUtility();
        }

        private UIUtility()
        {
        }

        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool RedrawWindow(IntPtr hWnd, IntPtr rectUpdate, IntPtr hrgnUpdate, uint flags);

        /// <summary>
        /// Uses Form.Show, so this returns before the form closes; read the outcome in
        /// callBackWhenClosed. The component becomes the owner only if it implements IWin32Window.
        /// </summary>
        public void ShowModal(Form form, IComponent component, Action<Form> callBackWhenClosed = null)
        {
            PepareForShowing(form, component, callBackWhenClosed);

            form.Show(component as IWin32Window);
        }

        public DialogResult ShowDialog(Form form, IComponent component, Action<Form> callBackWhenClosed = null)
        {
            PepareForShowing(form, component, callBackWhenClosed);
            return form.ShowDialog(component as IWin32Window);
        }
        /// <summary>
        /// The modal loop notifications go out through component.Site; the chart's Show*Editor handlers
        /// pass no component (they edit a plain value), and then none is sent.
        /// </summary>
        private static void PepareForShowing(Form form, IComponent component, Action<Form> callBackWhenClosed)
        {
            // Keep the form invisible until it is shown to prevent flicker
            // Workaround for the bug on WinForms side:
            // https://github.com/dotnet/winforms/issues/3005
            form.ShowInTaskbar = false;
            // Keeps the hidden form above other windows so it appears in front once restored; the
            // Shown handler clears this again.
            form.TopMost = true;

            form.Shown += (sender, args) =>
            {
                // Restore and activate
                form.Activate();

                // Asks Windows to bring the form's window to the foreground and give it input
                // focus, in addition to Activate.
                SetForegroundWindow(form.Handle);

                form.TopMost = false;
                form.WindowState = FormWindowState.Normal;
                form.Opacity = 1;

                // Widening by one pixel undoes the narrowing done before showing, which restores
                // the original width and forces a resize. RedrawWindow with 0x1 (RDW_INVALIDATE)
                // then marks the whole window for repaint.
                var currentWidth = form.Width;
                form.Width = currentWidth + 1;
                RedrawWindow(form.Handle, IntPtr.Zero, IntPtr.Zero, 0x1);

                component?.Site?.GetRequiredService<INotificationService>().SendObjectNotification("FarPoint.Win.Spread.RalraNo/BeginModalMessageLoop", component, new BeginModalMessageLoopNotification.Data());
            };
            form.FormClosed += (sender, args) =>
            {
                component?.Site?.GetRequiredService<INotificationService>().SendObjectNotification("FarPoint.Win.Spread.RalraNo/EndModalMessageLoop", component, new EndModalMessageLoopNotification.Data());

                if (callBackWhenClosed != null)
                {
                    callBackWhenClosed(form);
                }
            };

            // Runs after the handlers are hooked; the one-pixel narrowing, the minimized state and
            // the zero opacity are all reversed in the Shown handler.
            var tempWidth = form.Width;
            form.Width = tempWidth - 1;
            form.WindowState = FormWindowState.Minimized;
            form.Opacity = 0;
        }
    }
}
