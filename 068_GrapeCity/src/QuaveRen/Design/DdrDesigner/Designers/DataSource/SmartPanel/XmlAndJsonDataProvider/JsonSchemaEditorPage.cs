/*
 * Page where the user picks how the JSON schema is supplied, using radio buttons that each show a
 * matching sub-editor. The selection stays synchronized with JsonConnectionBuilder.SchemaType in
 * both directions. Choosing a page writes SchemaType, and any connection property change pushes
 * SchemaType back to the active page. Both handlers are kept in fields so that Dispose can detach
 * them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	/// <summary>
	/// The JSON schema editor page.
	/// </summary>
	internal class JsonSchemaEditorPage : ItemBasePage
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="JsonSchemaEditorPage"/> class.
		/// </summary>
		/// <param name="serviceProvider">A <see cref="IServiceProvider"/> used to resolve access to services.</param>
		/// <param name="connectionBuilder">The JSON data provider connection builder.</param>
		public JsonSchemaEditorPage(IServiceProvider serviceProvider, JsonConnectionBuilder connectionBuilder)
			: base(serviceProvider, "")
		{
			if (connectionBuilder == null)
				throw new ArgumentNullException("connectionBuilder");

			_connectionBuilder = connectionBuilder;

			InitializeComponents();
		}

		private void InitializeComponents()
		{
			// The stack layout manager is registered in ComponentsToDispose so it is released
			// together with the page.
			ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider)
			{
				Direction = StackLayoutDirection.Vertical
			});

			// Layout is suspended while the controls are rebuilt. Any existing children are
			// removed first.
			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();

				// Each option supplies a factory for its sub-editor. Auto shows an empty control.
				// External edits SchemaFile. Embedded edits SchemaData and is given SchemaFile as
				// its file property.
				_pages = new RadioButtonPages<JsonConnectionBuilder.SchemaTypes>(ServiceProvider,
					new Dictionary<JsonConnectionBuilder.SchemaTypes, RadioButtonPages<JsonConnectionBuilder.SchemaTypes>.Option>()
					{
						{
							JsonConnectionBuilder.SchemaTypes.Auto,
							new RadioButtonPages<JsonConnectionBuilder.SchemaTypes>.Option(Design.Resources.DataSourceSmartPanel.ConnectionEditor_AutoType, () => new Control())
						},

						{
							JsonConnectionBuilder.SchemaTypes.External,
							new RadioButtonPages<JsonConnectionBuilder.SchemaTypes>.Option(Design.Resources.DataSourceSmartPanel.ConnectionEditor_ExternalType, () => new ExternalEditor(ServiceProvider, _connectionBuilder, "SchemaFile"))
						},

						{
							JsonConnectionBuilder.SchemaTypes.Embedded,
							new RadioButtonPages<JsonConnectionBuilder.SchemaTypes>.Option(Design.Resources.DataSourceSmartPanel.ConnectionEditor_EmbeddedType, () => new JsonSchemaEmbeddedEditor(ServiceProvider, _connectionBuilder, "SchemaData", "SchemaFile"))
						}
					})
				{
					// The initial page is taken from the builder before either handler is
					// attached, so this first assignment does not write back to the builder.
					Title = Design.Resources.DataSourceSmartPanel.JsonSchemaEditor_ChooseType,
					Dock = DockStyle.Fill,
					ActivePage = _connectionBuilder.SchemaType
				};

				// When a radio page is selected, the builder's schema type is updated.
				_activePageChagned = (key => _connectionBuilder.SchemaType = key);
				_pages.ActivePageChagned += _activePageChagned;

				// Reacts to every connection property change, not only SchemaType, by re-applying
				// the builder's current schema type.
				_connectionPropertyChanged = ((sender, args) => _pages.ActivePage = _connectionBuilder.SchemaType);
				_connectionBuilder.ConnectionPropertyChanged += _connectionPropertyChanged;

				Controls.Add(_pages);
			}
		}

		/// <summary>
		/// Detaches both handlers so that the builder and the pages no longer hold references to
		/// this page.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_pages.ActivePageChagned -= _activePageChagned;
				_connectionBuilder.ConnectionPropertyChanged -= _connectionPropertyChanged;
			}

			base.Dispose(disposing);
		}

		#region Fields

		private readonly JsonConnectionBuilder _connectionBuilder;
		private RadioButtonPages<JsonConnectionBuilder.SchemaTypes> _pages;
		private Action<JsonConnectionBuilder.SchemaTypes> _activePageChagned;
		private EventHandler _connectionPropertyChanged;

		#endregion Fields
	}
}
