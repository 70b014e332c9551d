/*
 * A cell value that holds a picture in a LocalImageMedia object, with alternate text kept by the
 * base class. An image is built from a file or a stream, or filled from an imported package part,
 * and written back out with SaveTo. As text it shows its alternate text or a localized name, and
 * as a calculation value it reports InvalidCellValue.
 */
using System;
using System.IO;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Localization;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.IO.Packaging;

namespace GrapeCity.CalcEngine
{
    sealed public class LocalImage : CellImage, IReadonlyPrimitiveValue, _ce
    {
        internal readonly LocalImageMedia uu = new LocalImageMedia();

        /// <summary>The picture (<see cref="uu"/>) under the name RichData reads it.</summary>
        internal LocalImageMedia _e => uu;

        internal LocalImage(String? text = null) : base(text)
        {
        }

        /// <summary>Takes the picture from an imported rich value part.</summary>
        internal void m_c(PackagePart part)
        {
            uu.m_c(part);
        }

        [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "<Pending>")]
        internal static LocalImage? FromFile(String imageFileName)
        {
            // A missing file gives null rather than an exception.
            if (File.Exists(imageFileName))
            {
                using (var fileStream = File.OpenRead(imageFileName))
                {
                    var length = fileStream.Length;
                    // The whole file is copied into memory, so the image keeps its bytes after the
                    // using block closes the file.
                    var memoryStream = new MemoryStream((int)length);
                    fileStream.CopyTo(memoryStream);
                    return FromStream(memoryStream);
                }
            }
            else
                return null;
        }

        internal static LocalImage FromStream(Stream stream)
        {
            var sheetImage = new LocalImage();
            sheetImage.Data = stream;
            return sheetImage;
        }

        internal override LanguagePackage.ObjectType LocalizedObjectType
        {
            get { return LanguagePackage.ObjectType.LocalImage; }
        }

        new public Object? Data
        {
            get { return uu.qe; }
            // Any value that is not a Stream is stored as null.
            internal set { uu.qe = value as Stream; }
        }

        internal void SaveTo(PackagePart destPart)
        {
            uu._c(destPart);
        }

        override private protected Boolean IsRenderable
        {
            // Only an image whose picture has a stream can be rendered.
            get { return uu.qe != null; }
        }

        internal override CalcError GetError()
        {
            return CalcError.InvalidCellValue;
        }

        String IReadonlyPrimitiveValue.GetText(IEvaluationContext? ec, Boolean forExport)
        {
            var text = this.AlternateText;
            // Null or empty alternate text falls back to the language package's name for a local
            // image, or to an empty string when there is no evaluation context.
            if (String.IsNullOrEmpty(text))
            {
                if (ec is not null)
                {
                    var pkg = (LanguagePackage)ec.LanguagePackage!;
                    return pkg.GetDisplayText(LanguagePackage.ObjectType.LocalImage);
                }
                else
                    return String.Empty;
            }
            return text!;
        }

        private protected override Int32 CompareTo(Object? obj)
        {
            if (obj is LocalImage li)
            {
                // Images order by alternate text first, and equal texts are then ordered by their
                // picture streams.
                var result = String.Compare(AlternateText, li.AlternateText);
                if (result == 0)
                    return Utils.Compare(uu.qe, li.uu.qe);
                else
                    return result;
            }
            // Any object that is not a LocalImage, null included, sorts after this image.
            return -1;
        }

        void _ce._i()
        {
            // Sets qc on the picture back to zero.
            uu.qc = 0;
        }
    }
}
