/*
 * Lets the user manage a theme's image collection. Each image is shown as a square thumbnail in a
 * list, and buttons add, update or remove images. Setting Images rebuilds the list through
 * LoadList, which first re-adds every image to the collection and then draws fresh thumbnails.
 * Each successful edit changes the collection, reloads the list and sets a dirty flag; the owning
 * editor reads that flag and resets it. The selected image is found by its list item text,
 * compared without case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Themes = GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;
using System.Reflection;
using GrapeCity.QuaveRen.Viewer.Win.Properties;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls.ThemeEditor
{
	[Obfuscation(Feature = "renaming", Exclude = true)]
	internal sealed class ImagesEditor : UserControl
	{
		private Themes.Images _images = null;
		/// <summary>
		/// The edge length, in pixels, of both the ImageList cells and the generated thumbnails.
		/// </summary>
		private const int ThumbmailSize = 100;
		private Color _thumbnailBorderColor;
		/// <summary>
		/// Set by each successful add, update or remove. Assigning Images does not set it, and only
		/// ResetIsDirtyState clears it.
		/// </summary>
		private bool _isDirty = false;

		[Browsable(false)]
		internal Themes.Images Images
		{
			get { return _images; }
			set
			{
				_images = value;
				LoadList();
			}
		}

		public bool IsDirty
		{
			get { return this._isDirty; }
		}

		public void ResetIsDirtyState()
		{
			this._isDirty = false;
		}

		public ImagesEditor()
		{
			InitializeComponent();

			ImageList imgs = new ImageList();
			imgs.ImageSize = new Size(ThumbmailSize, ThumbmailSize);
			imgs.ColorDepth = ColorDepth.Depth32Bit;
			// White pixels in the thumbnails are drawn as transparent.
			imgs.TransparentColor = Color.White;

			listImages.LargeImageList = imgs;
			// Loads an empty collection. The border color is not yet set at this point, but no
			// thumbnails are drawn.
			Images = new Themes.Images();
			_thumbnailBorderColor = NativeMethods.ActiveBorderColor;
		}

		/// <summary>
		/// The items are first copied to a temporary list, because the collection cannot be changed
		/// while it is being enumerated. Then the collection is cleared and the same instances are
		/// added back in the same order.
		/// </summary>
		private void ReloadImages()
		{
			IEnumerator enResList = Images.GetEnumerator();
			List<Themes.Image> items = new List<Themes.Image>();

			while (enResList.MoveNext())
			{
				Themes.Image image = enResList.Current as Themes.Image;
				items.Add(image);
			}

			//clear the list of resources
			Images.Clear();

			//reload all the items
			foreach (Themes.Image image in items)
			{
				Images.Add(image);
			}
		}

		private void LoadList()
		{
			ReloadImages();

			listImages.Items.Clear();
			listImages.LargeImageList.Images.Clear();
			foreach (Themes.Image image in Images)
			{
				// The stream and the decoded image are released once the thumbnail is built; only
				// the thumbnail goes into the image list.
				using (MemoryStream memStrm = new MemoryStream(image.ImageData))
				{
					using (Image img = Image.FromStream(memStrm))
					{
						Image thumbnail = NativeMethods.GetImageThumbnail(img, ThumbmailSize, ThumbmailSize, _thumbnailBorderColor, System.Windows.Forms.VisualStyles.VerticalAlignment.Center);
						listImages.LargeImageList.Images.Add(thumbnail);
					}
                }
				
				listImages.Items.Add(image.Name);
				// Links the new list item to the thumbnail just added, so item i shows image i.
				// Both lists are cleared together above so that their indices stay aligned.
				listImages.Items[listImages.Items.Count - 1].ImageIndex = listImages.LargeImageList.Images.Count - 1;
			}
		}

		private void OnAdd(object sender, EventArgs e)
		{
			Themes.Image img = new Themes.Image();
			img.Name = GetNextImageName();
			AddUpdateImageForm form = new AddUpdateImageForm(img, null, this._images);
			// The new image joins the collection only on OK. Cancel leaves the collection and the
			// dirty flag untouched.
			if (form.ShowDialog(this) == DialogResult.OK)
			{
				Images.Add(img);
				LoadList();
				this._isDirty = true;
			}
		}

		private void OnUpdate(object sender, EventArgs e)
		{
			if (listImages.SelectedItems != null && listImages.SelectedItems.Count > 0)
			{
				string resourceName = listImages.SelectedItems[0].Text;
				Themes.Image img = GetImageByName(resourceName);
				if (img != null)
				{
					// The dialog edits a copy with its own byte array, so Cancel leaves the stored
					// image unchanged. On OK, the fields are copied back onto the original
					// instance, so the collection keeps the same object.
					Themes.Image workingImg = CopyImage(img);
					AddUpdateImageForm form = new AddUpdateImageForm(workingImg, img, this._images);
					if (form.ShowDialog(this) == DialogResult.OK)
					{
						img.Name = workingImg.Name;
						img.MIMEType = workingImg.MIMEType;
						// The data is copied again so the stored image does not share its array
						// with the working copy.
						img.ImageData = CopyData(workingImg.ImageData);
						LoadList();
						this._isDirty = true;
					}
				}
			}
		}
		private static Themes.Image CopyImage(Themes.Image image)
		{
			Themes.Image newImage = new Themes.Image();
			newImage.Name = image.Name;
			newImage.MIMEType = image.MIMEType;
			newImage.ImageData = CopyData(image.ImageData);
			return newImage;
		}

		/// <summary>
		/// Returns a new array with the same bytes. A null array makes the Write call throw.
		/// </summary>
		private static byte[] CopyData(byte[] data)
		{
			using (System.IO.MemoryStream mem = new System.IO.MemoryStream())
			{
				mem.Write(data, 0, data.Length);
				return mem.ToArray();
			}
		}

		private Themes.Image GetImageByName(string name)
		{
			foreach (Themes.Image image in Images)
			{
				// Case-insensitive and first match wins; for example, "logo" finds an image named
				// "Logo".
				if (string.Compare(image.Name, name, true) == 0)
				{
					return image;
				}
			}
			return null;

		}

		/// <summary>
		/// Tries Image1, Image2 and so on until a name is free. With Image1 and Image2 taken, it
		/// returns "Image3". "image1" also counts as taken, because NameExists ignores case.
		/// </summary>
		private string GetNextImageName()
		{
			int index = 1;
			string name = "Image" + index.ToString();
			while (this.NameExists(name))
			{
				index++;
				name = "Image" + index.ToString();
			}

			return name;
		}

		private bool NameExists(string name)
		{
			foreach (Themes.Image image in Images)
			{
				if (string.Compare(image.Name, name, true) == 0)
				{
					return true;//it exists
				}
			}
			return false;
		}

		private void OnRemove(object sender, EventArgs e)
		{
			Remove();
		}

		/// <summary>
		/// Acts only on the first selected item. The list has MultiSelect turned off.
		/// </summary>
		public void Remove()
		{
			if (listImages.SelectedItems != null && listImages.SelectedItems.Count > 0)
			{
				string resourceName = listImages.SelectedItems[0].Text;
				Themes.Image img = GetImageByName(resourceName);
				if (img != null)
				{
					Images.Remove(img);
					LoadList();
					this._isDirty = true;
				}
			}
		}

		private void listImages_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Update and Remove are enabled only while an item is selected.
			btnUpdate.Enabled = btnRemove.Enabled = (listImages.SelectedItems != null && listImages.SelectedItems.Count > 0);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{ 
				components.Dispose();
			}
			base.Dispose (disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() 
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImagesEditor));
			this.listImages = new System.Windows.Forms.ListView();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.lblImages = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// listImages
			// 
			resources.ApplyResources(this.listImages, "listImages");
			this.listImages.BackColor = System.Drawing.SystemColors.Window;
			this.listImages.FullRowSelect = true;
			this.listImages.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.listImages.MultiSelect = false;
			this.listImages.Name = "listImages";
			this.listImages.UseCompatibleStateImageBehavior = false;
			this.listImages.SelectedIndexChanged += new System.EventHandler(this.listImages_SelectedIndexChanged);
			// 
			// btnAdd
			// 
			resources.ApplyResources(this.btnAdd, "btnAdd");
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.OnAdd);
			// 
			// btnUpdate
			// 
			resources.ApplyResources(this.btnUpdate, "btnUpdate");
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.UseVisualStyleBackColor = true;
			this.btnUpdate.Click += new System.EventHandler(this.OnUpdate);
			// 
			// btnRemove
			// 
			resources.ApplyResources(this.btnRemove, "btnRemove");
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.OnRemove);
			// 
			// lblImages
			// 
			resources.ApplyResources(this.lblImages, "lblImages");
			this.lblImages.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.lblImages.Name = "lblImages";
			// 
			// ImagesEditor
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = Color.Transparent;
			this.Controls.Add(this.lblImages);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnUpdate);
			this.Controls.Add(this.btnAdd);
			this.Controls.Add(this.listImages);
			this.Name = "ImagesEditor";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion Component Designer generated code

		#region UI Elements
		private IContainer components;
		private ListView listImages;
		private Button btnAdd;
		private Button btnUpdate;
		private Button btnRemove;
		private Label lblImages;
        #endregion
    }
}
