using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Runtime.Serialization;

namespace C1.Win.SuperTooltip
{
	/// <summary>
	/// Represents a key-image pair.
	/// </summary>
	[TypeConverter(typeof(ImageEntryTypeConverter))]
    [Serializable()]
    public class ImageEntry : ICloneable, ISerializable
    {
        Image _image;
		string _key;

		/// <summary>
		/// The default entry constructor.
		/// </summary>
		/// <param name="key">The key associated with this image.</param>
		/// <param name="image">The source image.</param>
		public ImageEntry(string key, Image image)
        {
			_key = key;
			_image = image;
		}
		/// <summary>
		/// Parameterless constructor.
		/// </summary>
		public ImageEntry():this(String.Empty,null)
        {
		}

        /// <summary>
        /// Reads fields by name in any order; unknown names are ignored, and a missing name leaves
        /// that field null.
        /// </summary>
        protected ImageEntry(SerializationInfo info, StreamingContext context)
        {
            SerializationInfoEnumerator enumerator = info.GetEnumerator();
            while (enumerator.MoveNext())
            {
                SerializationEntry entry = enumerator.Current;
                switch (entry.Name)
                {
                    case "Key":
                        _key = (string)entry.Value;
                        break;
                    case "Image":
                        _image = (Image)entry.Value;
                        break;
              
                }
            }
        }

        /// <summary>
        /// Writes the same two names the serialization constructor looks for; renaming either
        /// breaks reading of stored data.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Key", _key);
            info.AddValue("Image", _image);
        }

        #region ICloneable Members

        object ICloneable.Clone()
        {
            // Makes a shallow copy: the clone shares the same Image object, so disposing one
            // disposes the other's image.
            return new ImageEntry(_key, _image);
        }

        #endregion

		/// <summary>
		/// Setting/Getting the key value.
		/// </summary>
		public string Key
		{
			get { return _key; }
			set { _key = value; }
		}
		/// <summary>
		/// Setting/Getting the image.
		/// </summary>
		public Image Image
		{
			get { return _image; }
			set { _image = value; }
        }

        #region ImageAddDialog

		/// <summary>
		/// Displays the file selection dialog box and creates <see cref="ImageEntry"/> objects
		/// associated with the selected file and sets the Key of the entry to the name of the file.
		/// </summary>
		/// <param name="multiSelect">Whether to allow multiple file selection.</param>
		/// <returns>ArrayList of the ImageEntry objects.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ArrayList NewEntries(bool multiSelect)
		{
			ArrayList entries = new ArrayList();
			using (OpenFileDialog fileDlg = new OpenFileDialog())
			{
				fileDlg.Filter = Strings.ImageFilter;
				// Placing the pattern list in the file name box makes the dialog show only
				// matching files at first, whatever filter is selected.
				fileDlg.FileName = "*.bmp;*.dib;*.ico;*.cur;*.gif;*.jpg;*.wmf;*.emf;*.png";
				fileDlg.Multiselect = multiSelect;

				if (fileDlg.ShowDialog() == DialogResult.OK)
				{
					// With multi-select off, FileNames holds only the single chosen file.
					foreach (string name in fileDlg.FileNames)
					{
						try
						{
							// Files that fail to load are skipped silently, so the result can have
							// fewer entries than files chosen, or none.
							Image image = Image.FromFile(name);
							ImageEntry entry = new ImageEntry();
							// The key is the file name with extension, so two files of the same
							// name from different folders get equal keys.
							entry.Key = System.IO.Path.GetFileName(name);
							entry.Image = image;
							entries.Add(entry);
						}
						catch { }
					}
				}
			}
			return entries;
		}
		/// <summary>
		/// Displays the file selection dialog box and creates returns and ImageEntry 
		/// object associated with the file and sets the Key of the entry to the name of the file.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static ImageEntry NewEntry()
		{
			ArrayList entries = NewEntries(false);
			// Returns null when the dialog is cancelled or the chosen file cannot be loaded.
			return entries.Count != 0 ? (ImageEntry)entries[0] : null;
		}

        #endregion
    }
}
