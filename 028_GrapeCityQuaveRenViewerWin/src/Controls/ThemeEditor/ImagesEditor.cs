/*
 * Shows a theme's image collection as a list of thumbnails and lets the user add, update and
 * remove images. Assigning Images rebuilds the list through LoadList, which decodes each image's
 * bytes, renders a bordered thumbnail with NativeMethods and pairs each list row with its
 * thumbnail by index. The add, update and remove handlers change the collection, rebuild the list
 * and set the dirty flag, which only ResetIsDirtyState clears. List rows are matched back to
 * images by case-insensitive name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
	using Properties;

	sealed class ImagesEditor : UserControl
	{
		private Rdl.Themes.Images _images;

		/// <summary>
		/// Side length in pixels of the ImageList cells, and the upper bound passed to
		/// GetImageThumbnail for each thumbnail.
		/// </summary>
		const int ThumbmailSize = 100;

		/// <summary>
		/// Border colour drawn around every thumbnail; it is read once, in the constructor.
		/// </summary>
		private Color _thumbnailBorderColor;

		private IContainer components;
		private ListView listImages;
		private Button btnAdd;
		private Button btnUpdate;
		private Button btnRemove;
		private Label lblImages;

		[Browsable(false)]
		internal Rdl.Themes.Images Images
		{
			get { return _images; }
			// Setting this rebuilds the list at once, so the list view and its ImageList must
			// already exist; the constructor assigns it only after InitializeComponent.
			set
			{
				_images = value;
				LoadList();
			}
		}

		/// <summary>
		/// Set by add, update and remove but not by assigning Images, so loading a theme does not
		/// count as an edit.
		/// </summary>
		private bool _isDirty = false;
		public bool IsDirty
		{
			get { return _isDirty; }
		}
		public void ResetIsDirtyState()
		{
			_isDirty = false;
		}

		public ImagesEditor()
		{
			InitializeComponent();

			ImageList imageList = new ImageList();
			imageList.ImageSize = new Size(ThumbmailSize, ThumbmailSize);
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageList.TransparentColor = Color.White;

			listImages.LargeImageList = imageList;

			// Starting with an empty collection keeps Images non-null for the handlers before any
			// theme is assigned.
			Images = new Rdl.Themes.Images();
			_thumbnailBorderColor = NativeMethods.ActiveBorderColor;
		}

		/// <summary>
		/// Copies every item into a temporary list, clears the collection and adds the items back
		/// in the same order, so the collection ends with the same contents.
		/// </summary>
		private void ReloadImages()
		{
			IEnumerator enumerator = Images.GetEnumerator();
			List<Rdl.Themes.Image> imageList = new List<Rdl.Themes.Image>();
			while (enumerator.MoveNext())
			{
				Rdl.Themes.Image imageItem = enumerator.Current as Rdl.Themes.Image;
				imageList.Add(imageItem);
			}
			Images.Clear();
			foreach (Rdl.Themes.Image imgItem in imageList)
			{
				Images.Add(imgItem);
			}
		}

		private void LoadList()
		{
			listImages.Items.Clear();
			listImages.LargeImageList.Images.Clear();

			ReloadImages();

			foreach (Rdl.Themes.Image image in Images)
			{
				// The thumbnail is a separate bitmap drawn while the decoded original is still
				// alive, so the stream and the original can be disposed straight after.
				using (MemoryStream ms = new MemoryStream(image.ImageData))
				{
					using (Image original = Image.FromStream(ms))
					{
						Image thumbnail = NativeMethods.GetImageThumbnail(original, ThumbmailSize, ThumbmailSize, _thumbnailBorderColor, System.Windows.Forms.VisualStyles.VerticalAlignment.Center);
						listImages.LargeImageList.Images.Add(thumbnail);
					}
				}

				// Both lists were cleared at the start, so the thumbnail just added is the last
				// ImageList entry and this row points at it by that index.
				listImages.Items.Add(image.Name);
				listImages.Items[listImages.Items.Count - 1].ImageIndex = listImages.LargeImageList.Images.Count - 1;
			}
		}

		#region handlers

		private void OnAdd(object sender, EventArgs e)
		{
			Rdl.Themes.Image newImage = new Rdl.Themes.Image();
			Rdl.Themes.Image image = newImage;

			while (true)
			{
				image.Name = this.GetNextImageName();
				// Adding passes null as the existing image, unlike OnUpdate, which passes the
				// image being edited.
				AddUpdateImageForm form = new AddUpdateImageForm(newImage, null, _images);
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					Images.Add(newImage);
					this.LoadList();
					_isDirty = true;
				}
				break;
			}
		}

		private void OnUpdate(object sender, EventArgs e)
		{
			if (listImages.SelectedItems == null || listImages.SelectedItems.Count <= 0)
				return;

			string name = listImages.SelectedItems[0].Text;
			Rdl.Themes.Image image = GetImageByName(name);
			if (image == null)
				return;

			// The dialog edits a copy, so cancelling leaves the stored image untouched; on OK the
			// fields are copied back one by one.
			Rdl.Themes.Image newImage = CopyImage(image);

			AddUpdateImageForm form = new AddUpdateImageForm(newImage, image, _images);
			if (form.ShowDialog(this) != DialogResult.OK)
				return;

			image.Name = newImage.Name;
			image.MIMEType = newImage.MIMEType;

			image.ImageData = CopyData(newImage.ImageData);

			LoadList();
			_isDirty = true;
		}

		private static Rdl.Themes.Image CopyImage(Rdl.Themes.Image image)
		{
			Rdl.Themes.Image newImage = new Rdl.Themes.Image();
			newImage.Name = image.Name;
			newImage.MIMEType = image.MIMEType;
			newImage.ImageData = CopyData(image.ImageData);

			return newImage;
		}

		/// <summary>
		/// Returns a new array with the same bytes, so the stored image and the edited copy never
		/// share one buffer.
		/// </summary>
		private static byte[] CopyData(byte[] data)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				ms.Write(data, 0, data.Length);

				return ms.ToArray();
			}
		}

		/// <summary>
		/// Case-insensitive; the first match in collection order wins.
		/// </summary>
		private Rdl.Themes.Image GetImageByName(string name)
		{
			foreach (Rdl.Themes.Image image in Images)
			{
				if (string.Compare(image.Name, name, true) == 0)
					return image;
			}
			return null;
		}

		/// <summary>
		/// Returns the first free "ImageN". For example, with "Image1" and "image2" present it
		/// returns "Image3", because NameExists ignores case.
		/// </summary>
		private string GetNextImageName()
		{
			for (int i = 1; ; i++)
			{
				string name = "Image" + i.ToString();
				if (NameExists(name) == false)
					return name;
			}
		}

		private bool NameExists(string name)
		{
			foreach (Rdl.Themes.Image item in Images)
				if (string.Compare(item.Name, name, true) == 0)
					return true;

			return false;
		}

		private void OnRemove(object sender, EventArgs e)
		{
			Remove();
		}

		/// <summary>
		/// Public so the owner can trigger removal; with no selected row, or no image with that
		/// name, nothing changes.
		/// </summary>
		public void Remove()
		{
			if (listImages.SelectedItems == null || listImages.SelectedItems.Count <= 0)
				return;

			string name = listImages.SelectedItems[0].Text;
			Rdl.Themes.Image image = GetImageByName(name);
			if (image == null)
				return;

			Images.Remove(image);

			LoadList();
			_isDirty = true;
		}

		#endregion

		private void listImages_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Update and Remove act on the selected row, so they are enabled only while one is
			// selected.
			btnUpdate.Enabled = btnRemove.Enabled =
				(listImages.SelectedItems != null && listImages.SelectedItems.Count > 0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(ImagesEditor));
			listImages = new ListView();
			btnAdd = new Button();
			btnUpdate = new Button();
			btnRemove = new Button();
			lblImages = new Label();
			this.SuspendLayout();
			// 
			// listImages
			// 
			resources.ApplyResources(listImages, "listImages");
			listImages.BackColor = SystemColors.Window;
			listImages.FullRowSelect = true;
			listImages.HeaderStyle = ColumnHeaderStyle.None;
			listImages.MultiSelect = false;
			listImages.Name = "listImages";
			listImages.UseCompatibleStateImageBehavior = false;
			listImages.SelectedIndexChanged += new EventHandler(listImages_SelectedIndexChanged);
			// 
			// btnAdd
			// 
			resources.ApplyResources(btnAdd, "btnAdd");
			btnAdd.Name = "btnAdd";
			btnAdd.UseVisualStyleBackColor = true;
			btnAdd.Click += new EventHandler(OnAdd);
			// 
			// btnUpdate
			// 
			resources.ApplyResources(btnUpdate, "btnUpdate");
			btnUpdate.Name = "btnUpdate";
			btnUpdate.UseVisualStyleBackColor = true;
			btnUpdate.Click += new EventHandler(OnUpdate);
			// 
			// btnRemove
			// 
			resources.ApplyResources(btnRemove, "btnRemove");
			btnRemove.Name = "btnRemove";
			btnRemove.UseVisualStyleBackColor = true;
			btnRemove.Click += new EventHandler(OnRemove);
			// 
			// lblImages
			// 
			resources.ApplyResources(lblImages, "lblImages");
			lblImages.FlatStyle = FlatStyle.Flat;
			lblImages.Name = "lblImages";
			// 
			// ImagesEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.Transparent;
			this.Controls.Add(lblImages);
			this.Controls.Add(btnRemove);
			this.Controls.Add(btnUpdate);
			this.Controls.Add(btnAdd);
			this.Controls.Add(listImages);
			this.Name = "ImagesEditor";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
