/*
 * Keeps a document's picture bullets in insertion order. Each bullet added through Add gets an id
 * that is not already in use, while AppendBullet adds a bullet as it is, with no id check.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Word
{
    public class PictureBulletCollection : IReadOnlyList<PictureBullet>
    {
        private DocumentBase _document;
        private List<PictureBullet> _list;

        internal PictureBulletCollection(DocumentBase doc)
        {
            _document = doc;
            _list = new List<PictureBullet>();
        }

        /// <summary>
        /// A copy of <paramref name="source"/>'s bullets for <paramref name="doc"/>.
        /// </summary>
        internal PictureBulletCollection(DocumentBase doc, PictureBulletCollection source)
            : this(doc)
        {
            // Each bullet is copied for the new document and keeps its id.
            foreach (var bullet in source._list)
                _list.Add(new PictureBullet(doc, bullet));
        }

        public PictureBullet this[int index] => _list[index];

        public int Count => _list.Count;

        public PictureBullet GetById(int id)
        {
            // Returns null when no bullet has that id.
            return _list.FirstOrDefault(x => x.Id == id);
        }

        public PictureBullet Add(byte[] imageBytes, string contentType)
        {
            // The id starts at the count and moves up past taken ids. For example, with ids 0 and
            // 2 and a count of 2, id 2 is taken, so the new bullet gets 3.
            var id = _list.Count; 
            var pictureBullet = new PictureBullet(_document);
            pictureBullet.ImageData.SetImage(imageBytes, contentType);
            while (_list.Exists(x => x.Id == id))
            {
                id++;
            }
            pictureBullet.Id = id;
            _list.Add(pictureBullet);
            return pictureBullet;
        }

        IEnumerator<PictureBullet> IEnumerable<PictureBullet>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        internal void AppendBullet(PictureBullet item)
        {
            _list.Add(item);
        }
    }
}
