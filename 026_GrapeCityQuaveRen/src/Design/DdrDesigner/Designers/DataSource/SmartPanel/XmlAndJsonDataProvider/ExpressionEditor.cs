/*
 * Edits the expression that selects XML or JSON data, through a single value editor bound to this
 * page's `Expression` property, which reads and writes the builder directly. Changes made to the
 * builder elsewhere are pushed back into the editor through `ConnectionPropertyChanged`.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	/// <summary>
	/// The component editor for XML/JSON expression.
	/// </summary>
	internal class ExpressionEditor : ItemBasePage
	{
		private readonly XmlAndJsonConnectionBuilder _connectionBuilder;
		private Panel _panel;
		private TypedValueEditor _editor;

		public ExpressionEditor(IServiceProvider serviceProvider, XmlAndJsonConnectionBuilder connectionBuilder) : base(serviceProvider, "")
		{
			_connectionBuilder = connectionBuilder;
			InitializeComponents();
			_connectionBuilder.ConnectionPropertyChanged += ConnectionBuilderOnConnectionPropertyChanged;
			// Setting the expression to empty and back makes the builder see a change, which,
			// through the handler just attached, copies the current expression into `_editor`.
			var expression = _connectionBuilder.Expression;
			_connectionBuilder.Expression = string.Empty;
			connectionBuilder.Expression = expression;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_connectionBuilder.ConnectionPropertyChanged -= ConnectionBuilderOnConnectionPropertyChanged;
				// The base class is disposed only when `disposing` is true.
				base.Dispose(disposing);
			}
		}

		private void ConnectionBuilderOnConnectionPropertyChanged(object sender, EventArgs eventArgs)
		{
			// Detached while `_editor.Value` is set, because the editor writes back to
			// `Expression` and would raise this event again.
			_connectionBuilder.ConnectionPropertyChanged -= ConnectionBuilderOnConnectionPropertyChanged;
			_editor.Value = _connectionBuilder.Expression;
			_connectionBuilder.ConnectionPropertyChanged += ConnectionBuilderOnConnectionPropertyChanged;
		}

		private void InitializeComponents()
		{
			using (new SuspendLayoutTransaction(this))
			{
				_editor = AddEditor(DataSourceSmartPanel.ConnectionEditor_TypeExpression, this, nameof(Expression));
				_editor.Dock = DockStyle.Top;
				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}

		/// <summary>
		/// Get or sets the XML/JSON data selection expression.
		/// </summary>
		[Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
		public string Expression
		{
			get => _connectionBuilder.Expression;
			set => _connectionBuilder.Expression = value;
		}
	}
}
