/*
 * Shows the visual query designer as a modal window that hosts a web page served by a local HTTP
 * server. ShowDialog picks an unused TCP port and builds a QueryDesignerService over the host and
 * the shared _queryInfo. It starts QueryDesignerServer on that port for as long as the dialog is
 * open, and points a reused VqdForm at the page. Query and Parameters read and write that same
 * _queryInfo, which is the state handed to the service.
 */
namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
	using System;
	using System.Linq;
	using System.Net.NetworkInformation;
	using System.Reflection;
	using System.Windows.Forms;
	using Resources;
	using Tools;

	public class QueryDesignerDialog
	{
		static QueryDesignerDialog()
		{
			global::GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(typeof (VQDResources));
		}

		public QueryDesignerDialog(IQueryDesignerHost host)
		{
			if (host == null)
			{
				throw new ArgumentNullException(nameof(host));
			}

			_host = host;
		}

		/// <summary>
		/// Lets the page's embedded files come from another assembly; the field initializer's
		/// default (this class's assembly) runs first and is replaced here.
		/// </summary>
		internal QueryDesignerDialog(IQueryDesignerHost host, Assembly queryDesignerAssembly) : this(host)
		{
			if (queryDesignerAssembly == null)
			{
				throw new ArgumentNullException(nameof(queryDesignerAssembly));
			}

			_queryDesignerAssembly = queryDesignerAssembly;
		}

		public string Query
		{
			get { return _queryInfo.Query; }
			set { _queryInfo.Query = value; }
		}

		public QueryParameterInfo[] Parameters
		{
			get { return _queryInfo.Parameters; }
			set { _queryInfo.Parameters = value; }
		}

		private readonly QueryInfo _queryInfo = new QueryInfo();
		private readonly Assembly _queryDesignerAssembly = typeof(QueryDesignerDialog).Assembly;
		private readonly IQueryDesignerHost _host;

		private VqdForm _form;

		/// <summary>
		/// Shows dialog.
		/// </summary>
		/// <param name="allowBackgoundThread">Background thread can be used if invocation safety required for emperical reason. Default is <c>true</c>.</param>
		public DialogResult ShowDialog(Control owner, bool allowBackgoundThread = true)
		{
			if (owner == null)
			{
				owner = Form.ActiveForm;
			}

			var queryDesignerService = (IQueryDesignerService)new QueryDesignerService(_host, _queryInfo);
			if (!allowBackgoundThread)
			{
				queryDesignerService = new QueryDesignerServiceProxy(queryDesignerService, owner);
			}

			var port = GetFreePort();
			var url = $@"http://localhost:{port}/vqd/index.full.html";
			// The server is disposed as soon as ShowDialog returns, so the page can only be
			// reached while the form is open.
			using (QueryDesignerServer.Start(queryDesignerService, port, _queryDesignerAssembly))
			{
				return OpenInternetExplorer(owner, url, queryDesignerService);
			}
		}

		private DialogResult OpenInternetExplorer(IWin32Window owner, string url, IQueryDesignerService provider)
		{
			// The form is built once and reused by later calls; its icon comes from the outermost
			// form in the owner chain.
			if (_form == null)
			{
                var parent = owner as Form;
                while (parent?.Owner != null)
                    parent = parent.Owner;

				_form = new VqdForm
				{
					Width = 1200,
					Height = 700,
					Text = CommonResources.QueryDesignerTitle,
                    Icon = parent?.Icon,
                    ShowInTaskbar = false
                };
			}

			_form.Url = url;

			// BeginInvoke posts the close onto the form's UI thread, so CloseDialogRequested may
			// be raised from any thread; finally removes the handler so it does not outlive this
			// call.
			Action<DialogResult> closeDialog = closeResult =>
				_form.BeginInvoke((Action)(() =>
				{
					_form.DialogResult = closeResult;
					_form.Close();
				}));

		    provider.CloseDialogRequested += closeDialog;

			try
			{
				return _form.ShowDialog(owner);
			}
			finally
			{
				provider.CloseDialogRequested -= closeDialog;
			}
		}

		private static int GetFreePort()
		{
			var ipGlobalProperties = IPGlobalProperties.GetIPGlobalProperties();
			var usedPorts = ipGlobalProperties.GetActiveTcpListeners().Select(c => c.Port).ToArray();
			// Counts upward from 7777 past ports with active TCP listeners; with 7777 and 7778
			// listening it returns 7779.
			var port = 7777;
			while (true)
			{
				var porthInUse = usedPorts.Any(p => p == port);
				if (!porthInUse)
				{
					return port;
				}
				port++;
			}
		}
	}
}
