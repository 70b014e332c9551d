using System;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.SqlParser;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl.ViewModels;
using GrapeCity.QuaveRen.Extensibility.Data;

namespace GrapeCity.QuaveRen.Design.QueryDesignerImpl
{
	/// <summary>
	/// What the query designer's page asks of the dialog (IQueryDesignerService) over the data source's host and the
	/// edited query. Written from its callers: the query is read into the designer's view model (the report's
	/// parameter syntax turned into the host's SQL dialect first, where the host converts parameters), executed and
	/// validated by the host with the parameter values typed in the designer, and saved back into the
	/// <see cref="QueryInfo"/> before the dialog closes with OK.
	/// </summary>
	internal sealed class QueryDesignerService : IQueryDesignerService
	{
		private const int PreviewLimit = 100;

		private readonly IQueryDesignerHost _host;
		private readonly QueryInfo _queryInfo;
		private QueryViewModel _viewModel;

		public QueryDesignerService(IQueryDesignerHost host, QueryInfo queryInfo)
		{
			_host = host ?? throw new ArgumentNullException(nameof(host));
			_queryInfo = queryInfo ?? throw new ArgumentNullException(nameof(queryInfo));
		}

		public event Action<DialogResult> CloseDialogRequested;

		private SqlDialect Dialect => (_host as IQueryDesignerHostInternal)?.Dialect ?? SqlDialect.MsSql;

		private ParameterAdapters.IParametersConverter Converter => (_host as IQueryDesignerHostInternal)?.ParametersConverter;

		public object GetSchema() => _host.Schema;

		public QueryViewModel GetViewModel()
		{
			if (_viewModel == null)
			{
				var sql = Converter != null ? Converter.ConvertToSqlDialect(_queryInfo.Query, Dialect) : _queryInfo.Query;
				_viewModel = NewViewModel(sql);
			}
			return _viewModel;
		}

		public int SaveQuery()
		{
			var sql = GetViewModel().Sql;
			_queryInfo.Query = Converter != null ? Converter.ConvertFromSqlDialect(sql, _queryInfo.Parameters, Dialect) : sql;
			CloseDialogRequested?.Invoke(DialogResult.OK);
			return (int)DialogResult.OK;
		}

		public DataTable Execute()
		{
			var viewModel = GetViewModel();
			return _host.ExecuteQuery(viewModel.Sql, Parameters(viewModel), PreviewLimit);
		}

		public string Validate()
		{
			var viewModel = GetViewModel();
			return _host.ValidateQuery(viewModel.Sql, Parameters(viewModel));
		}

		public QueryViewModel Cancel()
		{
			_viewModel = null;
			return GetViewModel();
		}

		public QueryViewModel Clear()
		{
			_viewModel = NewViewModel(null);
			return _viewModel;
		}

		private QueryViewModel NewViewModel(string sql) =>
			new QueryViewModel(Query.Parse(sql, Dialect), _host.Schema, _queryInfo.Parameters, Dialect);

		private static IDataParameter[] Parameters(QueryViewModel viewModel) =>
			viewModel.Parameters.Select(p => (IDataParameter)new DataParameter(p.Name, p.Value)).ToArray();
	}

	/// <summary>
	/// The query designer's service called on the owner's UI thread (the dialog asks for it when the host's
	/// calls must not run on the web server's thread).
	/// </summary>
	internal sealed class QueryDesignerServiceProxy : IQueryDesignerService
	{
		private readonly IQueryDesignerService _service;
		private readonly Control _owner;

		public QueryDesignerServiceProxy(IQueryDesignerService service, Control owner)
		{
			_service = service ?? throw new ArgumentNullException(nameof(service));
			_owner = owner;
		}

		public event Action<DialogResult> CloseDialogRequested
		{
			add { _service.CloseDialogRequested += value; }
			remove { _service.CloseDialogRequested -= value; }
		}

		private T Call<T>(Func<T> call) =>
			_owner != null && _owner.InvokeRequired ? (T)_owner.Invoke(call) : call();

		public object GetSchema() => Call(_service.GetSchema);

		public QueryViewModel GetViewModel() => Call(_service.GetViewModel);

		public int SaveQuery() => Call(_service.SaveQuery);

		public DataTable Execute() => Call(_service.Execute);

		public string Validate() => Call(_service.Validate);

		public QueryViewModel Cancel() => Call(_service.Cancel);

		public QueryViewModel Clear() => Call(_service.Clear);
	}

	/// <summary>
	/// The window of the query designer: a browser on the designer's page, served on this machine by
	/// QueryDesignerServer.
	/// </summary>
	internal sealed class VqdForm : Form
	{
		private readonly WebBrowser _browser = new WebBrowser { Dock = DockStyle.Fill };

		public VqdForm()
		{
			StartPosition = FormStartPosition.CenterParent;
			Controls.Add(_browser);
		}

		public string Url { get; set; }

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (!string.IsNullOrEmpty(Url))
				_browser.Navigate(Url);
		}
	}
}
