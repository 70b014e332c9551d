/*
 * Edits a connection string given as an expression by delegating to a
 * CustomExpressionConnectionStringBuilder created in the parameterless constructor.
 * SetConnectionString passes the value to that builder and then raises ConnectionStringChanged,
 * and ConnectionString reads the rebuilt value back from it. Dispose drops the builder, after
 * which setting does nothing and reading yields ExpressionInfo.EmptyString.
 */
using System;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
	internal sealed class ExpressionConnectionBuilder : Base.BaseCustomTypeDescriptor, IConnectionBuilder, IDisposable
	{
		private ICustomConnectionStringBuilder _customConnectionStringBuilder;

		/// <summary>
		/// Chaining to this() creates the inner builder first; without it SetConnectionString would
		/// find null and silently drop the original string.
		/// </summary>
		public ExpressionConnectionBuilder(ExpressionInfo originalConnectionString) : this()
		{
			SetConnectionString(originalConnectionString);
		}

		public ExpressionConnectionBuilder()
		{
			_customConnectionStringBuilder = new CustomExpressionConnectionStringBuilder();
		}

		public ExpressionInfo ConnectionString
		{
			get
			{
				if (_customConnectionStringBuilder == null)
				{
					return ExpressionInfo.EmptyString;
				}

				return ( ExpressionInfo ) _customConnectionStringBuilder.BuildConnectionString();
			}
		}

		public event EventHandler ConnectionStringChanged;

		public event EventHandler ConnectionPropertyChanged;

		public void Dispose()
		{
			_customConnectionStringBuilder = null;
		}

		public void SetConnectionString(ExpressionInfo connectionString)
		{
			if (_customConnectionStringBuilder == null)
				return;

			// The change event fires only after the inner builder holds the new value, so handlers
			// that read ConnectionString see the update.
			_customConnectionStringBuilder.SetConnectionString( connectionString );
			OnConnectionStringChanged();
		}

		private void OnConnectionPropertyChanged()
		{
			ConnectionPropertyChanged?.Invoke(this, EventArgs.Empty);
		}

		private void OnConnectionStringChanged()
		{
			ConnectionStringChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void AdvancedConnectionPropertyValueChanged(object sender, EventArgs e)
		{
			OnConnectionPropertyChanged();
		}
	}
}
