using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using Valtatia.OAuth2.Core;

namespace Valtatia.OAuth2.Desktop
{
    public class OAuth2DesktopAuth
    {

        #region Fields
        private string _WebView2ProfileFolder;
        #endregion

        /// <summary>
        /// Initialize an instance of the <see cref="OAuth2DesktopAuth"/> class.
        /// </summary>
        public OAuth2DesktopAuth()
        {

            // Set the folder for the WebView2 control to write its user data
            WebView2ProfileFolder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                                           "Valtatia", "WebView2 OAuth2 Profile");

        }

        #region Properties
        /// <summary>
        /// Gets or sets the path of a folder that contains a Web2 profile data.
        /// </summary>
        public string WebView2ProfileFolder
        {
            get
            {
                return _WebView2ProfileFolder;
            }
            set
            {
                _WebView2ProfileFolder = value;
            }
        }
        #endregion

        /// <summary>
        /// Determines whether the WebView2 is available or not.
        /// </summary>
        /// <returns><see langword="true"/> if the WebView2 is available; otherwise, <see langword="false"/>.</returns>
        /// <remarks>This method returns <see langword="false"/> if WebView2 is not installed onto the user's computer.</remarks>
        public static bool IsWebView2Installed()
        {
            // On 64-bit Windows the key can sit under WOW6432Node as well as the native path, for
            // both the machine and the current user, so four places are checked. On 32-bit Windows
            // only the two native paths exist.
            if (Environment.Is64BitOperatingSystem)
            {
                if (Conversions.ToBoolean(TestWebView2Reg(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
                {
                    return true;
                }
                else if (Conversions.ToBoolean(TestWebView2Reg(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
                {
                    return true;
                }
                else if (Conversions.ToBoolean(TestWebView2Reg(Microsoft.Win32.Registry.CurrentUser, @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
                {
                    return true;
                }
                else if (Conversions.ToBoolean(TestWebView2Reg(Microsoft.Win32.Registry.CurrentUser, @"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                if (Conversions.ToBoolean(TestWebView2Reg(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
                {
                    return true;
                }
                else if (Conversions.ToBoolean(TestWebView2Reg(Microsoft.Win32.Registry.CurrentUser, @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Prompts user to download WebView2.
        /// </summary>
        /// <param name="owner">The window that has been displayed the prompt.</param>
        /// <returns><see langword="true"/> if user taps on Download button; otherwise, <see langword="false"/>.</returns>
        public static bool ShowWebView2Download(IWin32Window owner = null)
        {
            using (var dlg = new frmWebView2DownloadRequired())
            {
                // Only the OK result counts as the user choosing to download.
                return dlg.ShowDialog(owner) == DialogResult.OK;
            }
        }

        private static object TestWebView2Reg(Microsoft.Win32.RegistryKey rkHive, string strPath)
        {
            string v;
            using (Microsoft.Win32.RegistryKey key = rkHive.OpenSubKey(strPath))
            {
                // A missing subkey gives a null key, so the null-conditional call leaves v null
                // rather than throwing.
                v = Conversions.ToString(key?.GetValue("pv"));
            }

            return (!string.IsNullOrEmpty(v) && Operators.CompareString(v, "0.0.0.0", false) != 0);
        }

        /// <summary>
        /// Authorize web client.
        /// </summary>
        /// <param name="oabProvider">The OAuth2 service provider.</param>
        /// <param name="wOwner">The window that owns webview.</param>
        /// <returns>An <see cref="OAuth2AuthorizeResponse"/> instance.</returns>
        public OAuth2AuthorizeResponse Authorize(OAuth2ApiBase oabProvider, IWin32Window wOwner = null)
        {
            // A new state value for each call ties the response to this request.
            string strState = Guid.NewGuid().ToString();
            Uri uRequestAuth = oabProvider.WebAuthorizeGetUrl(strState);

            uRequestAuth = PerformWebAuth(uRequestAuth, new Uri(oabProvider.RedirectUri), GetWindowSize(oabProvider), wOwner, GetAllowIE(oabProvider));
            // A null result here means no usable response, for example when the dialog was closed
            // without reaching the redirect; the method then returns null instead of throwing.
            OAuth2AuthorizeResponse Result = OAuth2ApiBase.WebAuthorizeComplete(uRequestAuth);
            if (Result is object)
            {
                // The state is a fresh GUID per call and must come back unchanged; any other
                // value, including a missing one, rejects the whole response.
                if (!object.Equals(strState, Result.State))
                {
                    throw new OAuth2Exception("OAuth2 flow returned an incorrect state value.");
                }

                // A response with the right state but an empty code is treated as an error from
                // the server.
                if (!string.IsNullOrEmpty(Result.Code))
                {
                    return Result;
                }

                throw new OAuth2Exception("Invalid response from server");
            }

            return null;
        }

        /// <summary>
        /// Gets the size of the authentication window based on the given OAuth2 provider.
        /// </summary>
        /// <param name="oabProvider">The OAuth2 provider.</param>
        /// <returns>The size of the authentication window.</returns>
        private Size GetWindowSize(OAuth2ApiBase oabProvider)
        {
            // OAuth2Xero gets a wider, shorter window of 838 by 684; every other provider gets 640
            // by 800.
            if (oabProvider is OAuth2Xero)
                return new Size(838, 684);
            else
                return new Size(640, 800);
        }

        /// <summary>
        /// Determines whether the Internet Explorer based browser control may be used
        /// </summary>
        /// <param name="oabProvider">OAuth2 provider.</param>
        private bool GetAllowIE(OAuth2ApiBase oabProvider)
        {
            // Only OAuth2Microsoft allows the older Internet Explorer based control.
            if (oabProvider is OAuth2Microsoft)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Authenticates that the application has enough permission to communicate with the server
        /// </summary>
        /// <param name="uInitialUri">The initial URL.</param>
        /// <param name="uRedirectUri">The url to redirect upon success.</param>
        /// <param name="sSize">The size of the web browser control</param>
        /// <param name="wOwner">The window that owns webview.</param>
        private Uri PerformWebAuth(Uri uInitialUri, Uri uRedirectUri, Size sSize, IWin32Window wOwner, bool blnAllowIE)
        {
            // The owner only decides whether the form centres on its parent or on the screen, and
            // it is also the parent passed to ShowDialog.
            using (var frm = GetAuthForm(WebView2ProfileFolder, sSize, wOwner is object, blnAllowIE))
            {
                if (frm == null)
                {
                    return null;
                }

                frm.InitialUri = uInitialUri;
                frm.RedirectUri = uRedirectUri;
                // Any result other than OK, such as the user closing the window, gives null, which
                // the caller turns into a null response.
                return frm.ShowDialog(wOwner) == DialogResult.OK ? frm.ResultUri : null;
            }
        }

        /// <summary>
        /// Gets an <see cref="AuthForm"/> instance based on whether <see cref="WebView2"/> is installed or not.
        /// </summary>
        /// <param name="strUserDataFolder">The user data folder of the <see cref="WebView2"/> control.</param>
        /// <param name="sSize">The initial size of the form.</param>
        /// <param name="blnHasOwner">
        ///     <see langword="true"/> if there is an owner window for the form; otheriwse, <see langword="false"/>.
        /// </param>
        /// <param name="blnAllowIE">
        ///     <see langword="true"/> if the <see cref="WebBrowser"/> control may be used; otheriwse, <see langword="false"/>.
        /// </param>
        /// <returns>An <see cref="AuthForm"/>, or <see langword="null"/> if no browser control can be used.</returns>
        private AuthForm GetAuthForm(string strUserDataFolder, Size sSize, bool blnHasOwner, bool blnAllowIE)
        {
            // WebView2 is always preferred when installed. The older control is used only for
            // providers that allow it, and the method returns null when neither applies.
            if (IsWebView2Installed())
            {
                return new AuthFormWebView2(strUserDataFolder, sSize, blnHasOwner);
            }
            else if (blnAllowIE)
            {
                return new AuthFormWebBrowserControl(sSize, blnHasOwner);
            }
            else
            {
                return null;
            }
        }

        #region AuthForm
        private abstract class AuthForm : Form
        {

            #region Variables
            protected Uri m_uResultUri;
            #endregion

            #region Properties
            private Uri _InitialUri;
            /// <summary>
            /// Gets or sets the URL of resource to load initially.
            /// </summary>
            public Uri InitialUri
            {
                get
                {
                    return _InitialUri;
                }
                set
                {
                    _InitialUri = value;
                }
            }

            private Uri _RedirectUri;
            /// <summary>
            /// Gets or sets the URL of resource to redirect users upon success.
            /// </summary>
            public Uri RedirectUri
            {
                get
                {
                    return _RedirectUri;
                }
                set
                {
                    _RedirectUri = value;
                }
            }

            /// <summary>
            /// Gets the result URL that is sent from the browsing object.
            /// </summary>
            public Uri ResultUri
            {
                get
                {
                    return m_uResultUri;
                }
            }
            #endregion

            protected AuthForm() : base()
            {
            }

        }
        #endregion

        #region AuthFormWebView2
        private class AuthFormWebView2 : AuthForm
        {

            #region Properties
            private WebView2 _m_wvView;
            private WebView2 m_wvView
            {
                get
                {
                    return _m_wvView;
                }
                // The setter detaches the handler from the old control and attaches it to the new
                // one, so replacing or clearing the control never leaves a handler attached twice
                // or on a disposed control.
                [MethodImpl(MethodImplOptions.Synchronized)]
                set
                {
                    // Create a handler for the event to make sure that it is only added once
                    EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting = m_wvView_NavigationStarting;

                    // Remove the handlers from the current instance of the object
                    WebView2 currentInstance = _m_wvView;
                    if (currentInstance != null)
                    {
                        currentInstance.NavigationStarting -= NavigationStarting;
                    }

                    // Assign the new instance to the underlying field/property
                    _m_wvView = value;

                    // Add the handlers for the events to the new instance
                    currentInstance = _m_wvView;
                    if (currentInstance != null)
                    {
                        currentInstance.NavigationStarting += NavigationStarting;
                    }
                }
            }
            #endregion

            public AuthFormWebView2(string strUserDataFolder, Size sSize, bool blnHasOwner) : base()
            {

                // Add a handler for the form's Load event.
                Load += AuthFormWebView2_Load;

                // Instantiate and configure webview.
                m_wvView = new WebView2();
                // The creation properties have to be set before the control creates its browser,
                // which happens in EnsureCoreWebView2Async during Load. Setting them there keeps
                // the profile in the given folder.
                m_wvView.CreationProperties = new CoreWebView2CreationProperties() { UserDataFolder = strUserDataFolder };
                ((System.ComponentModel.ISupportInitialize)m_wvView).BeginInit();
                Controls.Add(m_wvView);
                m_wvView.Dock = DockStyle.Fill;

                // Configure the form.
                MaximizeBox = false;
                MinimizeBox = false;
                StartPosition = blnHasOwner ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
                ShowIcon = false;
                ShowInTaskbar = false;

                ((System.ComponentModel.ISupportInitialize)m_wvView).EndInit();
                m_wvView.Visible = true;

                // Resize the window
                Size = sSize;

            }

            private void TitleChanged(object sender, object e)
            {
                // Modify window title with webpage title
                Text = m_wvView.CoreWebView2.DocumentTitle;
            }

            /// <summary>
            /// CoreWebView2 is null until this await completes. For that reason the title handler
            /// is attached, and Source is set, only after it.
            /// </summary>
            private async void AuthFormWebView2_Load(object sender, EventArgs e)
            {
                // Wait browser initialization
                await m_wvView.EnsureCoreWebView2Async();

                // Add a handler to update the dialog title changes
                m_wvView.CoreWebView2.DocumentTitleChanged += TitleChanged;

                // Navigate to the initial page
                m_wvView.Source = InitialUri;
            }

            private void m_wvView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
            {
                // Browser is now navigating to a new address. Determine its properties.
                Uri uUri = new Uri(e.Uri);
                // A navigation counts as the redirect when its authority matches
                // case-insensitively and its path matches exactly with case; the query string is
                // not compared, so the code and state the service appends still match. Cancelling
                // keeps the browser from loading the redirect address itself.
                if (uUri.Authority.Equals(RedirectUri.Authority, StringComparison.OrdinalIgnoreCase) &&
                    (uUri.AbsolutePath.Equals(RedirectUri.AbsolutePath)))
                {
                    // This is the address we are waiting for. Abort the browser.
                    e.Cancel = true;
                    m_uResultUri = uUri;

                    // Close the window
                    DialogResult = DialogResult.OK;
                }
            }

            protected override void Dispose(bool disposing)
            {
                // Release managed resources
                if (disposing)
                {
                    if (m_wvView is object)
                    {
                        // CoreWebView2 stays null if the form closed before initialization
                        // finished, so the title handler is only removed when it exists.
                        if (m_wvView.CoreWebView2 is object)
                        {
                            m_wvView.CoreWebView2.DocumentTitleChanged -= TitleChanged;
                        }

                        Controls.Remove(m_wvView);
                        m_wvView.Dispose();
                        // Assigning null through the property also detaches NavigationStarting.
                        m_wvView = null;
                    }
                }

                // Call base method
                base.Dispose(disposing);
            }

        }
        #endregion

        #region AuthFormWebBrowserControl
        private class AuthFormWebBrowserControl : AuthForm
        {

            #region Variables
            private bool m_blnBackKeyDetected;
            #endregion

            #region Properties
            private WebBrowser _m_wbBrowser;
            private WebBrowser m_wbBrowser
            {
                get
                {
                    return _m_wbBrowser;
                }
                // The setter detaches all four handlers from the old control before attaching them
                // to the new one, so each is attached at most once.
                [MethodImpl(MethodImplOptions.Synchronized)]
                set
                {
                    // Create handlers for the events to make sure that they are only added once
                    EventHandler DocumentTitleChanged = m_wbBrowser_DocumentTitleChanged;
                    WebBrowserNavigatingEventHandler Navigating = m_wbBrowser_Navigating;
                    WebBrowserNavigatedEventHandler Navigated = m_wbBrowser_Navigated;
                    PreviewKeyDownEventHandler PreviewKeyDown = m_wbBrowser_PreviewKeyDown;

                    // Remove the handlers from the current instance of the object
                    WebBrowser currentInstance = _m_wbBrowser;
                    if (currentInstance is object)
                    {
                        currentInstance.DocumentTitleChanged -= DocumentTitleChanged;
                        currentInstance.Navigating -= Navigating;
                        currentInstance.Navigated -= Navigated;
                        currentInstance.PreviewKeyDown -= PreviewKeyDown;
                    }

                    // Assign the new instance to the underlying field/property
                    _m_wbBrowser = value;

                    // Add the handlers for the events to the new instance
                    currentInstance = _m_wbBrowser;
                    if (currentInstance is object)
                    {
                        currentInstance.DocumentTitleChanged += DocumentTitleChanged;
                        currentInstance.Navigating += Navigating;
                        currentInstance.Navigated += Navigated;
                        currentInstance.PreviewKeyDown += PreviewKeyDown;
                    }
                }
            }
            #endregion

            public AuthFormWebBrowserControl(Size sSize, bool blnHasOwner) : base()
            {

                // Add a handler for the form's Load event.
                Load += AuthFormWebBrowserControl_Load;

                // Instantiate and configure the WebBrowser control.
                m_wbBrowser = new WebBrowser();
                Controls.Add(m_wbBrowser);
                m_wbBrowser.Dock = DockStyle.Fill;

                // Disable default context menu
                m_wbBrowser.IsWebBrowserContextMenuEnabled = false;

                // Configure the form.
                MaximizeBox = false;
                MinimizeBox = false;
                StartPosition = blnHasOwner ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
                ShowIcon = false;
                ShowInTaskbar = false;

                m_wbBrowser.Visible = true;

                // Resize the window
                Size = sSize;

            }

            private void AuthFormWebBrowserControl_Load(object sender, EventArgs e)
            {
                // Navigate to the URL set in the Initial property.
                m_wbBrowser.Navigate(InitialUri);
            }

            private void m_wbBrowser_DocumentTitleChanged(object sender, EventArgs e)
            {
                // Modify window title with webpage title
                Text = m_wbBrowser.DocumentTitle;
            }

            private void m_wbBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
            {
                // Check if this result has already been returned
                if (DialogResult == DialogResult.OK)
                {
                    // Prevent the browser from navititing and return
                    e.Cancel = true;
                    return;
                }

                // Check if the browser is disposed, and if so exit. This happens either because of the back key being pressed or an error page loads.
                if (m_wbBrowser.IsDisposed)
                {
                    e.Cancel = true;
                    return;
                }

                // Check if the back key was previously pressed, if so cancel this navigation and resume as normal. It had to be delayed because of PreviewKeyDown firiing after Navigating.
                if (m_blnBackKeyDetected)
                {
                    m_blnBackKeyDetected = false;
                    e.Cancel = true;
                }

                // Browser is now navigating to a new address. Determine its properties.
                if (e.Url.Authority.Equals(RedirectUri.Authority, StringComparison.OrdinalIgnoreCase) && e.Url.AbsolutePath.Equals(RedirectUri.AbsolutePath))
                {
                    // This is the address we are waiting for. Stop the browser.
                    e.Cancel = true;
                    m_uResultUri = e.Url;

                    // Close the window
                    DialogResult = DialogResult.OK;
                }

            }

            /// <summary>
            /// This second check catches a redirect that reached the Navigated stage without being
            /// cancelled in Navigating, for example when Navigating did not fire for it. It does
            /// not cancel anything, since the page has already loaded.
            /// </summary>
            private void m_wbBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
            {
                // Browser has navigated to a new address. Determine its properties.
                if (e.Url.Authority.Equals(RedirectUri.Authority, StringComparison.OrdinalIgnoreCase) && e.Url.AbsolutePath.Equals(RedirectUri.AbsolutePath))
                {
                    // This is the address we are waiting for. Stop the browser.
                    m_uResultUri = e.Url;

                    // Close the window
                    DialogResult = DialogResult.OK;
                }
            }

            protected override void Dispose(bool disposing)
            {
                // Release managed resources
                if (disposing)
                {
                    Controls.Remove(m_wbBrowser);
                    m_wbBrowser.Dispose();
                    // Assigning null through the property detaches the four browser event
                    // handlers.
                    m_wbBrowser = null;
                }

                // Call base method
                base.Dispose(disposing);
            }

            private void m_wbBrowser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
            {
                // Check if back key was pressed
                if (e.KeyCode == Keys.Back)
                {
                    // Set the flag
                    m_blnBackKeyDetected = true;
                }
            }

        }
        #endregion

    }

}
