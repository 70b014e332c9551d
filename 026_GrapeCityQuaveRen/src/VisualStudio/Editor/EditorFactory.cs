using GrapeCity.QuaveRen.Design.ArDesigner;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.VisualStudio.TextManager.Interop;
using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace GrapeCity.QuaveRen.VisualStudio.Editor
{
    /// <summary>
    /// This class is used to open and save the RDLX(R) file.
    /// </summary>
    [Guid("2CB3F6B1-B583-4439-836A-2377FA118533")]
    public sealed class EditorFactory : IVsEditorFactory, IDisposable
    {
        private readonly ArVsPackage14 _package;

        /// <summary>Service provider from the owner package.</summary>
        private ServiceProvider _vsServiceProvider;

        private EditorPane _lastCreatedEditorPane;

        /// <summary>
        /// Initializes a new instance of the <see cref="EditorFactory"/> class.
        /// </summary>
        /// <param name="package">The <see cref="ArVsPackage14"/> instance.</param>
        public EditorFactory(ArVsPackage14 package)
        {
            _package = package;
        }

        /// <summary>
        /// This method is called by the environment to open or create the file in editor window.
        /// </summary>
        /// <param name="pszMkDocument">Path to the open file, formed as [moniker]:[path]:[token].</param>
        /// <param name="pszPhysicalView">Result view id.</param>
        /// <param name="pvHier">Hierarchy with opened document.</param>
        /// <param name="itemid">File item id in hierarchy.</param>
        /// <param name="punkDocDataExisting">Pointer to the IVsTextLines instance.</param>
        /// <param name="ppunkDocView">Output IVsTextLines instance wrapped to DataView.</param>
        /// <param name="ppunkDocData">Output base DataBuffer instance.</param>
        /// <param name="pbstrEditorCaption">Editor caption.</param>
        /// <param name="pguidCmdUI">Editor id.</param>
        /// <param name="pgrfCDW">Flags.</param>
        [EnvironmentPermission(SecurityAction.Demand, Unrestricted = true)]
        public int CreateEditorInstance(uint grfCreateDoc, string pszMkDocument, string pszPhysicalView, IVsHierarchy pvHier, uint itemid, IntPtr punkDocDataExisting, out IntPtr ppunkDocView, out IntPtr ppunkDocData, out string pbstrEditorCaption, out Guid pguidCmdUI, out int pgrfCDW)
        {
            IVsTextLines docData = null;
            ppunkDocView = IntPtr.Zero;
            ppunkDocData = IntPtr.Zero;
            pguidCmdUI = GuidList.guidEditorFactory;
            pgrfCDW = 0;
            pbstrEditorCaption = null;
            // Validate inputs
            if ((grfCreateDoc & (VSConstants.CEF_OPENFILE | VSConstants.CEF_SILENT)) == 0)
            {
                return VSConstants.E_INVALIDARG;
            }

            // No existing buffer means the text buffer is created here through the local registry.
            if (punkDocDataExisting == IntPtr.Zero)
            {
                // Create the Document (editor)
                try
                {
                    ILocalRegistry localRegistry =
                        (ILocalRegistry)GetVSService(typeof(SLocalRegistry));
                    if (localRegistry != null)
                    {
                        var pUnkData = IntPtr.Zero;
                        var riid = typeof(IVsTextLines).GUID;
                        var clsid = typeof(VsTextBufferClass).GUID;
                        localRegistry.CreateInstance(clsid, null, ref riid, 1, out pUnkData);
                        try
                        {
                            // The ref-counted pointer from CreateInstance is released once the
                            // runtime wrapper holds the object, so the buffer is kept alive only
                            // by docData.
                            docData = Marshal.GetObjectForIUnknown(pUnkData) as IVsTextLines;
                        }
                        finally
                        {
                            Marshal.Release(pUnkData);
                        }

                        // A direct cast throws if the buffer does not implement IObjectWithSite,
                        // so the null check only guards a null docData. Siting gives the new
                        // buffer access to the environment's services.
                        var objWithSite = (IObjectWithSite)docData;
                        if (objWithSite != null)
                        {
                            var isp = (IServiceProvider)_vsServiceProvider.GetService(typeof(IServiceProvider));
                            objWithSite.SetSite(isp);
                        }
                    }
                }
                catch (Exception)
                {
                    throw;
                }
            }
            else
            {
                // init with existing docData
                docData = Marshal.GetObjectForIUnknown(punkDocDataExisting) as IVsTextLines;
                if (docData == null)
                {
                    return VSConstants.VS_E_INCOMPATIBLEDOCDATA;
                }
                // An existing buffer with a prior pane means the file is already open elsewhere.
                // When the last pane is licensed the document is brought forward through the shell
                // instead of building a second pane; either way no view or data pointer is
                // returned.
                if (_lastCreatedEditorPane != null)
                {
                    if (!_lastCreatedEditorPane.IsLicensedCheck)
                    {
                        return VSConstants.S_OK;
                    }
                    VsShellUtilities.OpenDocument(_vsServiceProvider, pszMkDocument);
                    return VSConstants.S_OK;
                }
            }

            // Create the editor pane
            var editor = new EditorPane(pszMkDocument, docData, _package);
            // An unlicensed pane is disposed and S_OK is returned with null view and data
            // pointers, so the environment opens nothing rather than reporting an error.
            if (!editor.IsLicensedCheck)
            {
                editor.Dispose();
                return VSConstants.S_OK;
            }
            ((IPackageService)_package)?.ThemeManager?.AddControl(editor);
            editor.Disposed += (b, e) =>
            {
                ((IPackageService)_package)?.ThemeManager?.RemoveControl(editor);
                if (_lastCreatedEditorPane == editor)
                {
                    _lastCreatedEditorPane = null;
                }
                editor = null;
            };
            // Only the most recent pane is kept, until it is disposed; it decides the licence check
            // and the reopen path for later requests with existing document data.
            _lastCreatedEditorPane = editor;

            // Create the editor pane
            ppunkDocView = Marshal.GetIUnknownForObject(editor);

            // Create the Document (editor)
            ppunkDocData = Marshal.GetIUnknownForObject(docData);
            pbstrEditorCaption = Resources.EditorCaption;
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Sets the site.
        /// </summary>
        /// <param name="psp">Service provider, that returned from the parent package.</param>
        /// <returns>Always return S_OK.</returns>
        public int SetSite(IServiceProvider psp)
        {
            _vsServiceProvider = new ServiceProvider(psp);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        /// <returns>Always return S_OK.</returns>
        public int Close()
        {
            Dispose(true);
            return VSConstants.S_OK;
        }

        /// <summary>
        /// MapsLogical view types to the actual views.
        /// </summary>
        /// <param name="rguidLogicalView">Logical view GUID.</param>
        /// <param name="pbstrPhysicalView">Result view code.</param>
        /// <returns>An integer condition code: S_OK if success.</returns>
        public int MapLogicalView(ref Guid rguidLogicalView, out string pbstrPhysicalView)
        {
            pbstrPhysicalView = null; // initialize out parameter
            var rc = VSConstants.E_NOTIMPL;

            // Check rguidLogicalView value is one of our supported views.
            // Return the physical view name that corresponds to the view specified by the rguidLogicalView.
            // In this sample, we return null which means that the caller should use the default physical view.
            if (VSConstants.LOGVIEWID_Designer == rguidLogicalView ||
                VSConstants.LOGVIEWID_Primary == rguidLogicalView)
            {
                pbstrPhysicalView = null; // use default physical view
                rc = VSConstants.S_OK;
            }

            return rc;
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">If true dispose all inner resources.</param>
        private void Dispose(bool disposing)
        {
            // The provider is cleared after disposal, so Close and Dispose can both run without
            // disposing it twice.
            if (disposing && _vsServiceProvider != null)
            {
                _vsServiceProvider.Dispose();
                 _vsServiceProvider = null;
            }
        }

        /// <summary>
        /// Gets the VS service of type <paramref name="serviceType"/>.
        /// </summary>
        /// <param name="serviceType">Service type.</param>
        /// <returns>Service object.</returns>
        public object GetVSService(Type serviceType)
        {
            // Throws if SetSite has not been called yet or the factory has been disposed, because
            // the provider is then null.
            return _vsServiceProvider.GetService(serviceType);
        }
    }
}
