/*
 * Lets the user browse, add, edit and remove a theme's named images in a thumbnail list view. The
 * Images collection is the source of truth, and every change to it goes through LoadList, which
 * rebuilds all thumbnails and list items from scratch. Add and update open AddUpdateImageForm on a
 * ThemeDesignImage and commit only when the dialog returns OK. Each committed change sets the
 * dirty flag, which callers read through IsDirty and clear with ResetIsDirtyState. List items are
 * matched back to images by name, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor
{
	internal sealed class ImagesEditor : UserControl
	{
		private ObservableCollection<ThemeDesignImage> _images;

		/// <summary>
		/// Thumbnail edge in pixels, used for both the ImageList size and the rendered thumbnails
		/// so the two match.
		/// </summary>
		private const int ThumbnailSize = 100;

		private Color _thumbnailBorderColor;

		private bool _isDirty;

		private readonly IServiceProvider _serviceProvider;

		private IContainer components;

		private ListView listImages;

		private Button btnAdd;

		private Button btnUpdate;

		private Button btnRemove;

		private Label lblImages;

		[Browsable(false)]
		internal ObservableCollection<ThemeDesignImage> Images
		{
			get
			{
				return _images;
			}
			set
			{
				// Assigning a collection rebuilds the list at once but does not mark the editor
				// dirty.
				_images = value;
				LoadList();
			}
		}

		public bool IsDirty => _isDirty;

		public void ResetIsDirtyState()
		{
			_isDirty = false;
		}

		public ImagesEditor(IServiceProvider serviceProvider)
		{
			InitializeComponent();
			ImageList imageList = new ImageList();
			imageList.ImageSize = new Size(ThumbnailSize, ThumbnailSize);
			imageList.ColorDepth = ColorDepth.Depth32Bit;
			imageList.TransparentColor = Color.White;
			// The image list has to be attached before Images is assigned below, because the
			// setter's LoadList clears LargeImageList.Images.
			listImages.LargeImageList = imageList;
			Images = new ObservableCollection<ThemeDesignImage>();
			_thumbnailBorderColor = NativeMethods.ActiveBorderColor;
			_serviceProvider = serviceProvider;
		}

		/// <summary>
		/// Empties and refills the collection in its current order, so collection observers see a
		/// reset followed by one add per image.
		/// </summary>
		private void ReloadImages()
		{
			List<ThemeDesignImage> list = new List<ThemeDesignImage>();
			foreach (ThemeDesignImage image in Images)
			{
				list.Add(image);
			}
			Images.Clear();
			foreach (ThemeDesignImage item in list)
			{
				Images.Add(item);
			}
		}

		private void LoadList()
		{
			ReloadImages();
			listImages.Items.Clear();
			listImages.LargeImageList.Images.Clear();
			foreach (ThemeDesignImage image in Images)
			{
				Image value = image.GetImageThumbnail(ThumbnailSize, ThumbnailSize, _thumbnailBorderColor);
				listImages.LargeImageList.Images.Add(value);
				listImages.Items.Add(image.Name);
				// Thumbnails and items are appended in step, so the last thumbnail's index belongs
				// to the item just added.
				listImages.Items[listImages.Items.Count - 1].ImageIndex = listImages.LargeImageList.Images.Count - 1;
			}
		}

		private void OnAdd(object sender, EventArgs e)
		{
			ThemeDesignImage themeDesignImage = new ThemeDesignImage();
			// A new image gets the first free default name before the dialog opens.
			themeDesignImage.Name = GetNextImageName();
			ThemeDesignImage themeDesignImage2 = themeDesignImage;
			AddUpdateImageForm addUpdateImageForm = new AddUpdateImageForm(_serviceProvider, themeDesignImage2, null, _images);
			if (addUpdateImageForm.ShowDialog(this) == DialogResult.OK)
			{
				Images.Add(themeDesignImage2);
				LoadList();
				_isDirty = true;
			}
		}

		private void OnUpdate(object sender, EventArgs e)
		{
			int count = listImages.SelectedItems.Count;
			if (count > 0)
			{
				string name = listImages.SelectedItems[0].Text;
				ThemeDesignImage imageByName = GetImageByName(name);
				if (imageByName != null)
				{
					// The dialog edits a copy, so cancelling leaves the stored image unchanged. On
					// OK the fields are copied back onto the existing instance, so the collection
					// keeps the same object.
					ThemeDesignImage themeDesignImage = imageByName.Copy();
					AddUpdateImageForm addUpdateImageForm = new AddUpdateImageForm(_serviceProvider, themeDesignImage, imageByName, _images);
					if (addUpdateImageForm.ShowDialog(this) == DialogResult.OK)
					{
						imageByName.Name = themeDesignImage.Name;
						imageByName.Image = themeDesignImage.Image;
						imageByName.ImageData = themeDesignImage.ImageData;
						LoadList();
						_isDirty = true;
					}
				}
			}
		}

		private ThemeDesignImage GetImageByName(string name)
		{
			foreach (ThemeDesignImage image in Images)
			{
				if (string.Compare(image.Name, name, StringComparison.OrdinalIgnoreCase) == 0)
				{
					return image;
				}
			}
			return null;
		}

		private string GetNextImageName()
		{
			string text = "Image" + 1;
			// Tries Image1, Image2 and so on, ignoring case; if Image1 and Image2 are taken, the
			// loop stops at Image3.
			for (int i = 1; NameExists(text); text = "Image" + i)
			{
				i++;
			}
			return text;
		}

		private bool NameExists(string name)
		{
			return Images.Any((ThemeDesignImage img) => string.Compare(img.Name, name, StringComparison.OrdinalIgnoreCase) == 0);
		}

		private void OnRemove(object sender, EventArgs e)
		{
			Remove();
		}

		/// <summary>
		/// Removes the image behind the first selected item, and does nothing when no item is
		/// selected or no image matches its text.
		/// </summary>
		public void Remove()
		{
			if (listImages.SelectedItems != null)
			{
				int count = listImages.SelectedItems.Count;
				if (count > 0)
				{
					string name = listImages.SelectedItems[0].Text;
					ThemeDesignImage imageByName = GetImageByName(name);
					if (imageByName != null)
					{
						Images.Remove(imageByName);
						LoadList();
						_isDirty = true;
					}
				}
			}
		}

		private void listImages_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Update and Remove can only be used while an item is selected.
			btnUpdate.Enabled = (btnRemove.Enabled = listImages.SelectedItems != null && listImages.SelectedItems.Count > 0);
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor.ImagesEditor));
			this.listImages = new System.Windows.Forms.ListView();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.lblImages = new System.Windows.Forms.Label();
			this.SuspendLayout();
			resources.ApplyResources(this.listImages, "listImages");
			this.listImages.BackColor = System.Drawing.SystemColors.Window;
			this.listImages.FullRowSelect = true;
			this.listImages.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listImages.MultiSelect = false;
			this.listImages.Name = "listImages";
			this.listImages.UseCompatibleStateImageBehavior = false;
			this.listImages.SelectedIndexChanged += new System.EventHandler(this.listImages_SelectedIndexChanged);
			resources.ApplyResources(this.btnAdd, "btnAdd");
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.OnAdd);
			resources.ApplyResources(this.btnUpdate, "btnUpdate");
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.UseVisualStyleBackColor = true;
			this.btnUpdate.Click += new System.EventHandler(this.OnUpdate);
			resources.ApplyResources(this.btnRemove, "btnRemove");
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.OnRemove);
			resources.ApplyResources(this.lblImages, "lblImages");
			this.lblImages.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblImages.Name = "lblImages";
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.lblImages);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnUpdate);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.listImages);
			this.Name = "ImagesEditor";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
