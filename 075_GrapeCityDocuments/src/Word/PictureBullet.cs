/*
 * Stores a picture bullet's id, image and direct formatting, and acts as its own formatting
 * source. Entries live in a private dictionary that is created on first use and has no
 * inheritance, so a key is either set at level 0 or absent. Any write or removal of an entry drops
 * the cached PrimaryFormat and SecondaryFormat, except while IsCopying is set. The copy
 * constructor sets IsCopying so that the formats it clones survive the formatting copy that
 * follows.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    public class PictureBullet : IFormattingSource2
    {
        #region private

        private ImageData _imageData;
        private DocumentBase _document;
        private Dictionary<string, object> _formatting;

        #endregion

        internal PictureBullet(DocumentBase doc)
        {
            _document = doc;
        }

        internal PictureBullet(DocumentBase doc, PictureBullet fmt) : this(doc)
        {
            // Set before the formats are cloned and the entries copied. Without it, the
            // SetDirectFormatting calls made during the copy would null the cloned formats.
            IsCopying = true;
            Id = fmt.Id;
            IsLinked = fmt.IsLinked;
            PrimaryFormat = fmt.PrimaryFormat?.Clone();
            SecondaryFormat = fmt.SecondaryFormat?.Clone();
            ((IFormattingSource2)fmt).CopyDirectFormattingTo(this);
            // The image is rebuilt last, over this bullet as its formatting source, with an empty
            // root key.
            _imageData = new ImageData(this, string.Empty, fmt.ImageData);
            IsCopying = false;
        }

        [Navigation]
        public int Id { get; internal set; }

        public ImageData ImageData
        {
            get
            {
                if (_imageData == null)
                {
                    // Created on first read with an empty root key, so reading ImageData never
                    // returns null.
                    _imageData = new ImageData(this, string.Empty, true);
                }
                return _imageData;
            }
        }

        DocumentBase IFormattingSource2.Document => _document;

        Dictionary<string, object> IFormattingSource2.DirectFormatting
        {
            get
            {
                if (_formatting == null)
                {
                    _formatting = new Dictionary<string, object>();
                }
                return _formatting;
            }
        }

        bool IFormattingSource2.HasDirectFormatting(string key)
        {
            // With no entries, every key reports false. A null or empty key then counts any entry
            // as a match; any other key is wrapped and matched as a prefix of the stored keys.
            if (_formatting == null || _formatting.Count == 0)
            {
                return false;
            }
            if (string.IsNullOrEmpty(key))
            {
                return true;
            }
            key = FormattingBag.WrapKey(key);
            foreach (var x in _formatting.Keys)
            {
                if (x.StartsWith(key))
                {
                    return true;
                }
            }
            return false;
        }

        void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 o)
        {
            if (!((IFormattingSource2)this).HasDirectFormatting(null))
            {
                return;
            }
            var fmting = ((IFormattingSource2)this).DirectFormatting;
            var ofmting = o.DirectFormatting;
            foreach (var key in fmting.Keys)
            {
                FormattingBag.CopyFormattingEntry(fmting, ofmting, key);
            }
        }

        T IFormattingSource2.GetProperty<T>(string key, T defaultValue)
        {
            int indexer;
            return ((IFormattingSource2)this).GetProperty(key, defaultValue, out indexer);
        }

        T IFormattingSource2.GetProperty<T>(string key, T defaultValue, out int indexer)
        {
            // Level 0 means the key is set here, and int.MaxValue means it is not set. If the
            // stored value is of a type other than T, the cast throws.
            if (_formatting != null && _formatting.ContainsKey(key))
            {
                indexer = 0;
                return (T)_formatting[key];
            }
            indexer = int.MaxValue;
            return defaultValue;
        }

        Dictionary<string, object> IFormattingSource2.GetProperties(string root)
        {
            var dict = new Dictionary<string, object>();
            if (_formatting != null)
            {
                foreach (var key in _formatting.Keys)
                {
                    // Unlike HasDirectFormatting, the root is matched as given, without wrapping.
                    if (key.StartsWith(root))
                    {
                        dict[key] = _formatting[key];
                    }
                }
            }
            return dict;
        }

        void IFormattingSource2.SetDirectFormatting(string key, object v)
        {
            ((IFormattingSource2)this).DirectFormatting[key] = v;
            if (!IsCopying)
            {
                // Outside a copy, every change to the entries discards both formats.
                PrimaryFormat = SecondaryFormat = null;
            }
        }

        void IFormattingSource2.RemoveDirectFormatting(string key)
        {
            ((IFormattingSource2)this).DirectFormatting.Remove(key);
            if (!IsCopying)
            {
                PrimaryFormat = SecondaryFormat = null;
            }
        }

        int IFormattingSource2.GetFormattingLevel(string key)
        {
            if (_formatting != null && _formatting.ContainsKey(key))
            {
                return 0;
            }
            return int.MaxValue;
        }

        IFormattingSource2 IFormattingSource2.GetFormattingSource(string key)
        {
            // Returns this bullet only for keys it holds and null otherwise, which matches
            // GetFormattingLevel.
            if (_formatting == null || !_formatting.ContainsKey(key))
            {
                return null;
            }
            return this;
        }

        internal bool IsCopying { get; set; }

        internal bool IsLinked { get; set; }

        internal AdjustValueCollection PrimaryFormat { get; set; }

        internal AdjustValueCollection SecondaryFormat { get; set; }

    }
}
