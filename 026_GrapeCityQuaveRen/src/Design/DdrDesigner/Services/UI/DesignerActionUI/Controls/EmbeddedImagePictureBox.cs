/*
 * Grid editing control that lets the user pick an image file through an ellipsis button and keeps
 * the image as a Base64 string. Init must run before use: it stores the service provider and the
 * change callback, and builds the button and file dialog once. Picking a file reads its bytes into
 * ImageData, which decodes them into a private bitmap that OnPaint draws. The callback then gets
 * the file and the data, and the owning grid cell is marked dirty. EmbeddedImageFileArgs carries
 * the chosen file and its Base64 data to that callback.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
	internal sealed class EmbeddedImagePictureBox: UserControl, IDataGridViewEditingControl
	{
		#region Fields

		private IServiceProvider _serviceProvider;
       
		private ButtonEx _ellipseButton;
		private OpenFileDialog _openFileDialog;

		private string _imageData;
		private Image _image;

	    private Action<object, EmbeddedImageFileArgs> _changesHandler;

		#endregion Fields

		#region Methods

		public void Init(IServiceProvider provider, Action<object, EmbeddedImageFileArgs> changesHandler)
		{
		    _serviceProvider = provider;
            _changesHandler = changesHandler;
			CreateLayout();
		}

		private void CreateLayout()
		{
			// Returns when children already exist, so calling Init again adds no second button or
			// dialog.
			if(Controls.Count > 0)
			{
				return;
			}

			_ellipseButton = new ButtonEx(_serviceProvider, null);
		    _openFileDialog = new OpenFileDialog();

			SuspendLayout();

			_openFileDialog.Filter = CommonResources.ImageFilesFilter;
			_openFileDialog.Multiselect = false;
			_openFileDialog.CheckFileExists = true;
			_openFileDialog.CheckPathExists = true;

			_ellipseButton.FlatStyle = FlatStyle.Flat;
			_ellipseButton.Visible = true;
			_ellipseButton.Text = "...";
			_ellipseButton.Click += ellipseButton_Click;
			_ellipseButton.Dock = DockStyle.Right;
			_ellipseButton.Width = 24;
			
			Controls.Add(_ellipseButton);

			Size = new Size(110, 75);

			ResumeLayout(false);
		}

	    public string ImageData
		{
			get { return _imageData; }
			set
			{
				// Only a changed string triggers decoding and a repaint, so assigning the same
				// value again does nothing.
				if(!string.Equals(_imageData, value))
				{
					_imageData = value;
					UpdatePictureControl();
				}
			}
		}

        public FileInfo ImageFile { get; private set; }

	    private void UpdatePictureControl()
		{
			if(_image != null)
			{
				_image.Dispose();
				_image = null;
			}

			if(!string.IsNullOrEmpty(ImageData))
			{
				// The decoded stream image is copied into a new Bitmap, so the stream and the
				// source image can be disposed at once.
				using(var ms = new MemoryStream(Convert.FromBase64String(ImageData)))
				using(var streamImage = Image.FromStream(ms))
				{
					_image = new Bitmap(streamImage);
				}
			}
			else
			{
				// Null or empty data gives a 1x1 bitmap instead of no image, so OnPaint still has
				// something to draw.
				_image = new Bitmap(1, 1);
			}

			Invalidate();
		}

		private void ellipseButton_Click(object sender, EventArgs e)
		{
			if(_openFileDialog.ShowDialog(this) == DialogResult.OK)
			{
				SetImageData(_openFileDialog.FileName);
			}
		}

		private void SetImageData(string fileName)
		{
			if(File.Exists(fileName))
			{
              ImageFile = new FileInfo(fileName);   
				using(var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					var data = new byte[fileStream.Length];
					fileStream.Read(data, 0, (int)fileStream.Length);
					fileStream.Close();
					ImageData = Convert.ToBase64String(data);
				}
			}

		    // Runs even when the file no longer exists; the handler then receives the earlier
		    // ImageFile and ImageData.
		    _changesHandler?.Invoke(this, new EmbeddedImageFileArgs(ImageFile, ImageData));
            
			// Marks the edit so the grid treats the cell as changed and commits the new value.
			EditingControlValueChanged = true;
			EditingControlDataGridView.NotifyCurrentCellDirty(true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if(_image != null)
			{
				e.Graphics.DrawImage(_image, e.ClipRectangle);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && _image != null)
			{
				_image.Dispose();
				_image = null;
			}
			base.Dispose(disposing);
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
		}
		
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			return false;
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return EditingControlFormattedValue;
		}

		public void PrepareEditingControlForEdit(bool selectAll)
		{
		}

		#endregion Methods

		#region Properties
		
		public DataGridView EditingControlDataGridView { get; set; }
		
		/// <summary>
		/// The grid reads and writes the cell value as the Base64 string, and the setter goes
		/// through ImageData so the picture refreshes.
		/// </summary>
		public object EditingControlFormattedValue
		{
			get { return ImageData; }
			set { ImageData = (string)value; }
		}

		public int EditingControlRowIndex { get; set; }
		
		public bool EditingControlValueChanged { get; set; }
		
		public Cursor EditingPanelCursor
		{
			get { return Cursor; }
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}

		#endregion Properties
	}

    internal sealed class EmbeddedImageFileArgs
    {
        public readonly FileInfo ImageFile;
        public readonly string ImageData;

        public EmbeddedImageFileArgs(FileInfo imageFile, string imageData)
        {
            ImageFile = imageFile;
	        ImageData = imageData;
        }
    }
}
