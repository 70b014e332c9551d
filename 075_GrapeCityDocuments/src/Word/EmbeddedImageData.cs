/*
 * Keeps an embedded image as a key into a shared, hash-keyed image store rather than as its own
 * bytes. Each SetImage overload turns its input into a byte array, hashes it with SHA-1 into a
 * Base64 key, adds a FormatDefinition under that key when the key is new, and then assigns
 * BytesHash. The BytesHash and SourceUri setters release the old key and retain the new one, so
 * store entries are reference-counted and dropped when their count falls below one. GetImageStore
 * picks the dictionary from the owning formatting source, the picture-bullet flag, the fill's
 * formatting level and the parent body type. ImageBytes and ContentType look the key up there and
 * give null when it is unset or absent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.IO;
using System.Security.Cryptography;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.Word
{
    public class EmbeddedImageData : FormattingBag
    {
        /// <summary>
        /// One hash instance shared by every object; ComputeBase64Hash locks on it because a single
        /// HashAlgorithm instance must not run ComputeHash on two threads at once.
        /// </summary>
        private protected static SHA1 _sha1;

        static EmbeddedImageData()
        {
            _sha1 = SHA1.Create();
        }

        #region constructor

        /// <summary>
        /// The picture-bullet flag is stored here because GetImageStore reads it to choose the
        /// bullet image store, so it must be in place before any image is set or read.
        /// </summary>
        internal EmbeddedImageData(IFormattingSource2 attachInfo, string rootKey, bool isPictureBullet) : base(attachInfo, rootKey)
        {
            IsPictureBullet = isPictureBullet;
        }

        /// <summary>
        /// clone
        /// </summary>
        /// <param name="attachInfo"></param>
        /// <param name="rootKey"></param>
        /// <param name="source"></param>
        internal EmbeddedImageData(IFormattingSource2 attachInfo, string rootKey, EmbeddedImageData source)
            : base(attachInfo, rootKey)
        {
            // Copies all of the source's formattings into the target source first, which brings
            // along the source's hash value without retaining a store entry for it.
            source.CopyFormattingsTo(attachInfo);

            // The copied hash is dropped so that SetImage assigns it again through the BytesHash
            // setter; otherwise the setter's equality check would return early and the entry would
            // not be retained for this object.
            RemoveDirectFormatting("BytesHash");
            if (source.BytesHash != null)
            {
                // Re-adds the bytes with the source's content type, read from the source's own
                // store. Identical bytes hash to the same key, so if this object's store already
                // holds that key, only its reference count rises.
                SetImage(source.ImageBytes, source.GetImageStore()[source.BytesHash].Description);
            }
            ;
            if (source.SourceUri != null)
            {
                // The copied URI is dropped so the SourceUri setter runs and retains the key for
                // this object.
                RemoveDirectFormatting("Source");
                // A new Uri is built from the original string so this object holds its own
                // instance, and RelativeOrAbsolute accepts either form of the stored text.
                SourceUri = new Uri(source.SourceUri.OriginalString, UriKind.RelativeOrAbsolute);
            }
        }

        #endregion


        #region public

        /// <summary>
        /// This property returns true, if this object has an image.
        /// </summary>
        public virtual bool HasImage => BytesHash != null;

        /// <summary>
        /// The gets raw byte array representing the image. 
        /// </summary>
        [Navigation]
        public byte[] ImageBytes
        {
            // Returns null both when no hash is set and when the hash is set but the current store
            // has no entry for it, since the store chosen by GetImageStore depends on this
            // object's owner.
            get
            {
                if (BytesHash == null)
                    return null;

                if (!GetImageStore().ContainsKey(BytesHash))
                    return null;
                return GetImageStore()[BytesHash].Data;
            }
        }

        /// <summary>
        /// Gets content type. (ex. image/png)
        /// </summary>
        [Navigation]
        public string ContentType
        {
            get
            {
                if (BytesHash == null)
                    return null;

                var dic = GetImageStore();

                if (!dic.ContainsKey(BytesHash))
                {
                    return null;
                }
                // SetImage records the content type as the entry's Description, so this reads back
                // the type given when the bytes were first stored under this hash.
                return dic[BytesHash].Description;
            }
        }

        /// <summary>
        /// Saves the current image to a file with the specified path
        /// </summary>
        /// <param name="fileName">The file path</param>
        public void Save(string fileName)
        {
            // FileMode.Create truncates an existing file, and the file is created even when there
            // is no image; Save(Stream) then writes nothing, leaving an empty file.
            using (var fileStream = File.Open(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                Save(fileStream);
            }
        }

        /// <summary>
        /// Saves the current image to a Stream
        /// </summary>
        /// <param name="stream">The output stream</param>
        public virtual void Save(Stream stream)
        {
            if (!HasImage)
                return;
            stream.Write(ImageBytes, 0, ImageBytes.Length);
        }

        /// <summary>
        /// Replaces the current image with an image from the specified uri, and
        /// sets the content type of the new image.
        /// </summary>
        /// <param name="uri">The uri to retrieve the image from</param>
        /// <param name="contentType">The new content type, ex. image/png</param>
        public virtual void SetImage(Uri uri, string contentType)
        {
            // Only file URIs are read, by loading the whole file at LocalPath; any other scheme
            // throws NotImplementedException.
            if (!uri.IsFile)
                throw new NotImplementedException(LocalizedMessages.FormatMessage(LocalizedMessages.Message042, null, null, nameof(SetImage)));

            SetImage(File.ReadAllBytes(uri.LocalPath), contentType);
        }

        /// <summary>
        /// Replaces the current image with an image from the specified stream, and
        /// sets the content type of the new image.
        /// </summary>
        /// <param name="stream">The stream to retrieve the image from</param>
        /// <param name="contentType">The new content type, ex. image/png</param>
        public void SetImage(Stream stream, string contentType)
        {
            using (var ms = new MemoryStream())
            {
                // Copies from the stream's current position to its end; the stream is not rewound,
                // unlike in the Image overload.
                stream.CopyTo(ms);
                SetImage(ms.ToArray(), contentType);
            }
        }

        /// <summary>
        /// Replaces the current image with the specified image, and
        /// sets the content type of the new image.
        /// </summary>
        /// <param name="bytes">A byte array containing the new image.</param>
        /// <param name="contentType">The new content type, ex. image/png</param>
        public virtual void SetImage(byte[] bytes, string contentType)
        {
            // A null or empty array clears the image: setting BytesHash to null releases the old
            // key. The content type is not checked on this path.
            if (bytes == null || bytes.Length == 0)
            {
                BytesHash = null;
                return;
            }

            if (string.IsNullOrWhiteSpace(contentType))
                throw new ArgumentException(
                    string.Format(LocalizedMessages.Message043, nameof(contentType)));

            // Identical bytes give the same key, so images are shared. If the key already exists,
            // the entry is kept as is, so a second SetImage with the same bytes but "image/jpeg"
            // instead of "image/png" keeps the first content type.
            var bh = ComputeBase64Hash(bytes);

            // The entry must exist before BytesHash is assigned, because RetainImage only
            // increments the count of an entry it finds and never creates one.
            if (!GetImageStore().ContainsKey(bh))
            {
                GetImageStore()[bh] = new FormatDefinition(bytes, null, contentType);
            }

            BytesHash = bh;
        }

        /// <summary>
        /// Sets an image from a <see cref="GrapeCity.Documents.Drawing.Image"/> source image.
        /// </summary>
        /// <param name="image">The <see cref="GrapeCity.Documents.Drawing.Image"/> source image.</param>
        public void SetImage(GrapeCity.Documents.Drawing.Image image)
        {
            // The encoded stream is rewound when it can seek, then copied whole. ToMimeType
            // supplies the content type and throws ArgumentException for any encoding it does not
            // list.
            using (var s = image.ToStream())
            using (var ms = new MemoryStream())
            {
                if (s.CanSeek)
                    s.Position = 0;
                s.CopyTo(ms);
                SetImage(ms.ToArray(), ToMimeType(image.Encoding));
            }
        }

        /// <summary>
        /// Gets the current image as raw byte array.
        /// </summary>
        /// <returns></returns>
        public virtual byte[] ToByteArray()
        {
            // ToArray makes a fresh array, so changes to the result do not reach the store.
            return !HasImage ? null : ImageBytes.ToArray();
        }

        /// <summary>
        /// Gets the current image as stream.
        /// </summary>
        /// <returns></returns>
        public virtual Stream ToStream()
        {
            // MemoryStream(byte[]) wraps the array returned by ImageBytes without copying it and
            // is writable, so writes through this stream land in that array.
            return !HasImage ? null : new MemoryStream(ImageBytes);
        }

        #endregion

        #region private

        internal Uri SourceUri
        {
            // Stored under the "Source" formatting key. Its string form is also used as a key in
            // the image store, so it takes part in the same reference counting as image hashes.
            get => this.GetPropertyFormatting<Uri>(null, "Source");
            set
            {
                // Values are compared by string form, so assigning an equal URI is a no-op and
                // does not count twice. The old key is released before the new one is retained.
                if (SourceUri?.ToString() == value?.ToString())
                    return;
                ReleaseImage(SourceUri?.ToString());
                RetainImage(value?.ToString());

                SetPropertyFormatting(value, "Source");
            }
        }
        internal virtual string BytesHash
        {
            // The Base64 hash key of the current image, or null when there is none. HasImage,
            // ImageBytes and ContentType are all derived from it.
            get => this.GetPropertyFormatting<string>(null);
            set
            {
                // The early return keeps reassignment of the same key from decrementing and then
                // incrementing its count, which could remove an entry whose count is 1.
                if (BytesHash == value)
                    return;

                ReleaseImage(BytesHash);
                RetainImage(value);

                SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// SHA-1 yields 20 bytes, which Base64 encodes as a 28-character string. The lock
        /// serialises hashing across all instances because _sha1 is static.
        /// </summary>
        internal static string ComputeBase64Hash(byte[] bytes)
        {
            lock (_sha1)
                return Convert.ToBase64String(_sha1.ComputeHash(bytes));
        }

        internal bool IsPictureBullet
        {
            get => this.GetPropertyFormatting(false);
            set => SetPropertyFormatting(value);
        }

        /// <summary>
        /// Checks run in a fixed order: a FormatScheme owner uses its fill definitions, then
        /// picture bullets use the list-template store, then a FillType formatting level above 1
        /// and below int.MaxValue uses the theme's fill definitions, and otherwise the parent body
        /// type decides. For example, level 2 selects the theme, while levels 0, 1 and int.MaxValue
        /// fall through to the body.
        /// </summary>
        internal IDictionary<string, FormatDefinition> GetImageStore()
        {
            if (Store is FormatScheme fs)
            {
                return fs.FillDefinitions;
            }

            if (IsPictureBullet)
            {
                return Store.Document.ListTemplates.ImageDataByName;
            }

            var rpr = Store.GetFormattingLevel(GetFormattingKey("FillType"));
            if (rpr > 1 && rpr != int.MaxValue)
            {
                return Store.Document.Document.Theme.FormatScheme.FillDefinitions;
            }

            // Reaching this line requires Store to be a ContentObject, because the cast is
            // unchecked.
            var parentBody = ((ContentObject)Store).ParentBody;
            switch (parentBody.Type)
            {
                case BodyType.Comment:
                    return Store.Document.CommentStore.StyleNodeForExtension;
                case BodyType.Footnote:
                case BodyType.FootnoteSeparator:
                case BodyType.FootnoteContinuationSeparator:
                case BodyType.FootnoteContinuationNotice:
                    return Store.Document.FootnoteStore.StyleSets;
                case BodyType.Endnote:
                case BodyType.EndnoteSeparator:
                case BodyType.EndnoteContinuationSeparator:
                case BodyType.EndnoteContinuationNotice:
                    return Store.Document.EndnoteStore.NamedParts;
                default:
                    return parentBody.NamedItemMap;
            }
        }

        /// <summary>
        /// Chooses a string map with the same owner, level and body-type rules as GetImageStore,
        /// except that it has no picture-bullet branch.
        /// </summary>
        internal IDictionary<string, string> GetContentTypeMap()
        {
            if (Store is FormatScheme fs)
            {
                return fs.FillNames;
            }

            var rpr = Store.GetFormattingLevel(GetFormattingKey("FillType"));
            if (rpr > 1 && rpr != int.MaxValue)
            {
                return Store.Document.Document.Theme.FormatScheme.FillNames;
            }

            var parentBody = ((ContentObject)Store).ParentBody;
            switch (parentBody.Type)
            {
                case BodyType.Comment:
                    return Store.Document.CommentStore.LatentStyleXmlString;
                case BodyType.Footnote:
                case BodyType.FootnoteSeparator:
                case BodyType.FootnoteContinuationSeparator:
                case BodyType.FootnoteContinuationNotice:
                    return Store.Document.FootnoteStore.Aliases;
                case BodyType.Endnote:
                case BodyType.EndnoteSeparator:
                case BodyType.EndnoteContinuationSeparator:
                case BodyType.EndnoteContinuationNotice:
                    return Store.Document.EndnoteStore.NameValues;
                default:
                    return parentBody.NamedValueMap;
            }
        }

        /// <summary>
        /// Maps the eight listed encodings to MIME strings; any other value throws
        /// ArgumentException.
        /// </summary>
        internal static string ToMimeType(ImageEncoding encoding)
        {
            switch (encoding)
            {
                case ImageEncoding.Bmp:
                    return "image/bmp";
                case ImageEncoding.Ico:
                    return "image/x-icon";
                case ImageEncoding.Gif:
                    return "image/gif";
                case ImageEncoding.Jpeg:
                    return "image/jpeg";
                case ImageEncoding.Jpeg2k:
                    return "image/jp2";
                case ImageEncoding.Png:
                    return "image/png";
                case ImageEncoding.Tiff:
                    return "image/tiff";
                case ImageEncoding.Webp:
                    return "image/webp";
                default:
                    throw new ArgumentException(nameof(encoding));
            }
        }

        /// <summary>
        /// A null key or a key missing from the store is ignored, and mandatory entries are never
        /// decremented or removed. Otherwise the count drops by one, and the entry is removed once
        /// it is below 1: a count of 2 becomes 1 and the entry stays, while 1 becomes 0 and the
        /// entry is removed.
        /// </summary>
        private protected void ReleaseImage(string key)
        {
            if (key == null) return;

            if (GetImageStore().ContainsKey(key))
            {
                var image = GetImageStore()[key];
                if (image.IsMandatory) return;

                image.ReferenceCount--;
                if (image.ReferenceCount < 1)
                {
                    GetImageStore().Remove(key);
                }
            }
        }

        /// <summary>
        /// Only increments an entry that already exists; a missing key is ignored rather than
        /// added.
        /// </summary>
        private protected void RetainImage(string key)
        {
            if (key == null) return;

            if (GetImageStore().ContainsKey(key))
            {
                GetImageStore()[key].ReferenceCount++;
            }

        }

        internal bool HasDirectPictureBullet => HasDirectPropertyFormatting("HasDirectIsPictureBullet");

        /// <summary>
        /// The picture-bullet flag counts only when it is set directly on both objects. When this
        /// object has no hash, the two are equal only if the other has none either; otherwise the
        /// hash, content type and full byte sequence must all match.
        /// </summary>
        protected bool Equals(EmbeddedImageData other)
        {
            if (HasDirectPictureBullet != other.HasDirectPictureBullet) return false;
            if (HasDirectPictureBullet)
            {
                if (!IsPictureBullet.Equals(other.IsPictureBullet)) return false;
            }

            if (BytesHash == null)
                return BytesHash == other.BytesHash;

            return BytesHash == other.BytesHash && ContentType == other.ContentType &&
                   ImageBytes.SequenceEqual(other.ImageBytes);
        }

        public override bool Equals(object obj)
        {
            if (obj is null) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((EmbeddedImageData)obj);
        }

        /// <summary>
        /// Combines the same values Equals compares, namely the directly set bullet flag and the
        /// hash, bytes and content type, so objects that are equal hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            var r = 0;
            if (HasDirectPictureBullet)
            {
                r = HashHelper.Combine(IsPictureBullet, r);
            }


            if (BytesHash != null)
            {
                r = HashHelper.Combine(r, BytesHash, ImageBytes, ContentType);
            }

            return r;
        }
    }
    #endregion
}
