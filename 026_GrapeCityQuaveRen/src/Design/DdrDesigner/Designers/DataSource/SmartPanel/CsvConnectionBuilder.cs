/*
 * Treats a CSV connection string as opaque text: parsing only evaluates the expression to a string
 * and building wraps that string back, with no keys, password or extra settings. The setter keeps
 * tabs and line breaks because RemoveEscapeSymbols is false. The wizard action opens the CSV
 * editor dialog on the stored text and keeps its result on OK.
 */
using System;
using GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class CsvConnectionBuilder : ConnectionBuilder
	{
		private string _localConnectionString;
		private readonly ResourceLocator _resourceLocator;

		public CsvConnectionBuilder(ExpressionInfo connectionString, IServiceProvider serviceProvider)
			: base(connectionString, serviceProvider)
		{
			// Assigned after the base constructor has already run Initialize and
			// ParseConnectionString; neither of those uses it.
			_resourceLocator = serviceProvider.GetService(typeof(ResourceLocator)) as ResourceLocator;
		}
		
		public override void Initialize()
		{
		}

		protected override bool RemoveEscapeSymbols
		{
			get { return false; }
		}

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

		public override bool SavePassword
		{
			get { return false; }
			set { }
		}

		public override void ParseConnectionString(ExpressionInfo connectionString)
		{
			string localConnectionString = EvaluateExpressionAsString(connectionString);
			_localConnectionString = localConnectionString;	
		}

		public override ExpressionInfo BuildConnectionString()
		{
			return ExpressionInfo.FromString(_localConnectionString);
		}

		protected override AdvancedPropertyInfo[] GetAdvancedProperties()
		{
			return new AdvancedPropertyInfo[0];
		}

		public override Action GetWizardAction()
		{
			return () =>
				{
					var dialog = new CsvConnectionStringEditorForm(_localConnectionString, _resourceLocator);
					if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						// No event is raised here; ConnectionString reports the new text only
						// while the stored expression is null or constant and valid, since only
						// then does the getter rebuild from this field.
						_localConnectionString = dialog.ConnectionString;
					}
				};
		}
	}
}
