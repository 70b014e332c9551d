using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the shapes of a range.
    /// </summary>
    public class ShapeCollection : ContentObjectCollection<Shape>
    {
        internal ShapeCollection(RangeBase range) : base(range) { }

        internal ShapeCollection(RangeBase range, Func<ContentSource<Shape>> source) : base(range, source) { }

        /// <summary>
        /// Adds a rectangle of the default size (100 by 100 points) at the end of the range.
        /// </summary>
        public Shape Add() => Insert(100, 100, null, GeometryType.Rectangle, InsertLocation.End);

        /// <summary>
        /// Adds a rectangle of the given size, with a text frame holding <paramref name="text"/>
        /// when it is not null.
        /// </summary>
        /// <param name="width">The width, in points.</param>
        /// <param name="height">The height, in points.</param>
        /// <param name="text">The text of the shape's text frame, or null for no text frame.</param>
        public Shape Add(float width, float height, string text = null) => Insert(width, height, text, GeometryType.Rectangle, InsertLocation.End);

        /// <summary>
        /// Adds a shape of the given size and geometry.
        /// </summary>
        /// <param name="width">The width, in points.</param>
        /// <param name="height">The height, in points.</param>
        /// <param name="type">The geometry.</param>
        public Shape Add(float width, float height, GeometryType type) => Insert(width, height, null, type, InsertLocation.End);

        /// <summary>
        /// Inserts a shape of the given size, text and geometry.
        /// </summary>
        /// <param name="width">The width, in points.</param>
        /// <param name="height">The height, in points.</param>
        /// <param name="text">The text of the shape's text frame, or null for no text frame.</param>
        /// <param name="type">The geometry.</param>
        /// <param name="location">Where to insert the shape, relative to the range.</param>
        public Shape Insert(float width, float height, string text, GeometryType type, InsertLocation location)
        {
            if (width < 0 || float.IsNaN(width))
                throw new ArgumentOutOfRangeException(nameof(width));
            if (height < 0 || float.IsNaN(height))
                throw new ArgumentOutOfRangeException(nameof(height));
            var shape = Insert4(new Shape(Range.OwnerBody), location);
            shape.Copying = true;
            shape.Size.Width.Value = width;
            shape.Size.Height.Value = height;
            shape.GeometryType = type;
            shape.Copying = false;
            if (text != null)
                shape.AddTextFrame(text);
            return shape;
        }

        internal bool TryInsert(InsertLocation location, out Exception e)
        {
            return TryInsert(new Shape(Range.OwnerBody), location, out e);
        }
    }

    /// <summary>
    /// Represents the pictures of a range.
    /// </summary>
    public class PictureCollection : ContentObjectCollection<Picture>
    {
        internal PictureCollection(RangeBase range) : base(range) { }

        internal PictureCollection(RangeBase range, Func<ContentSource<Picture>> source) : base(range, source) { }

        /// <summary>
        /// Adds a picture without an image at the end of the range.
        /// </summary>
        public Picture Add() => Insert(InsertLocation.End);

        /// <summary>
        /// Adds a picture showing the image <paramref name="imageBytes"/> at its natural size.
        /// </summary>
        /// <param name="imageBytes">The image bytes.</param>
        /// <param name="contentType">The content type, for example "image/png".</param>
        public Picture Add(byte[] imageBytes, string contentType) => Insert(imageBytes, contentType, float.NaN, float.NaN, InsertLocation.End);

        /// <summary>
        /// Adds a picture showing the image <paramref name="imageBytes"/> at the given size.
        /// </summary>
        /// <param name="imageBytes">The image bytes.</param>
        /// <param name="contentType">The content type, for example "image/png".</param>
        /// <param name="width">The width, in points.</param>
        /// <param name="height">The height, in points.</param>
        public Picture Add(byte[] imageBytes, string contentType, float width, float height) => Insert(imageBytes, contentType, width, height, InsertLocation.End);

        /// <summary>
        /// Adds a picture showing <paramref name="image"/>.
        /// </summary>
        /// <param name="image">The image.</param>
        internal Picture Add(GrapeCity.Documents.Drawing.Image image)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));
            var picture = Insert(InsertLocation.End);
            picture.ImageData.SetImage(image);
            SetNaturalSize(picture);
            return picture;
        }

        /// <summary>
        /// Inserts a picture without an image.
        /// </summary>
        /// <param name="location">Where to insert the picture, relative to the range.</param>
        public Picture Insert(InsertLocation location)
        {
            var picture = Insert4(new Picture(Range.OwnerBody), location);
            picture.Copying = true;
            picture.Size.Width.Value = ImageData.DefaultWidth * 72f / 96f;
            picture.Size.Height.Value = ImageData.DefaultHeight * 72f / 96f;
            picture.Copying = false;
            return picture;
        }

        /// <summary>
        /// Inserts a picture showing the image <paramref name="imageBytes"/>.
        /// </summary>
        /// <param name="imageBytes">The image bytes.</param>
        /// <param name="contentType">The content type, for example "image/png".</param>
        /// <param name="width">The width in points (NaN: the image's natural width).</param>
        /// <param name="height">The height in points (NaN: the image's natural height).</param>
        /// <param name="location">Where to insert the picture, relative to the range.</param>
        public Picture Insert(byte[] imageBytes, string contentType, float width, float height, InsertLocation location)
        {
            if (imageBytes == null)
                throw new ArgumentNullException(nameof(imageBytes));
            if (string.IsNullOrEmpty(contentType))
                throw new ArgumentNullException(nameof(contentType));
            var picture = Insert(location);
            picture.ImageData.SetImage(imageBytes, contentType);
            if (float.IsNaN(width) || float.IsNaN(height))
            {
                SetNaturalSize(picture);
                if (!float.IsNaN(width))
                    picture.Size.Width.Value = width;
                if (!float.IsNaN(height))
                    picture.Size.Height.Value = height;
            }
            else
            {
                picture.Size.Width.Value = width;
                picture.Size.Height.Value = height;
            }
            return picture;
        }

        private static void SetNaturalSize(Picture picture)
        {
            if (ImageHeader.TryGetSizeInPoints(picture.ImageData.ImageBytes, out float w, out float h))
            {
                picture.Size.Width.Value = w;
                picture.Size.Height.Value = h;
            }
        }

        internal bool TryInsert(InsertLocation location, out Exception e)
        {
            return TryInsert(new Picture(Range.OwnerBody), location, out e);
        }
    }
}
