using System;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	/// <summary>
	/// This class is a connection string builder for connection strings which are simple expressions without
	/// special UI support.
	/// </summary>
	internal sealed class BasicConnectionBuilder : ConnectionBuilder
	{
		/// <summary>
		/// Holds the evaluated text of the last parsed connection string; it stays null until
		/// ParseConnectionString has run.
		/// </summary>
		private string _localConnectionString;

		public BasicConnectionBuilder(ExpressionInfo connectionString, IServiceProvider serviceProvider)
			: base(connectionString, serviceProvider)
		{
		}

		public override void Initialize()
		{
		}

		#region Connection string and connection string properties

		/// <summary>
		/// Returns/sets connection-string properties by keyword
		/// </summary>
		public override string this[string key]
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}

		/// <summary>
		/// Password saving is never enabled for this builder, and setting it has no effect.
		/// </summary>
		public override bool SavePassword
		{
			get
			{
				return false;
			}

			set
			{
			}
		}

		public override void ParseConnectionString(ExpressionInfo connectionString)
		{
			var val = EvaluateExpressionAsString(connectionString);
			_localConnectionString = val;
		}

		public override ExpressionInfo BuildConnectionString()
		{
			// Output is always a constant string, even if the parsed input was an expression.
			return ExpressionInfo.FromString(_localConnectionString);
		}

		#endregion Connection string and connection string properties

		// Return recognized advanced connection properties

		#region Other methods

		protected override AdvancedPropertyInfo[] GetAdvancedProperties()
		{
			return new AdvancedPropertyInfo[0];
		}

		#endregion Other methods

	}
}
