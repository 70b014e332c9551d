using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Win32;

namespace Valtatia.OAuth2.Core
{
    public class OAuth2ApiBase
    {

        #region Fields

        private HttpClient m_hcClient;
        private string _ClientID;
        private string _ClientSecret;
        private string _RedirectUri;
        private string _Scope;
        private bool _AllowInternetExplorer;
        private string _WebView2ProfileFolder;

        #endregion

        #region Constructor

        public OAuth2ApiBase()
        {
            m_hcClient = new HttpClient();
            // The legacy browser is off by default; derived classes opt in through this protected
            // property.
            AllowInternetExplorer = false;
            // Each Windows user gets a separate profile folder under local app data, so cookies
            // from an earlier login can be reused.
            WebView2ProfileFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Valtatia", "WebView2 OAuth2 Profile");
        }

        #endregion

        #region Properties

        public string ClientID
        {
            get { return _ClientID; }
            set { _ClientID = value; }
        }

        public string ClientSecret
        {
            get { return _ClientSecret; }
            set { _ClientSecret = value; }
        }

        public string RedirectUri
        {
            get { return _RedirectUri; }
            set { _RedirectUri = value; }
        }

        public string Scope
        {
            get { return _Scope; }
            set { _Scope = value; }
        }

        protected bool AllowInternetExplorer
        {
            get { return _AllowInternetExplorer;}
            set { _AllowInternetExplorer = value; }
        }

        public string WebView2ProfileFolder
        {
            get { return _WebView2ProfileFolder;}
            set { _WebView2ProfileFolder = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>Checks if any version of WebView2 is installed on this computer.</summary>
        /// <returns>True wen installed, false when not installed.</returns>
        public static bool IsWebView2Installed()
        {

            // On 64-bit Windows the runtime may be recorded under the native or the WOW6432Node
            // view of either hive, so four keys are tried; 32-bit Windows has no redirected view
            // and needs only two.
            if (Environment.Is64BitOperatingSystem)
            {
                if (Conversions.ToBoolean(TestWebView2Reg(Registry.LocalMachine, @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
                {
                    return true;
                }
                else if (Conversions.ToBoolean(TestWebView2Reg(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
                {
                    return true;
                }
                else if (Conversions.ToBoolean(TestWebView2Reg(Registry.CurrentUser, @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
                {
                    return true;
                }
                else if (Conversions.ToBoolean(TestWebView2Reg(Registry.CurrentUser, @"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
                {
                    return true;
                }
            }
            else if (Conversions.ToBoolean(TestWebView2Reg(Registry.LocalMachine, @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
            {
                return true;
            }
            else if (Conversions.ToBoolean(TestWebView2Reg(Registry.CurrentUser, @"SOFTWARE\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}")))
            {
                return true;
            }

            return false;

        }

        /// <summary>Tests if any version of WebView2 is installed in the registry.</summary>
        /// <param name="rkHive">The registry hive to test.</param>
        /// <param name="strPath">The subpath of the registry hive to test.</param>
        /// <returns>True if installed, false if not installed.</returns>
        private static object TestWebView2Reg(RegistryKey rkHive, string strPath)
        {
            string strRes;

            using (RegistryKey rkKey = rkHive.OpenSubKey(strPath))
            {
                // A missing key gives a null rkKey, and the null-conditional turns that into an
                // empty string, which counts as not installed.
                strRes = Conversions.ToString(rkKey?.GetValue("pv"));
            }

            if (string.IsNullOrEmpty(strRes))
            {
                return false;
            }
            else
            {
                return !(Operators.CompareString(strRes, "0.0.0.0", false) == 0);
            }

        }

        /// <summary>Shows the download form for the WebView2 Runtime.</summary>
        /// <param name="owner">The form which will be the owner of the download form.</param>
        /// <returns>True if downloaded, false if aborted by user.</returns>
        public static bool ShowWebView2Download(IWin32Window owner = null)
        {

            using (frmWebView2DownloadRequired frmMain = new frmWebView2DownloadRequired())
            {
                // Only OK counts as downloaded; any other way of closing the form returns false.
                return frmMain.ShowDialog(owner) == DialogResult.OK;
            }

        }

        /// <summary>Performs a web auth.</summary>
        /// <param name="uInitialUri">URI to the web auth page.</param>
        /// <param name="uRedirectUri">URI to the web auth redirect page.</param>
        /// <param name="sSize">Dimensions of the web auth form.</param>
        /// <returns>The redirect URI, as a result from the web auth.</returns>
        protected Uri PerformWebAuth(Uri uInitialUri, Uri uRedirectUri, Size sSize)
        {

            // GetAuthForm returns null when neither WebView2 nor the legacy browser is allowed;
            // the using accepts that, and null is then returned as for a cancelled login.
            using (AuthForm wvForm = GetAuthForm(WebView2ProfileFolder, sSize))
            {
                if (wvForm == null)
                {
                    return null;
                }
                
                wvForm.InitialUri = uInitialUri;
                wvForm.RedirectUri = uRedirectUri;

                // Only an OK result, set when the redirect is caught, yields a URI; closing the
                // window gives Cancel and returns null.
                if (wvForm.ShowDialog() == DialogResult.OK)
                {
                    return wvForm.ResultUri;
                }
                else
                {
                    return null;
                }
            }

        }

        /// <summary>Performs a web auth.</summary>
        /// <param name="uInitialUri">URI to the web auth page.</param>
        /// <param name="uRedirectUri">URI to the web auth redirect page.</param>
        /// <param name="sSize">Dimensions of the web auth form.</param>
        /// <returns>The redirect URI, as a result from the web auth.</returns>
        protected async Task<Uri> PerformWebAuthAsync(Uri uInitialUri, Uri uRedirectUri, Size sSize)
        {

            using (AuthForm wvForm = GetAuthForm(WebView2ProfileFolder, sSize))
            {
                if (wvForm == null)
                {
                    return null;
                }

                wvForm.InitialUri = uInitialUri;
                wvForm.RedirectUri = uRedirectUri;

                // Yielding lets the caller's await continue before the modal loop starts. If the
                // form was disposed in the meantime, null is returned as for a cancelled login.
                await Task.Yield();

                if (wvForm.IsDisposed)
                {
                    return null;
                }
                else if (wvForm.ShowDialog() == DialogResult.OK)
                {
                    return wvForm.ResultUri;
                }
                else
                {
                    return null;
                }

            }
            
        }

        # region Http Requests:
        # region String

        /// <summary>Performs a Get request (with optional authorization) to a given API URI and returns a string result.</summary>
        /// <param name="uUri">URI to the API.</param>
        /// <param name="ahvAuth">Optional authorization to add to the request.</param>
        /// <returns>The result from the request.</returns>
        protected async Task<string> PerformGetAsync(Uri uUri, AuthenticationHeaderValue ahvAuth = null)
        {

            HttpRequestMessage hrmRequest = new HttpRequestMessage(HttpMethod.Get, uUri);
            hrmRequest.Headers.Authorization = ahvAuth;

            HttpResponseMessage hrmResponse = await m_hcClient.SendAsync(hrmRequest);
            // Any non-success status throws HttpRequestException before the body is read.
            return await hrmResponse.EnsureSuccessStatusCode().Content.ReadAsStringAsync();

        }

        /// <summary>Performs a Post request (with optional authorization) with a data payload to a given API URI and returns a string result.</summary>
        /// <param name="uUri">URI to the API.</param>
        /// <param name="strBody">The data payload to send with the request.</param>
        /// <param name="ahvAuth">Optional authorization to add to the request.</param>
        /// <returns>The result from the request.</returns>
        protected async Task<string> PerformPostAsync(Uri uUri, string strBody, AuthenticationHeaderValue ahvAuth = null)
        {

            // StringContent sends the body as text/plain in UTF-8; callers that need another media
            // type must use a different overload.
            HttpRequestMessage hrmRequest = new HttpRequestMessage(HttpMethod.Post, uUri) { Content = new StringContent(strBody) };
            hrmRequest.Headers.Authorization = ahvAuth;

            HttpResponseMessage hrmResponse = await m_hcClient.SendAsync(hrmRequest);
            return await hrmResponse.EnsureSuccessStatusCode().Content.ReadAsStringAsync();

        }

        /// <summary>Performs a Post request (with optional authorization) with a URL Encoded Content data payload to a given API URI and returns a string result.</summary>
        /// <param name="uUri">URI to the API.</param>
        /// <param name="dicUrlEncodedBody">The URL Encoded Content data payload to send with the request.</param>
        /// <param name="ahvAuth">Optional authorization to add to the request.</param>
        /// <returns>The result from the request.</returns>
        protected async Task<string> PerformPostAsync(Uri uUri, Dictionary<string, string> dicUrlEncodedBody, AuthenticationHeaderValue ahvAuth = null)
        {

            // The pairs are sent as application/x-www-form-urlencoded, which token endpoints
            // expect for form posts.
            HttpRequestMessage hrmRequest = new HttpRequestMessage(HttpMethod.Post, uUri) { Content = new FormUrlEncodedContent(dicUrlEncodedBody) };
            hrmRequest.Headers.Authorization = ahvAuth;

            HttpResponseMessage hrmResponse = await m_hcClient.SendAsync(hrmRequest);
            return await hrmResponse.EnsureSuccessStatusCode().Content.ReadAsStringAsync();

        }

        # endregion
        # endregion

        /// <summary>Creates an instance of AuthenticationHeaderValue to use HTTP Basic authentication.</summary>
        protected AuthenticationHeaderValue CreateHttpBasicAuth(string strUser, string strPass)
        {
            // Basic authentication sends "user:pass" as UTF-8 encoded in Base64, for example "a"
            // and "b" give "YTpi".
            return new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(strUser + ":" + strPass)));
        }

        /// <summary>Creates an instance of AuthenticationHeaderValue to use HTTP Bearer authentication.</summary>
        /// <param name="strToken">The token to use for authentication.</param>
        /// <returns>The AuthenticationHeaderValue.</returns>
        protected AuthenticationHeaderValue CreateHttpBearerAuth(string strToken)
        {
            return new AuthenticationHeaderValue("Bearer", strToken);
        }

        #region URI

        /// <summary>Builds a URI, given a base URI and parameters.</summary>
        /// <param name="uUri">The URI to build the parameters onto.</param>
        /// <param name="apParams">The parameters to build.</param>
        /// <returns>The generated URI.</returns>
        protected Uri BuildUri(Uri uUri, params Param[] apParams)
        {

            // Any query already on uUri is replaced, not extended, by the parameters below.
            UriBuilder ubUriBuilder = new UriBuilder(uUri);

            List<string> lstQuery = new List<string>();
            foreach (Param pParam in apParams)
            {
                // Parameters with a null Value are left out entirely. An empty string is still
                // sent, for example "state=".
                if (pParam.Value != null)
                {
                    // Only the value is encoded; names are inserted as given. WebUtility.UrlEncode
                    // writes a space as '+'. For example ("scope", "a b") gives "scope=a+b".
                    lstQuery.Add(pParam.Name + "=" + WebUtility.UrlEncode(pParam.Value));
                }
            }

            ubUriBuilder.Query = string.Join("&", lstQuery);
            return ubUriBuilder.Uri;

        }

        /// <summary>Gets the parameters of a URI as a key-value pair.</summary>
        /// <param name="uUri">The URI that contains the parameters.</param>
        /// <returns>A key-value pair of all of the parameters in the URI.</returns>
        /// <remarks>Values will be URL Decoded.</remarks>
        protected static Dictionary<string, string> GetUriParameters(Uri uUri)
        {

            string strUriQuery;
            Dictionary<string, string> dicResult = new Dictionary<string, string>();

            // Get the parameters from the URI Query:
            strUriQuery = uUri.Query;
            if (strUriQuery.StartsWith("?"))
            {
                strUriQuery = strUriQuery.Substring(1);
            }

            // Empty pieces from "&&" or a trailing '&' are skipped.
            string[] astrPairs = strUriQuery.Split(new char[] { '&' }, StringSplitOptions.RemoveEmptyEntries);
            string[] astrParam;

            // Find the pairs and add them to the dictionary:
            foreach (string strPair in astrPairs)
            {

                // Split the value at the equals sign:
                astrParam = strPair.Split(new char[] { '=' }, 2);

                // Keys with values:
                if (astrParam.Length == 2)
                {
                    // A repeated key keeps its last value. Keys are not decoded, only values.
                    dicResult[astrParam[0]] = WebUtility.UrlDecode(astrParam[1]);
                }
                // Keys with no values:
                else
                {
                    // A bare key such as "flag" maps to an empty string, so its presence can still
                    // be tested.
                    dicResult[astrParam[0]] = string.Empty;
                }
            }

            return dicResult;
        }

        #endregion

        /// <summary>Gets the URI of the provider's web auth page.</summary>
        /// <param name="strState">The state value the redirect must echo back; null leaves it out.</param>
        /// <returns>The URI to open in the web auth form.</returns>
        public virtual Uri WebAuthorizeGetUrl(string strState)
        {
            throw new NotSupportedException(GetType().Name + " has no web auth page.");
        }

        /// <summary>Reads the result of a web auth from the redirect URI.</summary>
        /// <param name="uResultUri">The redirect URI caught by the web auth form, or null when it was closed.</param>
        /// <returns>The code and state of the redirect, or null when there is no redirect URI.</returns>
        public static OAuth2AuthorizeResponse WebAuthorizeComplete(Uri uResultUri)
        {
            if (uResultUri == null)
            {
                return null;
            }

            Dictionary<string, string> dicParams = GetUriParameters(uResultUri);
            if (dicParams.ContainsKey("error_description"))
            {
                throw new OAuth2Exception(dicParams["error_description"]);
            }
            else if (dicParams.ContainsKey("error"))
            {
                throw new OAuth2Exception(dicParams["error"]);
            }

            dicParams.TryGetValue("code", out string strCode);
            dicParams.TryGetValue("state", out string strState);
            return new OAuth2AuthorizeResponse(strCode, strState);
        }

        #endregion

        #region Private Methods

        /// <summary>Gets the AuthForm based on the available authentication methods of this computer.</summary>
        /// <param name="strUserDataFolder">User data folder to use for the WebView2.</param>
        /// <param name="sSize">Dimensions of the form to show.</param>
        /// <returns>The AuthForm to display.</returns>
        protected AuthForm GetAuthForm(string strUserDataFolder, Size sSize)
        {

            // If WebView2 is installed, create the AuthFormWebView2 form:
            if (IsWebView2Installed())
            {
                return new AuthFormWebView2(strUserDataFolder, sSize);
            }
            // If the user has selected to allow IE, create the AuthFormWebBrowserControl form:
            else if (AllowInternetExplorer)
            {
                return new AuthFormWebBrowserControl(sSize);
            }
            // Don't allow the web auth if the WebView2 Runtime is not installed and we are not using IE:
            else
            {
                return null;
            }

        }

        #endregion

        #region Classes

        protected class Param
        {

            public readonly string Name;
            public readonly string Value;

            public Param(string strName, string strValue)
            {
                Name = strName;
                Value = strValue;
            }

        }

        #endregion

        #region Inner Classes

        /// <summary>Abstract class used for all web auth form classes.</summary>
        protected abstract class AuthForm : Form
        {

            #region Fields

            private Uri _InitialUri;
            private Uri _RedirectUri;
            protected Uri m_uResultUri;

            #endregion

            #region Constructor

            protected AuthForm() { }

            #endregion

            #region Properties

            public Uri InitialUri
            {
                get { return _InitialUri;}
                set { _InitialUri = value;}
            }

            public Uri RedirectUri
            {
                get { return _RedirectUri;}
                set { _RedirectUri = value;}
            }

            public Uri ResultUri
            {
                get { return m_uResultUri;}
            }

            #endregion

        }

        /// <summary>Form used to display the WebView2 control.</summary>
        private class AuthFormWebView2 : AuthForm
        {

            #region Fields

            private WebView2 _m_wvView;
            private WebView2 m_wvView
            {
                get { return _m_wvView; }
                // Synchronized makes the setter lock the instance, so two threads cannot swap the
                // control and leave a NavigationStarting handler attached to the old view.
                [MethodImpl(MethodImplOptions.Synchronized)]
                set
                {

                    // The handler is rebuilt from the same method and target each time, and
                    // delegates compare equal on those, so the -= below removes the one added
                    // earlier.
                    EventHandler<Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs> eventHandler = new EventHandler<Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs>(m_wvView_NavigationStarting);

                    if (_m_wvView != null)
                    {
                        _m_wvView.NavigationStarting -= eventHandler;
                    }

                    _m_wvView = value;

                    if (_m_wvView != null)
                    {
                        _m_wvView.NavigationStarting += eventHandler;
                    }

                }
            }

            #endregion

            #region Constructor

            public AuthFormWebView2(string strUserDataFolder, Size sSize)
            {

                Load += AuthFormWebView2_Load;

                m_wvView = new WebView2()
                {
                    CreationProperties = new CoreWebView2CreationProperties()
                    {
                        UserDataFolder = strUserDataFolder
                    }
                };

                ((System.ComponentModel.ISupportInitialize)m_wvView).BeginInit();

                Controls.Add(m_wvView);
                m_wvView.Dock = DockStyle.Fill;
                MaximizeBox = false;
                MinimizeBox = false;
                StartPosition = FormStartPosition.CenterScreen;
                ShowIcon = false;
                ShowInTaskbar = false;

                ((System.ComponentModel.ISupportInitialize)m_wvView).EndInit();

                m_wvView.Visible = true;

                Size = sSize;

            }


            #endregion

            #region Event Handling

            private void TitleChanged(object sender, object e)
            {
                Text = m_wvView.CoreWebView2.DocumentTitle;
            }

            private async void AuthFormWebView2_Load(object sender, EventArgs e)
            {
                // The runtime environment must be ready before CoreWebView2 is non-null, so the
                // title handler and the first Source assignment wait for it.
                await m_wvView.EnsureCoreWebView2Async();
                m_wvView.CoreWebView2.DocumentTitleChanged += TitleChanged;
                m_wvView.Source = InitialUri;
            }

            private void m_wvView_NavigationStarting(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs e)
            {
                Uri uUri;
                uUri = new Uri(e.Uri);
                // A navigation counts as the redirect when authority (host and port) matches
                // ignoring case and the path matches exactly, ignoring case-sensitive path
                // differences never. Query and fragment are not compared, since they carry the
                // result.
                if (uUri.Authority.Equals(RedirectUri.Authority, StringComparison.OrdinalIgnoreCase) && uUri.AbsolutePath.Equals(RedirectUri.AbsolutePath))
                {
                    // Cancelling keeps the embedded browser from loading the redirect address,
                    // which may not answer; the form closes through DialogResult instead.
                    e.Cancel = true;
                    m_uResultUri = uUri;
                    DialogResult = DialogResult.OK;
                }
            }

            #endregion

            #region Disposing

            protected override void Dispose(bool disposing)
            {

                if (disposing)
                {
                    // CoreWebView2 stays null when the form is disposed before Load finished
                    // initialising, so the title handler is only removed when it exists.
                    if (m_wvView.CoreWebView2 != null)
                    {
                        m_wvView.CoreWebView2.DocumentTitleChanged -= TitleChanged;
                    }
                    Controls.Remove(m_wvView);
                    m_wvView.Dispose();
                    // Assigning null through the property also detaches NavigationStarting from
                    // the disposed view.
                    m_wvView = null;
                }

                base.Dispose(disposing);

            }

            #endregion

        }

        /// <summary>Form used to display the WebBrowser control.</summary>
        private class AuthFormWebBrowserControl : AuthForm
        {

            #region Fields

            private WebBrowser _m_wbBrowser;
            private WebBrowser m_wbBrowser
            {
                get { return _m_wbBrowser; }
                // Like the WebView2 form, the lock keeps the attach and detach of the four
                // handlers consistent with the stored control.
                [MethodImpl(MethodImplOptions.Synchronized)]
                set
                {

                    EventHandler eventDocumentTitleChanged = new EventHandler(m_wbBrowser_DocumentTitleChanged);
                    WebBrowserNavigatingEventHandler eventNavigating = new WebBrowserNavigatingEventHandler(m_wbBrowser_Navigating);
                    WebBrowserNavigatedEventHandler eventNavigated = new WebBrowserNavigatedEventHandler(m_wbBrowser_Navigated);
                    PreviewKeyDownEventHandler eventPreviewKeyDown = new PreviewKeyDownEventHandler(m_wbBrowser_PreviewKeyDown);

                    if (_m_wbBrowser != null)
                    {
                        _m_wbBrowser.DocumentTitleChanged -= eventDocumentTitleChanged;
                        _m_wbBrowser.Navigating -= eventNavigating;
                        _m_wbBrowser.Navigated -= eventNavigated;
                        _m_wbBrowser.PreviewKeyDown -= eventPreviewKeyDown;
                    }

                    _m_wbBrowser = value;

                    if (_m_wbBrowser != null)
                    {
                        _m_wbBrowser.DocumentTitleChanged += eventDocumentTitleChanged;
                        _m_wbBrowser.Navigating += eventNavigating;
                        _m_wbBrowser.Navigated += eventNavigated;
                        _m_wbBrowser.PreviewKeyDown += eventPreviewKeyDown;
                    }

                }
            }
            private bool m_blnBackKeyDetected;

            #endregion

            #region Constructor

            public AuthFormWebBrowserControl(Size sSize)
            {

                Load += AuthFormWebBrowserControl_Load;

                m_wbBrowser = new WebBrowser();

                Controls.Add(m_wbBrowser);
                m_wbBrowser.Dock = DockStyle.Fill;
                m_wbBrowser.IsWebBrowserContextMenuEnabled = false;
                MaximizeBox = false;
                MinimizeBox = false;
                StartPosition = FormStartPosition.CenterScreen;
                ShowIcon = false;
                ShowInTaskbar = false;

                m_wbBrowser.Visible = true;

                Size = sSize;

            }

            #endregion

            #region Event Handling

            private void AuthFormWebBrowserControl_Load(object sender, EventArgs e)
            {
                m_wbBrowser.Navigate(InitialUri);
            }

            private void m_wbBrowser_DocumentTitleChanged(object sender, EventArgs e)
            {
                Text = m_wbBrowser.DocumentTitle;
            }

            private void m_wbBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
            {

                // Once the redirect has been caught, any further navigation, including ones the
                // page starts while the form closes, is dropped.
                if (DialogResult == DialogResult.OK)
                {
                    e.Cancel = true;
                    return;
                }

                // Navigations that arrive while the control is being torn down are cancelled so
                // the disposed control is not touched.
                if (m_wbBrowser.IsDisposed)
                {
                    e.Cancel = true;
                    return;
                }

                // A Backspace seen by PreviewKeyDown cancels the next navigation once, so the
                // legacy browser cannot step back through the login pages. The flag is cleared
                // here, and the redirect check below still runs.
                if (m_blnBackKeyDetected)
                {
                    m_blnBackKeyDetected = false;
                    e.Cancel = true;
                }

                if (e.Url.Authority.Equals(RedirectUri.Authority, StringComparison.OrdinalIgnoreCase) && e.Url.AbsolutePath.Equals(RedirectUri.AbsolutePath))
                {
                    e.Cancel = true;
                    m_uResultUri = e.Url;
                    DialogResult = DialogResult.OK;
                }

            }

            /// <summary>
            /// Redirects made on the server can reach this address without a Navigating event that
            /// matches, so the completed navigation is checked again as a second chance.
            /// </summary>
            private void m_wbBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
            {
                if (e.Url.Authority.Equals(RedirectUri.Authority, StringComparison.OrdinalIgnoreCase) && e.Url.AbsolutePath.Equals(RedirectUri.AbsolutePath))
                {
                    m_uResultUri = e.Url;
                    DialogResult = DialogResult.OK;
                }
            }

            #endregion

            #region Disposing

            protected override void Dispose(bool disposing)
            {

                if (disposing)
                {
                    Controls.Remove(m_wbBrowser);
                    m_wbBrowser.Dispose();
                    // Setting null through the property detaches all four browser handlers.
                    m_wbBrowser = null;
                }

                base.Dispose(disposing);

            }

            #endregion

            #region Key Stroke Handling

            private void m_wbBrowser_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
            {
                if (e.KeyCode == Keys.Back)
                {
                    m_blnBackKeyDetected = true;
                }
            }

            #endregion

        }

        #endregion

    }
}
