/*
 * Gives each distinct image one stable index in two parallel ImageLists: Images is what the tree
 * displays and may be overwritten with recolored versions, while SourceImages keeps the originals
 * at the same positions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ReportExplorer
{
    internal class IndexedImageList : IDisposable
    {
        private ImageList _imageList = new ImageList();
        private ImageList _sourceImageList = new ImageList();
        private readonly IList<Image> _index = new List<Image>();

        public void Dispose()
        {
            _imageList?.Dispose();
            _sourceImageList?.Dispose();
            _imageList = null;
            _sourceImageList = null;

            if (_index.Count > 0)
            {
                _index.Clear();
            }
        }

        /// <summary>
        /// An image already in the index returns its existing position. Otherwise it is appended to
        /// all three lists, keeping them aligned, and its new index is Count - 1; for example, a
        /// third distinct image gets index 2.
        /// </summary>
        public int FindOrAddImage(Image image)
        {
            if (image == null)
            {
                throw new ArgumentNullException();
            }

            var index = _index.IndexOf(image);
            if (index == -1)
            {
                _imageList.Images.Add(image);
                _sourceImageList.Images.Add(image);
                _index.Add(image);
                return _index.Count - 1;
            }

            return index;
        }

        public ImageList Images
        {
            get { return _imageList; }
        }

        public ImageList SourceImages
        {
            get { return _sourceImageList; }
        }

        /// <summary>
        /// The setter replaces only the displayed image, so the original in SourceImages stays
        /// available for later recoloring.
        /// </summary>
        public Image this[int index]
        {
            get { return _imageList.Images[index]; }
            set { _imageList.Images[index] = value; }
        }

        public Image this[string key]
        {
            get { return Images.Images[key]; }
            set { this[Images.Images.IndexOfKey(key)] = value; }
        }
    }
}
