/*
 * Wraps an Excel connection string as an opaque ExpressionInfo. The constructor and
 * SetConnectionString only store the value, and ConnectionString hands that same stored value back
 * without editing it. No advanced properties are offered, and a change to one of the base type's
 * advanced property values is passed on as ConnectionPropertyChanged.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal sealed class ExcelConnectionBuilder : Base.BaseCustomTypeDescriptor, IConnectionBuilder, IDisposable
	{
		private ExpressionInfo _connectionString;

		public ExcelConnectionBuilder(ExpressionInfo originalConnectionString)
		{
			_connectionString = originalConnectionString;
			ParseConnectionString(_connectionString);
		}

		public ExpressionInfo ConnectionString => BuildConnectionString();

		public event EventHandler ConnectionStringChanged;

		public event EventHandler ConnectionPropertyChanged;

		/// <summary>
		/// Stores the value as it is; no keys are read out of it.
		/// </summary>
		private void ParseConnectionString(ExpressionInfo connectionString)
		{
			_connectionString = connectionString;
		}

		private void OnConnectionPropertyChanged()
		{
			ConnectionPropertyChanged?.Invoke(this, EventArgs.Empty);
		}

		private ExpressionInfo BuildConnectionString()
		{
			return _connectionString;
		}

		public override Base.AdvancedPropertyInfo[] GetAdvancedProperties()
		{
			return Array.Empty<Base.AdvancedPropertyInfo>();
		}

		protected override void AdvancedConnectionPropertyValueChanged(object sender, EventArgs e)
		{
			OnConnectionPropertyChanged();
		}

		public void SetConnectionString(ExpressionInfo connectionString)
		{
			ParseConnectionString( connectionString );
		}

		/// <summary>
		/// After this, ConnectionString returns null until SetConnectionString stores a new value.
		/// </summary>
		public void Dispose()
		{
			_connectionString = null;
		}
	}
}
