/*
 * Builds the connection page for an XML or JSON data source, where the user picks whether the data
 * comes from an external file or URL, embedded text or an expression. The choice is shown as
 * radio-button pages, one per source type, each created by a factory delegate that builds an
 * `ExternalEditor`, `EmbeddedEditor` or `ExpressionEditor` for the shared builder. The builder's
 * `Type` is kept in step with the active page in both directions through two event handlers. These
 * handlers are attached in `InitializeComponents` and detached in `Dispose`. An optional outside
 * control is enabled only while the source is not an expression.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	/// <summary>
	/// Connection editor for XML or JSON data.
	/// </summary>
	internal class ConnectionEditor : ItemBasePage
	{
		/// <summary>
		/// The builder shared with every page editor; all edits made on this page are written into
		/// it.
		/// </summary>
		private readonly XmlAndJsonConnectionBuilder _connectionBuilder;
		private RadioButtonPages<XmlAndJsonConnectionBuilder.SourceType> _pages;
		private readonly Control _nonExpressionControl;
		/// <summary>
		/// Kept in fields so `Dispose` can detach the same delegate instances that were attached.
		/// </summary>
		private Action<XmlAndJsonConnectionBuilder.SourceType> _activePageChagned;
		private EventHandler _connectionPropertyChanged;

		/// <summary>
		/// Creates the editor for the given connection builder.
		/// </summary>
		/// <param name="serviceProvider">The component design-time environment.</param>
		/// <param name="connectionBuilder">The <see cref="XmlAndJsonDataProvider.XmlAndJsonConnectionBuilder" /> instance.</param>
		/// <param name="nonExpressionControl">Control that is enabled only when the source is not an expression.</param>
		public ConnectionEditor(IServiceProvider serviceProvider, XmlAndJsonConnectionBuilder connectionBuilder, Control nonExpressionControl = null) : base(serviceProvider, "")
		{
			if (connectionBuilder == null)
				throw new ArgumentNullException(nameof(connectionBuilder));

			_connectionBuilder = connectionBuilder;
			_nonExpressionControl = nonExpressionControl;
			InitializeComponents();
		}

		private void InitializeComponents()
		{
			// Vertical stacking of this page's children; it goes into `ComponentsToDispose`, which
			// ties its lifetime to the page.
			ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider) { Direction = StackLayoutDirection.Vertical });

			using (new SuspendLayoutTransaction(this, true))
			{
				Controls.Clear();

				// Each entry maps a source type to its radio-button caption and a factory that the
				// pages control calls to build that type's editor.
				var pages = new RadioButtonPages<XmlAndJsonConnectionBuilder.SourceType>(
					ServiceProvider,
					new Dictionary<XmlAndJsonConnectionBuilder.SourceType, RadioButtonPages<XmlAndJsonConnectionBuilder.SourceType>.Option>
					{
						{
							XmlAndJsonConnectionBuilder.SourceType.External,
							new RadioButtonPages<XmlAndJsonConnectionBuilder.SourceType>.Option(
								DataSourceSmartPanel.ConnectionEditor_ExternalType,
								GetExternalEditor)
						},
						{
							XmlAndJsonConnectionBuilder.SourceType.Embedded,
							new RadioButtonPages<XmlAndJsonConnectionBuilder.SourceType>.Option(
								DataSourceSmartPanel.ConnectionEditor_EmbeddedType,
								GetEmbeddedEditor)
						},
						{
							XmlAndJsonConnectionBuilder.SourceType.Expression,
							new RadioButtonPages<XmlAndJsonConnectionBuilder.SourceType>.Option(
								DataSourceSmartPanel.ConnectionEditor_ExpressionType,
								() => new ExpressionEditor(ServiceProvider, _connectionBuilder))
						}
					})
				{
					// Only `Json` selects the JSON caption; any other provider type gets the XML
					// caption.
					Title = _connectionBuilder.ProviderType == SmartPanelProviderType.Json
						? DataSourceSmartPanel.ConnectionEditor_ChooseTypeOfDataJson
						: DataSourceSmartPanel.ConnectionEditor_ChooseTypeOfDataXML,
					Dock = DockStyle.Fill,
					ActivePage = _connectionBuilder.Type
				};
				_pages = pages;

				if (_nonExpressionControl != null)
				{
					// Binds the outside control's `Enabled` to `NonExpression`, so it starts
					// disabled when the builder's type is already `Expression`.
					_nonExpressionControl.DataBindings.Add(new Binding(nameof(Enabled), this, nameof(NonExpression)));
				}

				// When the user switches pages, the choice is written to the builder, and the
				// outside control's `Enabled` is also set directly, because the binding above is
				// not refreshed by this page.
				_activePageChagned = (XmlAndJsonConnectionBuilder.SourceType type) =>
				{
					_connectionBuilder.Type = type;

					if (_nonExpressionControl != null)
					{
						_nonExpressionControl.Enabled = !(type == XmlAndJsonConnectionBuilder.SourceType.Expression);
					}
				};
				_pages.ActivePageChagned += _activePageChagned;

				// When the builder changes from elsewhere (for example undo or another editor),
				// the active page is moved to match its `Type`.
				_connectionPropertyChanged = (object sender, EventArgs args) =>
				{
					_pages.ActivePage = _connectionBuilder.Type;
				};
				_connectionBuilder.ConnectionPropertyChanged += _connectionPropertyChanged;

				Controls.Add(_pages);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaching both handlers stops the builder and the pages control from calling
				// back into a disposed page.
				_connectionBuilder.ConnectionPropertyChanged -= _connectionPropertyChanged;
				_pages.ActivePageChagned -= _activePageChagned;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// XML gets an editor with an extra `TransformationDoc` property besides `File`, while JSON
		/// edits only `File`. Any other provider type throws, so this page supports just those two.
		/// </summary>
		private ExternalEditor GetExternalEditor()
		{
			switch (_connectionBuilder.ProviderType)
			{
				case SmartPanelProviderType.Xml:
					return new XmlExternalEditor(ServiceProvider, _connectionBuilder, "File", "TransformationDoc");
				case SmartPanelProviderType.Json:
					return new ExternalEditor(ServiceProvider, _connectionBuilder, "File");
				default:
					throw new Exception(
						$"There is no external editor for {_connectionBuilder.ProviderType} data provider");
			}
		}

		/// <summary>
		/// Same split as `GetExternalEditor`: both types edit `Data` and `File`, and XML also edits
		/// `TransformationDoc`.
		/// </summary>
		private EmbeddedEditor GetEmbeddedEditor()
		{
			switch (_connectionBuilder.ProviderType)
			{
				case SmartPanelProviderType.Xml:
					return new XmlEmbeddedEditor(ServiceProvider, _connectionBuilder, "Data", "File", "TransformationDoc");
				case SmartPanelProviderType.Json:
					return new EmbeddedEditor(ServiceProvider, _connectionBuilder, "Data", "File");
				default:
					throw new Exception(
						$"There is no embedded editor for {_connectionBuilder.ProviderType} data provider");
			}
		}

		/// <summary>
		/// Gets whether the selected source type is not an expression.
		/// </summary>
		public bool NonExpression => !(_connectionBuilder.Type == XmlAndJsonConnectionBuilder.SourceType.Expression);
	}
}
