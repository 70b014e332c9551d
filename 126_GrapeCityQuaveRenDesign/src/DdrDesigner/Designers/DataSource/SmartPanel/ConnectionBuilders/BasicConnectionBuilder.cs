/*
 * Keeps a connection string as plain text for editing. The expression passed in is evaluated
 * through the expression service and the resulting text is stored. ConnectionString wraps the
 * stored text in a new expression on each read.
 */
using System;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal sealed class BasicConnectionBuilder : BaseCustomTypeDescriptor, IConnectionBuilder, IDisposable
	{
		private IExpressionEvaluatorService _eval;
		private ExpressionInfo _connectionString;
		private string _localConnectionString;
		
		public event EventHandler ConnectionStringChanged;
		public event EventHandler ConnectionPropertyChanged;

		public BasicConnectionBuilder(ExpressionInfo originalConnectionString, IExpressionEvaluatorService eval)
		{
			_connectionString = originalConnectionString;
			_eval = eval;
			ParseConnectionString(_connectionString);
		}

		public ExpressionInfo ConnectionString => BuildConnectionString();

		private void OnConnectionPropertyChanged()
		{
			ConnectionPropertyChanged?.Invoke(this, EventArgs.Empty);
		}

		private void ParseConnectionString(ExpressionInfo connectionString)
		{
			// The evaluated result must not be null, because ToString is called on it directly.
			var str = _eval.Evaluate(connectionString).ToString();
			_localConnectionString = str;
		}

		private ExpressionInfo BuildConnectionString()
		{
			return ExpressionInfo.FromString(_localConnectionString);
		}

		protected override AdvancedPropertyInfo[] GetAdvancedProperties()
		{
			// An empty array gives the property grid no advanced settings, and GetDefaultProperty
			// returns null.
			return new AdvancedPropertyInfo[0];
		}

		protected override void AdvancedConnectionPropertyValueChanged(object sender, EventArgs e)
		{
			OnConnectionPropertyChanged();
		}

		public void SetConnectionString(ExpressionInfo connectionString)
		{
			// Only the local text is replaced; the expression given to the constructor stays in
			// _connectionString.
			ParseConnectionString(connectionString);
		}

		public void Dispose()
		{
			_connectionString = null;
			_localConnectionString = null;
		}
	}
}
