using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// Shows and edits an Image property of a property page (FontColorPicturePage binds it to
	/// BackgroundImage): the image is drawn scaled to fit, and a click opens a file dialog whose
	/// picked file becomes the new image.
	/// </summary>
	internal class ImageEditor : UserControl, IPropertyBindable
	{
		private PictureBox _pictureBox;
		private Image _value;
		private object _restoredValue;
		private bool _readOnly;

		public ImageEditor()
			: base()
		{
			_pictureBox = new PictureBox();
			_pictureBox.Dock = DockStyle.Fill;
			_pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
			_pictureBox.BorderStyle = BorderStyle.FixedSingle;
			_pictureBox.Click += new EventHandler(PictureBox_Click);
			Controls.Add(_pictureBox);
		}

		public event EventHandler ValueChanged;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object Value
		{
			get { return _value; }
			set
			{
				// Setting Value only shows the image; ValueChanged is raised for the user's picks.
				_value = value as Image;
				_pictureBox.Image = _value;
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				Enabled = !value;
				_readOnly = value;
			}
		}

		[Browsable(false)]
		public Type[] CanBindTypes
		{
			get { return new Type[] { typeof(Image) }; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public object RestoredValue
		{
			get { return _restoredValue; }
			set { _restoredValue = value; }
		}

		private void PictureBox_Click(object sender, EventArgs e)
		{
			if (_readOnly)
			{
				return;
			}

			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				if (dialog.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}

				RestoredValue = _value;
				Value = Image.FromFile(dialog.FileName);
				if (ValueChanged != null)
				{
					ValueChanged(this, EventArgs.Empty);
				}
			}
		}
	}
}
