using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Themes = GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
	/// <summary>
	/// The images editor's dialog for one theme image: its name and the picture read from a file. It
	/// edits the image it is given; OK is taken only with a name that no other image of the theme
	/// has (the original image, when updating, keeps its own) and with image data.
	/// </summary>
	internal sealed class AddUpdateImageForm : Form
	{
		private readonly Themes.Image _image;
		private readonly Themes.Image _original;
		private readonly Themes.Images _images;
		private readonly TextBox _name = new TextBox { Dock = DockStyle.Top };
		private readonly PictureBox _preview = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
		private readonly ErrorProvider _error = new ErrorProvider();

		public AddUpdateImageForm(Themes.Image image, Themes.Image original, Themes.Images images)
		{
			_image = image;
			_original = original;
			_images = images;
			Text = "Image";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
			var ok = new Button { Text = "OK" };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			var browse = new Button { Text = "Browse" };
			ok.Click += (s, e) => Accept();
			browse.Click += (s, e) => Browse();
			buttons.Controls.AddRange(new Control[] { cancel, ok, browse });
			Controls.AddRange(new Control[] { _preview, _name, buttons });
			AcceptButton = ok;
			CancelButton = cancel;
			_name.Text = image.Name;
			ShowImage(image.ImageData);
		}

		/// <summary>Reads a picture file into the edited image; its MIME type follows the file's format.</summary>
		internal void LoadFile(string fileName)
		{
			var data = File.ReadAllBytes(fileName);
			using (var picture = System.Drawing.Image.FromStream(new MemoryStream(data)))
			{
				var codec = ImageCodecInfo.GetImageDecoders().FirstOrDefault(c => c.FormatID == picture.RawFormat.Guid);
				_image.MIMEType = codec != null ? codec.MimeType : "image/png";
			}
			_image.ImageData = data;
			ShowImage(data);
		}

		/// <summary>Takes the typed name; false (with the reason shown by the name box) when it can't be used.</summary>
		internal bool Accept()
		{
			var name = _name.Text.Trim();
			var taken = _images != null && _images.Any(i => i != _original && i != _image && string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));
			if (name.Length == 0 || taken || _image.ImageData == null || _image.ImageData.Length == 0)
			{
				_error.SetError(_name, name.Length == 0 ? "Name" : taken ? "NameIsTaken" : "ImageData");
				return false;
			}
			_image.Name = name;
			DialogResult = DialogResult.OK;
			return true;
		}

		private void Browse()
		{
			using (var dialog = new OpenFileDialog { Filter = "Images|*.png;*.jpg;*.jpeg;*.gif;*.bmp|*.*|*.*" })
			{
				if (dialog.ShowDialog(this) == DialogResult.OK)
					LoadFile(dialog.FileName);
			}
		}

		private void ShowImage(byte[] data)
		{
			_preview.Image = data != null && data.Length > 0 ? System.Drawing.Image.FromStream(new MemoryStream(data)) : null;
		}
	}
}
