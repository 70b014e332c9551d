/*
 * Shows a WinForms form on behalf of a design component so that it comes up in front and active.
 * It also tells the hosting design services when a modal message loop begins and ends. A single
 * shared instance is created by the static constructor. ShowDialog blocks until the form closes,
 * while ShowModal returns once the form is displayed. Both first run PepareForShowing, which hides
 * the form (minimized, fully transparent, topmost, one pixel narrower) before it appears. Once the
 * form's Shown event fires, it activates and restores the form and sends a begin notification;
 * FormClosed sends the matching end notification and then runs the optional callback.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Microsoft.DotNet.DesignTools.Protocol.Notifications;
using Microsoft.DotNet.DesignTools.Services;

namespace FarPoint.Win.Spread.Design
{
    using GrapeCity.Win.Spread.Protocol.Notifications;

    internal class UIUtility : ICustomUIService
    {

        [DllImport("User32.dll", SetLastError = true)]
        public static extern bool ShowWindow(IntPtr hWnd, Int32 show);

        [DllImport("User32.dll", SetLastError = true)]
        public static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll")]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

        [DllImport("kernel32.dll")]
        public static extern uint GetCurrentThreadId();

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern bool AttachThreadInput(uint idAttach, uint idAttachTo, bool fAttach);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool BringWindowToTop(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool BringWindowToTop(HandleRef hWnd);


        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);

        /// <summary>
        /// Set once by the static constructor; the private constructor keeps other code from
        /// creating further instances.
        /// </summary>
        public static UIUtility Instance;

        static UIUtility()
        {
            Instance = new UIUtility();
        }

        private UIUtility()
        {
        }

        /// <summary>
        /// Calls Form.Show, so this returns as soon as the form is displayed. The component is used
        /// as owner only if it implements IWin32Window; otherwise null is passed and the form has
        /// no owner.
        /// </summary>
        public void ShowModal(Form form, IComponent component, Action<Form> callBackWhenClosed = null)
        {
            PepareForShowing(form, component, callBackWhenClosed);
            form.Show(component as IWin32Window);
        }

        private static void ForceForegroundWindow(IntPtr hWnd)
        {
            //// Get foreground window handle 
            uint foreThread = GetWindowThreadProcessId(GetForegroundWindow(), IntPtr.Zero);
            uint appThread = GetCurrentThreadId();

            if (foreThread != appThread)
            {
                AttachThreadInput(foreThread, appThread, true);
                //BringToFront 
                BringWindowToTop(hWnd);
                NativeMethods.SetForegroundWindow(hWnd);
                ShowWindow(hWnd, 5u);
                AttachThreadInput(foreThread, appThread, false);
            }
            else
            {
                BringWindowToTop(hWnd);
                NativeMethods.SetForegroundWindow(hWnd);
                ShowWindow(hWnd, 5u);
            }
        }
        

        /// <summary>
        /// Blocks until the form closes and returns its DialogResult, with the same owner rule and
        /// preparation as ShowModal.
        /// </summary>
        public DialogResult ShowDialog(Form form, IComponent component, Action<Form> callBackWhenClosed = null)
        {
            PepareForShowing(form, component, callBackWhenClosed);
            return form.ShowDialog(component as IWin32Window);
        }

        /// <summary>
        /// Handlers are added on every call, so showing the same Form object twice attaches a
        /// second pair. Both handlers read component.Site, so the component must be sited when the
        /// form is shown and when it closes.
        /// </summary>
        private static void PepareForShowing(Form form, IComponent component, Action<Form> callBackWhenClosed)
        {
            form.ShowInTaskbar = false;
            form.TopMost = true;
            // Undoes each hiding step from the end of this method once the window exists, then
            // announces the modal loop.
            form.Shown += delegate
            {
                form.Activate();
                NativeMethods.SetForegroundWindow(form.Handle);
                form.TopMost = false;
                form.WindowState = FormWindowState.Normal;
                form.Opacity = 1.0;
                // Restores the width taken off before showing, so the form ends at its original
                // size after a real size change.
                form.Width++;
                NativeMethods.RedrawWindow(form.Handle, IntPtr.Zero, IntPtr.Zero, 1);
                // Sent only after the form is visible and active; the FormClosed handler sends the
                // matching end message.
                component.Site.GetRequiredService<INotificationService>().SendObjectNotification("FarPoint.Win.Spread.RalraNo/BeginModalMessageLoop", component, new BeginModalMessageLoopNotification.Data());
            };
            form.FormClosed += delegate
            {
                component.Site.GetRequiredService<INotificationService>().SendObjectNotification("FarPoint.Win.Spread.RalraNo/EndModalMessageLoop", component, new EndModalMessageLoopNotification.Data());
                // The callback is optional and runs after the end notification has been sent.
                if (callBackWhenClosed != null)
                {
                    callBackWhenClosed(form);
                }
            };
            
            // These run before Show or ShowDialog, so the window first appears minimized,
            // invisible and one pixel narrower; the Shown handler reverses all three.
            form.Width--;
            form.WindowState = FormWindowState.Minimized;
            form.Opacity = 0.0;
        }
    }
}
