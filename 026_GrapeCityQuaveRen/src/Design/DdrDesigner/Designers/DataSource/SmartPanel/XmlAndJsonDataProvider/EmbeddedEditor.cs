/*
 * Lets the user pick a local file or URL and embeds its text into the builder's data property,
 * showing the text in a multiline box that can also be edited by hand. The box and the builder's
 * data property are kept in sync through two handlers, and each handler detaches the other while
 * it writes, so an update does not echo back. Text is capped at 65,536 characters for display.
 * When a file is larger, the box shows only the first 65,536 characters and is disabled, while the
 * full text is held in a buffer and written to the builder. `EmbedUiTypeEditor` configures the
 * file-picker dialog from the editor's provider type.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows.Forms;

using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.Design.Resources;

using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map.SmartPanel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
	internal sealed class EmbedUiTypeEditor : UiTypeEditorEx
	{
		protected override Options GetOptions(ITypeDescriptorContext context)
		{
			// `context.Instance` must be an `EmbeddedEditor`; any other instance type throws
			// `InvalidCastException`.
			var provider = ((EmbeddedEditor)context.Instance).ProviderType;

			var resourceManager = new System.Resources.ResourceManager(typeof(CommonResources));

			var options = new Options
			{
				OpenDialogTitle = resourceManager.GetString(provider + TitleSuffix),
				OpenDialogFilter = resourceManager.GetString(provider + FilterSuffix),
				DropDownFilesExtension = provider.ToString()
			};

			return options;
		}
	}

	internal class EmbeddedEditor : ItemBasePage
	{
		private readonly XmlAndJsonConnectionBuilder _connectionBuilder;
		private readonly string _dataPropertyName;
		private readonly string _filePropertyName;
		/// <summary>
		/// Shows the embedded text. When disabled, it holds only a truncated preview of longer
		/// content.
		/// </summary>
		protected TextBoxEx _tbData;
		private PanelEx _panel;
		/// <summary>
		/// Last path or URL accepted by `FileToEmbed`; repeating the same value is ignored.
		/// </summary>
		private string _fileToEmbed;
		private TypedValueEditor _editor;
		private ComponentProperty _dataProperty;
		private ComponentProperty _fileProperty;
		/// <summary>
		/// Full text of a file too large to show, written to the data property in place of the
		/// truncated box text. It stays null until such a file is loaded.
		/// </summary>
		private string _fileSourceTextBuffer;

		public EmbeddedEditor(IServiceProvider serviceProvider, XmlAndJsonConnectionBuilder connectionBuilder, string dataPropertyName, string filePropertyName) : base(serviceProvider, "")
		{
			_connectionBuilder = connectionBuilder;
			_dataPropertyName = dataPropertyName;
			_filePropertyName = filePropertyName;
			_dataProperty = ComponentProperty.Create(_connectionBuilder, _dataPropertyName);
			_fileProperty = ComponentProperty.Create(_connectionBuilder, _filePropertyName);

			InitializeComponents();
			// Assigned after `InitializeComponents`; `EmbedUiTypeEditor` reads it when the file
			// picker opens.
			ProviderType = connectionBuilder.ProviderType;

			_connectionBuilder.PropertyChanged += ConnectionBuilderOnConnectionPropertyChanged;
		}

		protected override void Dispose(bool disposing)
		{
			_connectionBuilder.PropertyChanged -= ConnectionBuilderOnConnectionPropertyChanged;
			if (_tbData != null)
			{
				_tbData.TextChanged -= TbDataOnTextChanged;
				_tbData.Text = null;
			}
			_dataProperty = null;
			_fileProperty = null;
			_fileSourceTextBuffer = null;
			base.Dispose(disposing);
		}

		private void ConnectionBuilderOnConnectionPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			// Detached while the box is updated so that setting `Text` does not write the value
			// straight back to the builder and raise this event again.
			_tbData.TextChanged -= TbDataOnTextChanged;

			if (eventArgs.PropertyName == _dataPropertyName)
			{
				_tbData.Text = (string)_dataProperty.GetValue();
			}
			else if (eventArgs.PropertyName == _filePropertyName)
			{
				FileToEmbed = (string)_fileProperty.GetValue();
				// A fresh `ComponentProperty` makes the file editor re-read and display the new
				// `FileToEmbed` value.
				_editor.ComponentProperty = ComponentProperty.Create(this, nameof(FileToEmbed));
			}

			_tbData.TextChanged += TbDataOnTextChanged;
		}

		private void InitializeComponents()
		{
			using (new SuspendLayoutTransaction(this))
			{
				_editor = AddEditor(DataSourceSmartPanel.ConnectionEditor_SelectFileToBeEmbedded, this,
					nameof(FileToEmbed));
				_editor.Dock = DockStyle.Top;
				// Stored data longer than 65,536 characters is shown truncated and the box is
				// disabled, so the user cannot edit a partial copy.
				var text = (string)_dataProperty.GetValue() ?? string.Empty;
				_tbData = new TextBoxEx(ServiceProvider, null)
				{
					Dock = DockStyle.Fill,
					Multiline = true,
					ScrollBars = ScrollBars.Both,
					Text = text.Length > 65536 ? text.Substring(0, 65536) : text,
					Enabled = text.Length <= 65536,
					MaxLength = 65536
				};
				_tbData.TextChanged += TbDataOnTextChanged;
				Controls.Add(_tbData);

				_panel = new PanelEx
				{
					Height = 10,
					Dock = DockStyle.Top
				};
				Controls.Add(_panel);

				// Reorders the children after docking: the spacer panel sits below the file
				// editor, and the box fills the rest.
				_panel.BringToFront();
				_tbData.BringToFront();

				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}

		private void TbDataOnTextChanged(object sender, EventArgs eventArgs)
		{
			// Detached so that writing the data property does not fire
			// `ConnectionBuilderOnConnectionPropertyChanged` and reset the box while the user
			// types.
			_connectionBuilder.PropertyChanged -= ConnectionBuilderOnConnectionPropertyChanged;
			if (_tbData.Enabled)
			{
				_dataProperty.SetValue(_tbData.Text);
			}
			else
			{
				// A disabled box means a truncated preview, so the full buffer is stored when one
				// exists.
				_dataProperty.SetValue(_fileSourceTextBuffer ?? _tbData.Text);
			}
			_connectionBuilder.PropertyChanged += ConnectionBuilderOnConnectionPropertyChanged;
		}

		[Editor(typeof(EmbedUiTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public string FileToEmbed
		{
			get => _fileToEmbed;
			set
			{
				// Null or empty paths are ignored, so the last loaded content stays in place.
				if (_fileToEmbed == value || string.IsNullOrEmpty(value))
					return;
				_fileToEmbed = value;
				try
				{
					Uri uri;
					// Only an absolute URI that is not a file URI is downloaded. A file URI, or a
					// value that is not an absolute URI (`uri` is null), is read from disk.
					if (Uri.TryCreate(value, UriKind.Absolute, out uri) && !uri.IsFile)
					{
						using (var response = WebRequest.Create(uri).GetResponse())
						{
							using (var stream = response.GetResponseStream())
							{
								using (var sr = new StreamReader(stream))
								{
									// Enabled before `Text` is set so that the `TextChanged`
									// handler stores the whole downloaded text, not a buffer left
									// over from an earlier file.
									_tbData.Enabled = true;
									_tbData.Text = sr.ReadToEnd();
									_tbData.Enabled = _tbData.Text.Length <= 65536;
								}
							}
						}
					}
					else
					{
						// A file URI uses its local path; any other value is resolved through
						// `Utils.GetAbsolutePath`.
						var fileInfo = uri != null ? new System.IO.FileInfo(uri.LocalPath) : new System.IO.FileInfo(Utils.GetAbsolutePath(ServiceProvider, value));
						// The limit here is measured in bytes of the file, while the box limit
						// counts characters.
						if (fileInfo.Length > 65536)
						{
							_tbData.Enabled = false;
							//При чтении XML-файлов кодировка из xml-декларации игнорится. Не исправлено тут https://github.com/dotnet/runtime/issues/39510
							if (fileInfo.FullName.EndsWith(".xml"))
							{
								// The buffer is filled before `Text` is set: the box is already
								// disabled, so `TextChanged` writes the full buffer rather than
								// the 65,536-character preview. For example, a 100,000-character
								// file shows 65,536 characters, and the builder receives all
								// 100,000.
								_fileSourceTextBuffer = ReadXmlFile(fileInfo);
							}
							else
							{
								_fileSourceTextBuffer = System.IO.File.ReadAllText(fileInfo.FullName);
							}
							_tbData.Text = _fileSourceTextBuffer.Length > 65536 ? _fileSourceTextBuffer.Substring(0, 65536) : _fileSourceTextBuffer;
						}
						else
						{
							_tbData.Enabled = true;
							//При чтении XML-файлов кодировка из xml-декларации игнорится. Не исправлено тут https://github.com/dotnet/runtime/issues/39510
							if (fileInfo.FullName.EndsWith(".xml"))
							{
								_tbData.Text = ReadXmlFile(fileInfo);
							}
							else
							{
								_tbData.Text = System.IO.File.ReadAllText(fileInfo.FullName);
							}
						}
					}
					// The file path is stored only after its content has been read successfully.
					_fileProperty.SetValue(value);
				}
				catch (IOException)
				{
					// On a read or download failure the box is cleared and re-enabled, and the
					// stored path is emptied.
					_tbData.Enabled = true;
					_tbData.Text = string.Empty;
					_fileProperty.SetValue(string.Empty);
				}
				catch (WebException)
				{
					_tbData.Enabled = true;
					_tbData.Text = string.Empty;
					_fileProperty.SetValue(string.Empty);
				}
			}
		}

		/// <summary>
		/// Loading through `XmlDocument` decodes the text using the file's XML declaration.
		/// `InnerXml` returns the re-serialised markup, so insignificant whitespace is dropped
		/// because `PreserveWhitespace` defaults to false. Malformed XML throws `XmlException`,
		/// which propagates to the caller.
		/// </summary>
		private static string ReadXmlFile(FileInfo xmlFile)
		{
			var doc = new System.Xml.XmlDocument();
			// With no resolver, external resources referenced by the document are not fetched.
			doc.XmlResolver = null;
			doc.Load(xmlFile.FullName);
			return doc.InnerXml;
		}

		/// <summary>
		/// XML or JSON type property.
		/// </summary>
		public SmartPanelProviderType ProviderType { get; set; }
	}
}
