/*
 * Panel for choosing how a JSON data source gets its schema and for editing that choice. It wraps
 * a RadioButtonPages keyed by SchemaTypes and keeps it in step with the builder both ways. Picking
 * a page sets SchemaType, and any connection property change moves the page back to the builder's
 * SchemaType. Both handlers are kept in fields so Dispose can detach them from the page and from
 * the builder, which this page does not dispose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal class JsonSchemaEditorPage : ItemBasePage
	{
		private readonly JsonConnectionBuilder _connectionBuilder;

		private RadioButtonPages<JsonConnectionBuilder.SchemaTypes> _pages;

		private Action<JsonConnectionBuilder.SchemaTypes> _activePageChagned;
		private EventHandler _connectionPropertyChanged;
		public JsonSchemaEditorPage(IServiceProvider serviceProvider, JsonConnectionBuilder connectionBuilder) : base(serviceProvider, "")
		{
			// Every page factory and both handlers dereference the builder, so null is rejected
			// here.
			if (connectionBuilder == null)
				throw new ArgumentNullException(nameof(connectionBuilder));
			_connectionBuilder = connectionBuilder;
			InitializeComponents();
		}

		private void InitializeComponents()
		{
			ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider) {Direction = StackLayoutDirection.Vertical});

			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();

				// Auto has nothing to edit, so its page is an empty Control. External edits
				// SchemaFile, and Embedded edits SchemaData alongside SchemaFile. ActivePage
				// starts from the builder, so an existing schema choice is shown.
				_pages = new RadioButtonPages<JsonConnectionBuilder.SchemaTypes>(ServiceProvider,
					new Dictionary<JsonConnectionBuilder.SchemaTypes, RadioButtonPages<JsonConnectionBuilder.SchemaTypes>.Option>
					{
						{JsonConnectionBuilder.SchemaTypes.Auto, new RadioButtonPages<JsonConnectionBuilder.SchemaTypes>.Option(DataSourceSmartPanel.ConnectionEditor_AutoType, () => new Control())},
						{JsonConnectionBuilder.SchemaTypes.External, new RadioButtonPages<JsonConnectionBuilder.SchemaTypes>.Option(DataSourceSmartPanel.ConnectionEditor_ExternalType, () => new ExternalEditor(ServiceProvider, _connectionBuilder, nameof(JsonConnectionBuilder.SchemaFile)))},
						{JsonConnectionBuilder.SchemaTypes.Embedded, new RadioButtonPages<JsonConnectionBuilder.SchemaTypes>.Option(DataSourceSmartPanel.ConnectionEditor_EmbeddedType, () => new JsonSchemaEmbeddedEditor(ServiceProvider, _connectionBuilder, nameof(JsonConnectionBuilder.SchemaData), nameof(JsonConnectionBuilder.SchemaFile)))}
					})
				{
					Title = DataSourceSmartPanel.JsonSchemaEditor_ChooseType,
					Dock = DockStyle.Fill,
					ActivePage = _connectionBuilder.SchemaType
				};

				_activePageChagned = key => _connectionBuilder.SchemaType = key;
				_pages.ActivePageChagned += _activePageChagned;

				// If assigning ActivePage raises ActivePageChagned again, the SchemaType setter
				// sees an unchanged value and returns without notifying, which ends the round
				// trip.
				_connectionPropertyChanged = (sender, args) => _pages.ActivePage = _connectionBuilder.SchemaType ;
				_connectionBuilder.ConnectionPropertyChanged += _connectionPropertyChanged;

				Controls.Add(_pages);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_pages.ActivePageChagned -= _activePageChagned;
				_connectionBuilder.ConnectionPropertyChanged -= _connectionPropertyChanged;
			}
			base.Dispose(disposing);
		}
	}
}
