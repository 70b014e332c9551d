/*
 * Manages the image shown in a page-setup or header/footer section, held as a VmlShape whose id
 * ties it to that section. The constructors look up an existing shape by id among the graphic VML
 * drawings. The Filename setter and SetGraphicStream replace the shape with a new one, register it
 * in the page setup's shape groups and size it from the image, while a blank name or a null stream
 * removes it. Width and Height keep the stored aspect ratio when LockAspectRatio is set, and the
 * size and lock members throw InvalidOperationException while no shape exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    /// <inheritdoc cref="GrapeCity.Documents.Excel.IGraphic"/>
    internal class PictureGraphic : IGraphic
    {
        readonly string _id;
        readonly IWorksheet2 _book;
        readonly IPageSetup _pageSetup;
        /// <summary>
        /// Only one of _pageSetup and _headerFooter is set, depending on which constructor was
        /// used.
        /// </summary>
        readonly IHeaderFooter _headerFooter;
        VmlShape _graphic;
        /// <summary>
        /// Width divided by height, taken from a found shape, from a new image's size, or from the
        /// current size when the lock is turned on.
        /// </summary>
        double _aspectRatio;

        public PictureGraphic(string id, IWorksheet2 book, IPageSetup pageSetup)
        {
            _id = id;
            _book = book;
            _pageSetup = pageSetup;
            // When no shape has this id, _graphic stays null and the ratio stays 0.
            _graphic = FindGraphicObject(id);
            if (_graphic != null)
                _aspectRatio = _graphic.Style.Width.Value / _graphic.Style.Height.Value;
        }

        public PictureGraphic(string id, IWorksheet2 book, IHeaderFooter headerFooter)
        {
            _id = id;
            _book = book;
            _headerFooter = headerFooter;
            _graphic = FindGraphicObject(id);
            if (_graphic != null)
                _aspectRatio = _graphic.Style.Width.Value / _graphic.Style.Height.Value;
        }

        /// <inheritdoc cref="GrapeCity.Documents.Excel.IGraphic.Width"/>
        public double Width
        {
            get
            {
                CheckNullDrawingObejctForPictureODFormat();
                return _graphic.Style.Width.Value;
            }
            set
            {
                CheckNullDrawingObejctForPictureODFormat();
                if (value <= 0)
                {
                    throw new Exception(ResourceStrings.ExceptionNegativeArgument2);
                }

                if (LockAspectRatio)
                {
                    // Example: with a ratio of 2, setting Width to 300 sets Height to 150 before
                    // the width is stored.
                    _graphic.Style.Height.Value = value / _aspectRatio;
                }

                _graphic.Style.Width.Value = value;
            }
        }

        /// <inheritdoc cref="GrapeCity.Documents.Excel.IGraphic.Height"/>
        public double Height
        {
            get
            {
                CheckNullDrawingObejctForPictureODFormat();
                return _graphic.Style.Height.Value;
            }
            set
            {
                CheckNullDrawingObejctForPictureODFormat();
                if (value <= 0)
                {
                    throw new Exception(ResourceStrings.ExceptionNegativeArgument2);
                }

                if (LockAspectRatio)
                {
                    // Example: with a ratio of 2, setting Height to 100 sets Width to 200.
                    _graphic.Style.Width.Value = value * _aspectRatio;
                }

                _graphic.Style.Height.Value = value;
            }
        }

        /// <inheritdoc cref="GrapeCity.Documents.Excel.IGraphic.Filename"/>
        public string Filename
        {
            get
            {
                return _graphic.ImagePath;
            }
            set
            {
                // A non-blank value must name an existing file or directory; a blank value removes
                // the picture instead.
                if (!(string.IsNullOrWhiteSpace(value)) && !(IsDirectoryOrFile(value)))
                {
                    throw new FileNotFoundException();
                }

                if(!string.IsNullOrWhiteSpace(value))
                {
                    // The image type comes from the extension; a missing or unknown extension, or
                    // .jpg, makes CheckImageType throw before any shape is created.
                    var imageType = GetImageTypeForExtension(value);
                    CheckImageType(imageType);
                    // A fresh shape with this section's id replaces the current one, and
                    // registering it drops any older shape with the same id.
                    _graphic = CreateVmlDrawingSpShape();
                    _graphic.ImagePath = value;

                    SetGraphicAttributesValue(imageType.Value);

                    // The picture size and aspect ratio are taken from the image file.
                    var sizeDic = _book.GetImageSize(_graphic.ImagePath);
                    SetGraphicSize(sizeDic.Item1, sizeDic.Item2);

                }
                else
                {
                    RemoveGraphicObject();
                }

            }
        }

        /// <inheritdoc cref="GrapeCity.Documents.Excel.IGraphic.LockAspectRatio"/>
        public bool LockAspectRatio
        {
            get
            {
                CheckNullDrawingObejctForPictureODFormat();
                return _graphic.Anchor.AllowResize;
            }
            set
            {
                CheckNullDrawingObejctForPictureODFormat();
                _graphic.Anchor.AllowResize = value;
                // Turning the lock on recaptures the ratio from the current size, so later resizes
                // keep those proportions.
                if(value)
                    _aspectRatio = _graphic.Style.Width.Value/_graphic.Style.Height.Value;
            }
        }

        /// <inheritdoc cref="GrapeCity.Documents.Excel.IGraphic.SetGraphicStream"/>
        public void SetGraphicStream(Stream bitmap, ImageType type)
        {
            if (bitmap != null)
            {
                CheckImageType(type);
                _graphic = CreateVmlDrawingSpShape();
                _graphic.ImageStream = bitmap;

                SetGraphicAttributesValue(type);

                // The size is read from the stream.
                var sizeDic = _book.GetImageSizeFromStream(_graphic.ImageStream);
                SetGraphicSize(sizeDic.Item1, sizeDic.Item2);
            }
            else
            {
                RemoveGraphicObject();
            }
        }

        /// <summary>
        /// Stores the ratio first, for example 4/3 for 640 by 480, and then writes both sizes.
        /// </summary>
        void SetGraphicSize(double width, double height)
        {
            _aspectRatio = width / height;
            _graphic.Style.Width.Value = width;
            _graphic.Style.Height.Value = height;
        }

        void SetGraphicAttributesValue(ImageType type)
        {
            _graphic.ImageData.picture.Format = GetImageDataRelId(type);
            _graphic.Style.MarginLeft.Value = 0;
            _graphic.Style.MarginTop.Value = 0;

            // In every graphic VML drawing, shapes with this id are removed and the new shape is
            // added; if no such drawing exists, a new one is created holding only this shape.
            var isVmlExist = false;
            if (_book.PageSetup.Picture.Format.ShapeGroups.Count > 0)
            {
                foreach (VmlDrawing3 vmlDrawing in _book.PageSetup.Picture.Format.ShapeGroups)
                {
                    if(vmlDrawing.DrawingKind == VmlDrawingKind.GraphicVmlDrawing)
                    {
                        isVmlExist = true;
                        // Counting down keeps RemoveAt from skipping the shape that follows a
                        // removed one.
                        for (int i = vmlDrawing.Shapes.Count - 1; i >= 0; i--)
                        {
                            if (vmlDrawing.Shapes[i].Id ==_graphic.Id)
                            {
                                vmlDrawing.Shapes.RemoveAt(i);
                            }
                        }
                        vmlDrawing.Shapes.Add(_graphic);
                    }
                }
            }

            if (!isVmlExist)
            {
                VmlDrawing3 vmlDrawing = new VmlDrawing3();
                vmlDrawing.DrawingKind = VmlDrawingKind.GraphicVmlDrawing;
                vmlDrawing.Shapes.Add(_graphic);
                _book.PageSetup.Picture.Format.ShapeGroups.Add(vmlDrawing);
            }

        }

        VmlShape CreateVmlDrawingSpShape()
        {
            return new VmlShape()
            {
                Id = _id,
                ShapeKind = VmlDrawingKind.GraphicVmlDrawing
            };
        }

        /// <summary>
        /// Types not listed fall back to png.
        /// </summary>
        ImageFileFormat GetImageDataRelId(ImageType type)
        {
            switch (type)
            {
                case ImageType.PNG:
                    return ImageFileFormat.png;
                case ImageType.JPG:
                    return ImageFileFormat.jpg;
                case ImageType.JPEG:
                    return ImageFileFormat.jpeg;
                case ImageType.EMF:
                    return ImageFileFormat.emf;
                default:
                    return ImageFileFormat.png;
            }
        }

        /// <summary>
        /// A null type means the extension was not recognised; JPG is refused, while JPEG passes.
        /// </summary>
        void CheckImageType(ImageType? type)
        {
            if (!(type.HasValue))
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Unable to determine file extension!"));
            }
            else if (type == ImageType.JPG)
            {
                throw new Exception(ResourceStrings.ExceptionPageSetupImageTypeNotSupport2);
            }
        }

        ImageType? GetImageTypeForExtension(string filename)
        {
            // The extension match ignores case, so .PNG and .png are treated alike.
            string extension = Path.GetExtension(filename);
            if (string.IsNullOrEmpty(extension))
            { return null; }

            switch (extension.ToLowerInvariant())
            {
                case ".emf":
                    return ImageType.EMF;
                case ".jpg":
                    return ImageType.JPG;
                case ".jpeg":
                    return ImageType.JPEG;
                case ".png":
                    return ImageType.PNG;
                default:
                    return null;
            }
        }

        void CheckNullDrawingObejctForPictureODFormat()
        {
            if (_graphic == null)
                throw new InvalidOperationException();
        }

        VmlShape FindGraphicObject(string id)
        {
            // Returns the first graphic shape whose id equals the given one, or null.
            List<VmlShape> vmlSpShapes = _book.PageSetup.Picture.Format.GetShapes(VmlDrawingKind.GraphicVmlDrawing);
            if (vmlSpShapes.Count > 0)
            {
                foreach (VmlShape sp in vmlSpShapes)
                {
                    if (sp.Id == id)
                       return sp;
                }
            }
            return default;
        }

        void RemoveGraphicObject()
        {
            // Removes the shapes with this id from the page setup and drops the current shape, so
            // the size members throw until a new image is set.
            _book.PageSetup.Picture.Format.RemoveShapes(VmlDrawingKind.GraphicVmlDrawing, _id);
            _graphic = null;
        }

        bool IsDirectoryOrFile(string val)
        {
            return Directory.Exists(val) || System.IO.File.Exists(val);
        }

        /// <summary>
        /// The current shape, or null when none is set.
        /// </summary>
        public VmlShape Shape =>
            _graphic;
    }
}
