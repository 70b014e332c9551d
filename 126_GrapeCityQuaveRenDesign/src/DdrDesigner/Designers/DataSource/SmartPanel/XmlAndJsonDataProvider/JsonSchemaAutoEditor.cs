/*
 * A page with one button that builds a JSON schema from the builder's data, which is either a file
 * resource or embedded text. The button stores the result in the builder as embedded schema and
 * then calls the supplied completion callback. Whether the button is enabled is worked out at
 * construction, whenever the page's active state changes, and whenever a caller invokes
 * UpdateState. Generation errors are shown in a message box, and the cursor is reset afterwards.
 */
#nullable enable

using System;
using System.IO;
using System.Text.Json;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Core.Rendering.Tools;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.BI.Data.DataProviders.Json;
using GrapeCity.BI.Data.DataProviders.Json.Schema;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
    internal class JsonSchemaAutoEditor : ItemBasePage
    {
        #region Constructors

        public JsonSchemaAutoEditor(IServiceProvider serviceProvider, JsonConnectionBuilder connectionBuilder, Action finishGeneration)
            : base(serviceProvider, "")
        {
            _connectionBuilder = connectionBuilder;
            _finishGeneration = finishGeneration;
            // If no ResourceLocator is registered with the service provider, a default locator is
            // used, so _resourceLocator is never null.
            _resourceLocator = ServiceProvider.GetService<ResourceLocator>() ?? new DefaultResourceLocator();
            AutoSize = true;
            _generateButton = new ButtonEx(ServiceProvider, null!)
            {
                Text = DataSourceSmartPanel.GenerateNewSchema
            };
            _generateButton.AutoSize = true;
            _generateButton.Enabled = GetEnableStateGenerateButton();
            _generateButton.Click += OnGenerateClick;
            Controls.Add(_generateButton);
        }

        protected override void Dispose(bool disposing)
        {
            // The click handler is removed whatever the value of disposing.
            _generateButton.Click -= OnGenerateClick;
            base.Dispose(disposing);
        }

        protected override void OnIsActiveChanged()
        {
            UpdateState();
        }

        /// <summary>
        /// Returns an empty string when the source path or data is empty, and for any source type
        /// other than File or Embedded. A File source is resolved through the resource locator as a
        /// JSON resource, not opened directly. A null stream raises JsonException, which the click
        /// handler's general catch shows as its message.
        /// </summary>
        private string GenerateJsonSchema(JsonConnectionBuilder connectionBuilder)
        {
            string result = string.Empty;
            switch (connectionBuilder.Type)
            {
                case XmlAndJsonConnectionBuilder.SourceType.File:
                    if (!string.IsNullOrEmpty(connectionBuilder.File))
                    {
                        Resource connectionResource = _resourceLocator.GetResource(new ResourceInfo(connectionBuilder.File, ResourceType.Json));
                        if (connectionResource.Value is null)
                        {
                            throw new JsonException(CommonResources.JsonDataPathInvalid);
                        }
                        using var reader = new StreamReader(connectionResource.Value);
                        result = JsonSchemaGenerator.GenerateSchema(reader, Formatting.Indented);
                    }
                    break;

                case XmlAndJsonConnectionBuilder.SourceType.Embedded:
                    // Embedded data that is only whitespace counts as empty here. The File branch
                    // rejects only null or empty paths.
                    if (!string.IsNullOrWhiteSpace(connectionBuilder.Data))
                    {
                        result = JsonSchemaGenerator.GenerateSchema(connectionBuilder.Data, Formatting.Indented);
                    }

                    break;
            }
            return result;
        }

        private void OnGenerateClick(object? sender, EventArgs args)
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // These assignments run only after generation succeeds. If GenerateJsonSchema
                // throws, the builder's schema settings stay unchanged and the callback is not
                // called.
                _connectionBuilder.SchemaData = GenerateJsonSchema(_connectionBuilder);
                _connectionBuilder.SchemaType = JsonConnectionBuilder.SchemaTypes.Embedded;
                // Existing schema headers are cleared, since the generated schema replaces any
                // previous schema source.
                _connectionBuilder.SchemaHeaders = string.Empty;
                _finishGeneration();
            }
            catch (JsonDataProviderException ex)
            {
                string message;
                // Known provider error codes are turned into localized messages. Any other code
                // falls back to the exception's own message.
                switch (ex.ErrorCode)
                {
                    case JsonDataProviderException.ErrorCodes.JsonInvalid:
                        message = CommonResources.InvalidJsonData;
                        break;
                    case JsonDataProviderException.ErrorCodes.DataPathInvalid:
                        message = CommonResources.InvalidJsonPath;
                        break;
                    case JsonDataProviderException.ErrorCodes.DataPathBrokenOff:
                        message = CommonResources.UnexpectedEndOfJsonPath;
                        break;
                    case JsonDataProviderException.ErrorCodes.DataPathUnexpectedSymbol:
                        message = CommonResources.UnexpectedSymbolInJsonPath;
                        break;
                    case JsonDataProviderException.ErrorCodes.NoData:
                        message = CommonResources.NoDataNoLocateDataSource;
                        break;
                    default:
                        message = ex.Message;
                        break;
                }
                MessageBox.Show(this, message, CommonResources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, CommonResources.ErrorCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// For a File source, the path must be non-empty. The file must also exist on disk, but
        /// only when SchemaType is File. For example, with SchemaType Embedded and a path that does
        /// not exist, the button is still enabled and any failure appears when it is clicked. An
        /// Embedded source needs data that is not just whitespace. Every other type disables the
        /// button.
        /// </summary>
        private bool GetEnableStateGenerateButton()
        {
            switch (_connectionBuilder.Type)
            {
                case XmlAndJsonConnectionBuilder.SourceType.File:
                    return !string.IsNullOrEmpty(_connectionBuilder.File) &&
                            ((_connectionBuilder.SchemaType == JsonConnectionBuilder.SchemaTypes.File) ? File.Exists(_connectionBuilder.File) : true);

                case XmlAndJsonConnectionBuilder.SourceType.Embedded:
                    return !string.IsNullOrWhiteSpace(_connectionBuilder.Data);
            }
            return false;
        }

        /// <summary>
        /// Public so the owner can refresh the button after editing the builder's source, type or
        /// data outside this page.
        /// </summary>
        public void UpdateState()
        {
            _generateButton.Enabled = GetEnableStateGenerateButton();
        }

        #endregion Constructors

        private readonly JsonConnectionBuilder _connectionBuilder;
        private readonly Action _finishGeneration;
        private readonly ResourceLocator _resourceLocator;
        private readonly ButtonEx _generateButton;
    }
}
