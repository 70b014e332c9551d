using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Provides methods to find and use UIAutomationProvider assembly.
    /// </summary>
    internal sealed class UIAutomationPluginLoader
    {
        private static UIAutomationPluginLoader instance = null;
        private static readonly object padlock = new object();
        private Assembly uiAutomationProvider;

        /// <summary>
        /// Any load failure leaves the field null, which GetProviderResult treats as "no provider"
        /// and answers with IntPtr.Zero.
        /// </summary>
        private UIAutomationPluginLoader()
        {
            try
            {
                // The assembly is looked for in the application's base directory.
                uiAutomationProvider = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UIAutomationProviders.dll"));
            }
            catch
            {
            }
        }

        public static UIAutomationPluginLoader Instance
        {
            get
            {
                // Creation happens under the lock so only one loader, and one load attempt, exists
                // per process.
                lock (padlock)
                {
                    if (instance == null)
                    {
                        instance = new UIAutomationPluginLoader();
                    }
                    return instance;
                }
            }
        }

        /// <summary>
        /// Returns UIAutomationProvider's result with accessibility elements.
        /// </summary>
        /// <param name="wparam">Returns information about the message.</param>
        /// <param name="lparam">Returns information about the message.</param>
        /// <param name="type">The name of the type to be created.</param>
        /// <param name="control">A Windows Forms control is to show accessibility element.</param>
        public IntPtr GetProviderResult(IntPtr wparam, IntPtr lparam, string type, Control control)
        {
            // Without the provider assembly every call returns IntPtr.Zero instead of an element.
            if (uiAutomationProvider == null)
            {
                return IntPtr.Zero;
            }

            try
            {
                // The named type must have a constructor taking the control and a
                // GetRawElementProvider(IntPtr, IntPtr) method; any mismatch or exception thrown
                // by it ends in IntPtr.Zero.
                var viewerAutomationProvider = Activator.CreateInstance(uiAutomationProvider.GetType(type), new object[] { control });
                return (IntPtr)viewerAutomationProvider.GetType().GetMethod("GetRawElementProvider", new Type[] { typeof(IntPtr), typeof(IntPtr) }).Invoke(viewerAutomationProvider, new object[] { wparam, lparam });
            }
            catch
            {
            }

            return IntPtr.Zero;
        }
    }
}
