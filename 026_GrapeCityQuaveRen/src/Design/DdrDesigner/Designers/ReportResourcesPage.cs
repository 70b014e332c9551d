/*
 * Builds a report page for editing embedded images in a grid with three columns: image, name and
 * MIME type. Images arrive either from the toolbar's Open dialog or from the image column's own
 * file event. File bytes are stored as Base64 text, the name comes from the file name without
 * extension, and the MIME type is mapped from the extension. Every rebind wraps the
 * "EmbeddedImages" value and the IMasterContentService, if one is registered, in a fresh
 * DesignEmbeddedImageCollection. A name already present in the underlying collection is rejected
 * with a message box. Rows that are read-only or have no image data cannot be deleted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal class ReportResourcesPage : ReportPageBase
	{
		private ReportResourcesPage.EmbeddedImagesEditor _embeddedImagesEditor;

		public ReportResourcesPage(ReportDesigner reportDesigner) : base(reportDesigner)
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The StackLayoutManager is put in ComponentsToDispose so its lifetime follows the page.
		/// </summary>
		private void InitializeComponent()
		{
			this.Controls.Clear();
			this._embeddedImagesEditor = new ReportResourcesPage.EmbeddedImagesEditor(this.ReportDesigner);
			using (new SuspendLayoutTransaction(this))
			{
				this._embeddedImagesEditor.Dock = DockStyle.Fill;
				this.Controls.Add(this._embeddedImagesEditor);
				this.ComponentsToDispose.Add(new StackLayoutManager(this, this.ServiceProvider));
			}
		}

		public override Guid UserContext
		{
			get
			{
				return SmartPanelHelpConstants.ReportEmbeddedImagesSPContext;
			}
		}

		private sealed class EmbeddedImagesEditor : ReportPageBase, INonSortableCollectionEditor
		{
			/// <summary>
			/// Offered in the MIME combo after the value-expression entry. ToMimeType never
			/// produces the two "x-" variants, so only a user picking them from the combo sets
			/// those values.
			/// </summary>
			private static readonly string[] _mimeTypes = new string[8]
			{
				"image/bmp",
				"image/jpeg",
				"image/gif",
				"image/png",
				"image/emf",
				"image/wmf",
				"image/x-emf",
				"image/x-wmf"
			};
			private DesignEmbeddedImageCollection _designEmbeddedImages;
			private CollectionToolbar _collectionToolbar;
			private readonly bool _isInitialized;
			/// <summary>
			/// Initial width of the image column. Each of the other two columns starts at (295 -
			/// 120) / 2 - 5 = 82 pixels before Fill sizing takes over.
			/// </summary>
			private const int IMAGE_COLUMN_WIDTH = 120;
			private DataGridView _gridEmbeddedImages;
			private AssociatedControlGroup _controlGroup;
			private ToolbarButton _openImageButton;

			public EmbeddedImagesEditor(ReportDesigner report) : base(report)
			{
				this.InitializeComponent();
				this.RebindGrid();
				this._isInitialized = true;
			}

			private void InitializeComponent()
			{
				this.Controls.Clear();
				this._openImageButton = new ToolbarButton(ServiceProvider)
				{
					Alignment = LeftRightAlignment.Left,
					Text = CommonResources.Open,
					Image = GrapeCity.QuaveRen.Design.Resources.Images.CmdOpen
				};
				this._collectionToolbar = new CollectionToolbar((INonSortableCollectionEditor)this, string.Empty, this.ServiceProvider);
				this._collectionToolbar.Items.Add(this._openImageButton);
				this._collectionToolbar.ItemCommand += new ToolbarEx.ItemCommandHandler(this.CollectionToolbarItemCommand);
				this._collectionToolbar.Dock = DockStyle.Top;
				this._gridEmbeddedImages = GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls.DataGridEx.SmartPanelGrid(this.ServiceProvider);
				this._gridEmbeddedImages.TabIndex = 0;
				this._gridEmbeddedImages.Height = 440;
				this._gridEmbeddedImages.Width = 295;
				this._gridEmbeddedImages.Enter += new EventHandler(this.OnGridSelectionChanged);
				this._gridEmbeddedImages.CurrentCellChanged += new EventHandler(this.OnGridSelectionChanged);
				this._gridEmbeddedImages.Dock = DockStyle.Fill;
				this._gridEmbeddedImages.RowHeadersVisible = false;
				DataGridEmbeddedImageColumn embeddedImageColumn = new DataGridEmbeddedImageColumn(this.ServiceProvider);
				embeddedImageColumn.ImageFileChanged += new EventHandler<EmbeddedImageFileArgs>(this.OnImageFileChanged);
				embeddedImageColumn.DataPropertyName = "ImageData";
				embeddedImageColumn.HeaderText = DesignEmbeddedImage.ImageDataColumnHeaderText;
				embeddedImageColumn.Width = IMAGE_COLUMN_WIDTH;
				this._gridEmbeddedImages.Columns.Add((DataGridViewColumn)embeddedImageColumn);
				DataGridViewTextBoxColumn textBoxColumn = new DataGridViewTextBoxColumn();
				textBoxColumn.DataPropertyName = "Name";
				textBoxColumn.HeaderText = DesignEmbeddedImage.NameColumnHeaderText;
				textBoxColumn.Width = (this._gridEmbeddedImages.Width - embeddedImageColumn.Width) / 2 - 5;
				textBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				this._gridEmbeddedImages.Columns.Add((DataGridViewColumn)textBoxColumn);
				DataGridViewComboboxColumnEx comboboxColumnWithTooltip = new DataGridViewComboboxColumnEx(this.ServiceProvider);
				comboboxColumnWithTooltip.DataPropertyName = "MIMEType";
				comboboxColumnWithTooltip.HeaderText = DesignEmbeddedImage.MIMETypeColumnHeaderText;
				DataGridViewComboboxColumnEx viewComboboxColumnEx = comboboxColumnWithTooltip;
				object[] objArray = ReportResourcesPage.EmbeddedImagesEditor.PopulateMimeTypeCombo().ToArray<string>();
				viewComboboxColumnEx.DropDownItems = (object[])objArray;
				comboboxColumnWithTooltip.DropDownStyle = ComboBoxStyle.DropDown;
				comboboxColumnWithTooltip.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				comboboxColumnWithTooltip.Width = (this._gridEmbeddedImages.Width - embeddedImageColumn.Width) / 2 - 5;
				this._gridEmbeddedImages.Columns.Add((DataGridViewColumn)comboboxColumnWithTooltip);
				this._gridEmbeddedImages.RowTemplate.Height = 75;
				this._controlGroup = new AssociatedControlGroup(this._collectionToolbar, this._gridEmbeddedImages, this.ServiceProvider);
				this._controlGroup.Dock = DockStyle.Fill;
				this.Controls.Add(_controlGroup);
				this._gridEmbeddedImages.BringToFront();
			}

			private void CollectionToolbarItemCommand(ToolbarEx sender, ToolbarEx.ItemCommandArgs e)
			{
				if ((object)e.Item == (object)this._openImageButton)
					this.AddItem();
			}

			/// <summary>
			/// Reads the property value fresh on every call, clears any DataBindings before setting
			/// DataSource, and shows the grid again in finally even if an error occurs.
			/// </summary>
			private void RebindGrid()
			{
				this._gridEmbeddedImages.Hide();
				try
				{
					PropertyDescriptor propertyDescriptor = this.Properties.GetPropertyDescriptor("EmbeddedImages");
					object obj = this.Properties["EmbeddedImages"];
					IMasterContentService service = this.ServiceProvider.GetService(typeof(IMasterContentService)) as IMasterContentService;
					this._designEmbeddedImages = new DesignEmbeddedImageCollection(this.Report, propertyDescriptor, obj as EmbeddedImageCollection, service);
					this._gridEmbeddedImages.DataBindings.Clear();
					this._gridEmbeddedImages.DataSource = (object)this._designEmbeddedImages;
					this.OnItemChanged();
				}
				finally
				{
					this._gridEmbeddedImages.Show();
				}
			}

			/// <summary>
			/// Yields 9 items: the value-expression entry first, then the 8 entries of _mimeTypes
			/// in order.
			/// </summary>
			private static IEnumerable<string> PopulateMimeTypeCombo()
			{
				yield return CommonResources.ValueExpression;
				foreach (string str in ReportResourcesPage.EmbeddedImagesEditor._mimeTypes)
					yield return str;
			}

			public ICollection GetEntries()
			{
				return (ICollection)this._designEmbeddedImages;
			}

			public event EventHandler ItemChanged;

			private void OnItemChanged()
			{
				EventHandler itemChanged = this.ItemChanged;
				if (itemChanged == null)
					return;
				itemChanged((object)this, EventArgs.Empty);
			}

			public void AddItem()
			{
				if (!this._isInitialized)
					return;
				this.AddEmbeddedImage();
			}

			/// <summary>
			/// Unlike the references editors, this also checks CanDelete, so read-only or empty
			/// rows are never removed.
			/// </summary>
			public void Delete()
			{
				if (!this._isInitialized || !this.CanDelete)
					return;
				this.RemoveEmbeddedImage();
			}

			/// <summary>
			/// A row qualifies only when it is in range, has non-empty ImageData, and its entry is
			/// not flagged IsReadonly.
			/// </summary>
			public bool CanDelete
			{
				get
				{
					if (this._gridEmbeddedImages?.CurrentRow == null)
						return false;
					int index = this._gridEmbeddedImages.CurrentRow.Index;
					if (index >= 0 && index < this._designEmbeddedImages.Count && !this.IsNullOrEmptyRow(index))
						return !this.IsReadonlyRow(index);
					return false;
				}
			}

			private void RemoveEmbeddedImage()
			{
				int index = this._gridEmbeddedImages.CurrentRow.Index;
				if (index < this._designEmbeddedImages.Count)
					this._designEmbeddedImages.Remove(this._designEmbeddedImages[index]);
				this.RebindGrid();
			}

			/// <summary>
			/// Only one file can be chosen. The whole file is read into Base64 before the duplicate
			/// check. That check is a case-sensitive exact match against names in the underlying
			/// collection, so "Logo" and "logo" are both allowed. After the add, Name and MIMEType
			/// are set on the wrapper and the grid is rebound.
			/// </summary>
			private void AddEmbeddedImage()
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = CommonResources.ImageFilesFilter;
				openFileDialog.Multiselect = false;
				if (openFileDialog.ShowDialog() != DialogResult.OK)
					return;
				FileInfo fileInfo = new FileInfo(openFileDialog.FileName);
				string imageName = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
				EmbeddedImage embeddedImage = new EmbeddedImage();
				embeddedImage.ImageData = ReportResourcesPage.EmbeddedImagesEditor.GetImageData(fileInfo);
				embeddedImage.Name = imageName;
				DesignEmbeddedImage designEmbeddedImage = new DesignEmbeddedImage(this._designEmbeddedImages, embeddedImage, false);
				if (this._designEmbeddedImages._realCollection.Any<EmbeddedImage>((Func<EmbeddedImage, bool>)(image => image.Name == imageName)))
				{
					int num = (int)MessageBox.Show(string.Format(CommonResources.ErrorDublicateImageName, (object)imageName), CommonResources.ErrorString, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				else
				{
					this._designEmbeddedImages.Add(designEmbeddedImage);
					this._designEmbeddedImages.NotifyListItemChanged(designEmbeddedImage);
					designEmbeddedImage.Name = ReportResourcesPage.EmbeddedImagesEditor.ToFileName((FileSystemInfo)fileInfo);
					designEmbeddedImage.MIMEType = ReportResourcesPage.EmbeddedImagesEditor.ToMimeType((FileSystemInfo)fileInfo);
					this.RebindGrid();
				}
			}

			/// <summary>
			/// Throws FileNotFoundException if the file vanished after selection. The buffer is
			/// sized to the file length and filled with one Read call before Base64 encoding; for
			/// example, 3 bytes become 4 Base64 characters.
			/// </summary>
			private static string GetImageData(FileInfo fileInfo)
			{
				if (!fileInfo.Exists)
					throw new FileNotFoundException("Image file not found");
				using (FileStream fileStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read))
				{
					byte[] buffer = new byte[fileStream.Length];
					int num = (int)fileStream.Read(buffer, 0, (int)fileStream.Length);
					fileStream.Close();
					return Convert.ToBase64String(buffer);
				}
			}

			/// <summary>
			/// Callers pass indexes below Count. ImageData is Base64 text, so an empty string
			/// counts as no image.
			/// </summary>
			private bool IsNullOrEmptyRow(int index)
			{
				if (this._designEmbeddedImages.Count < index)
					return true;
				DesignEmbeddedImage designEmbeddedImage = this._designEmbeddedImages[index];
				return designEmbeddedImage == null || designEmbeddedImage.ImageData == null || designEmbeddedImage.ImageData.Length == 0;
			}

			/// <summary>
			/// Out-of-range, null or imageless entries count as read-only; otherwise the entry's
			/// own IsReadonly flag decides.
			/// </summary>
			private bool IsReadonlyRow(int rowIndex)
			{
				if (this._designEmbeddedImages.Count < rowIndex)
					return true;
				DesignEmbeddedImage designEmbeddedImage = this._designEmbeddedImages[rowIndex];
				if (designEmbeddedImage != null && !string.IsNullOrEmpty(designEmbeddedImage.ImageData))
					return designEmbeddedImage.IsReadonly;
				return true;
			}

			/// <summary>
			/// The target row is taken from the grid's current cell, not from the event. Events
			/// without a file or image data are ignored. The duplicate check uses the new file's
			/// base name, as in AddEmbeddedImage. On success, the name and MIME type are updated
			/// only when the file has a name or extension, then ItemChanged is raised without a
			/// rebind.
			/// </summary>
			private void OnImageFileChanged(object sender, EmbeddedImageFileArgs e)
			{
				int rowIndex = this._gridEmbeddedImages.CurrentCell.RowIndex;
				if (e.ImageFile == null || string.IsNullOrEmpty(e.ImageData))
					return;
				if (this._designEmbeddedImages._realCollection.Any<EmbeddedImage>((Func<EmbeddedImage, bool>)(image => image.Name == Path.GetFileNameWithoutExtension(e.ImageFile.FullName))))
				{
					int num = (int)MessageBox.Show(string.Format(CommonResources.ErrorDublicateImageName, (object)Path.GetFileNameWithoutExtension(e.ImageFile.FullName)), CommonResources.ErrorString, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}
				else
				{
					this._designEmbeddedImages[rowIndex].ImageData = e.ImageData;
					if (!string.IsNullOrEmpty(e.ImageFile.Name))
						this._designEmbeddedImages[rowIndex].Name = ReportResourcesPage.EmbeddedImagesEditor.ToFileName(e.ImageFile);
					if (!string.IsNullOrEmpty(e.ImageFile.Extension))
						this._designEmbeddedImages[rowIndex].MIMEType = ReportResourcesPage.EmbeddedImagesEditor.ToMimeType(e.ImageFile);
					this.OnItemChanged();
				}
			}

			private void OnGridSelectionChanged(object sender, EventArgs e)
			{
				this.OnItemChanged();
			}

			/// <summary>
			/// Cuts at the last dot, so "photo.v2.jpg" becomes "photo.v2".
			/// </summary>
			private static string ToFileName(FileSystemInfo fileInfo)
			{
				string name = fileInfo.Name;
				int length = name.LastIndexOf('.');
				return name.Substring(0, length);
			}

			/// <summary>
			/// The comparison ignores case, so ".JPE" maps to "image/jpeg". Any extension not
			/// listed here, such as ".tif", falls back to "image/bmp".
			/// </summary>
			private static string ToMimeType(FileSystemInfo fileInfo)
			{
				string extension = fileInfo.Extension;
				if (ReportResourcesPage.EmbeddedImagesEditor.AreStringsEqualIgnoreCase(extension, ".bmp"))
					return "image/bmp";
				if (ReportResourcesPage.EmbeddedImagesEditor.AreStringsEqualIgnoreCase(extension, ".jpg") || ReportResourcesPage.EmbeddedImagesEditor.AreStringsEqualIgnoreCase(extension, ".jpeg") || ReportResourcesPage.EmbeddedImagesEditor.AreStringsEqualIgnoreCase(extension, ".jpe"))
					return "image/jpeg";
				if (ReportResourcesPage.EmbeddedImagesEditor.AreStringsEqualIgnoreCase(extension, ".gif"))
					return "image/gif";
				if (ReportResourcesPage.EmbeddedImagesEditor.AreStringsEqualIgnoreCase(extension, ".png"))
					return "image/png";
				if (ReportResourcesPage.EmbeddedImagesEditor.AreStringsEqualIgnoreCase(extension, ".emf"))
					return "image/emf";
				return ReportResourcesPage.EmbeddedImagesEditor.AreStringsEqualIgnoreCase(extension, ".wmf") ? "image/wmf" : "image/bmp";
			}

			/// <summary>
			/// Uses the invariant culture so the extension match does not depend on the user's
			/// culture rules.
			/// </summary>
			private static bool AreStringsEqualIgnoreCase(string a, string b)
			{
				return string.Compare(a, b, true, System.Globalization.CultureInfo.InvariantCulture) == 0;
			}
		}
	}
}
