/*
 * Defines a watermark annotation with print-on, zero-width-border defaults that renders its text
 * or image as a placeholder into a normal appearance stream. Text, TextFormat and Image live only
 * in fields, so changing them marks the appearance invalid rather than writing to the dictionary.
 * Matrix and the two translate values are stored in a FixedPrint sub-dictionary. That
 * sub-dictionary is created when a setter first needs it and is removed again when nothing but its
 * Type entry remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;
using System.Runtime.CompilerServices;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using System.Numerics;

namespace GrapeCity.Documents.Pdf.Annotations
{
    internal class WatermarkAnnotation : AnnotationBase
    {
        #region ctor

        /// <summary>
        /// Wraps an existing dictionary; the text, image and format fields still start empty
        /// because nothing here reads them from the dictionary.
        /// </summary>
        internal WatermarkAnnotation(IPdfDict d) : base(d)
        {
        }

        public WatermarkAnnotation()
            : base(PdfName.Std.Watermark)
        {
            BorderInfo.Width = 0;
            Flags |= AnnotationFlags.Print;

            // Mutates the TextFormat instance in place, so no appearance invalidation is triggered
            // here.
            TextFormat.Font = StandardFonts.Helvetica;
            TextFormat.FontSize = 9;
        }

        #endregion ctor

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) =>
            new WatermarkAnnotation();

        #region rendering

        internal override void ClearAppearance()
        {
            // The placeholder is drawn into a new form XObject sized to the annotation rectangle.
            // The old appearance dictionary is then cleared and the new form is installed as the
            // normal appearance.
            var formXObject = CreateFormXObjectForRect();
            formXObject.Graphics.DrawPlaceholder(formXObject.Bounds, Text, Image, TextFormat);
            ClearAppearanceDict();
            SetNormalAppearance(formXObject);
        }

        #endregion rendering        

        #region CustomData

        private const float Defaults_H = 0;
        private const float Defaults_V = 0;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private bool TryGetCustomDataDict(out IPdfDict customData) =>
            m_PdfObject.TryGet(PdfName.Std.FixedPrint, out customData);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private IPdfDict GetOrCreateCustomDataDict()
        {
            if (TryGetCustomDataDict(out var customData))
                return customData;

            // A new sub-dictionary starts with Type set to FixedPrint, which is why the cleanup
            // below treats a lone Type key as empty.
            customData = new PdfDict(PdfName.Std.Type, PdfName.Std.FixedPrint);
            m_PdfObject.Set(PdfName.Std.FixedPrint, customData);
            return customData;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private void RemoveEmptyCustomDataDict(IPdfDict customData)
        {
            // Drops the FixedPrint entry when it has no keys, or only its Type key. For example,
            // if a setter leaves just Type in it, the whole entry is removed.
            if (customData.Count() == 0 ||
                customData.Count() == 1 && customData.Dict.Keys.First() == PdfName.Std.Type)
            {
                m_PdfObject.Remove(PdfName.Std.FixedPrint);
            }
        }

        public string Text
        {
            get => m_Text;
            set
            {
                if (m_Text == value)
                    return;
                m_Text = value;
                InvalidateAppearance();
            }
        }
        private string m_Text;


        public TextFormat TextFormat
        {
            get => m_TextFormat;
            set
            {
                // Compared by reference, so editing properties of the current TextFormat object
                // does not invalidate the appearance; assigning a different object does.
                if (ReferenceEquals(m_TextFormat, value))
                    return;
                m_TextFormat = value;
                InvalidateAppearance();
            }
        }
        private TextFormat m_TextFormat = new TextFormat();


        public Drawing.IImage Image
        {
            get => m_Image;
            set
            {
                if (m_Image == value)
                    return;
                m_Image = value;
                InvalidateAppearance();
            }
        }
        private Drawing.IImage m_Image;


        public Matrix3x2 Matrix
        {
            // Without a FixedPrint sub-dictionary or a Matrix entry, the identity matrix is
            // returned.
            get => TryGetCustomDataDict(out var customData)
                ? customData.GetMatrix(PdfName.Std.Matrix, Matrix3x2.Identity)
                : Matrix3x2.Identity;
            set
            {
                if (Matrix == value)
                    return;
                // Unlike Text, TextFormat and Image, changing the matrix or the translate values
                // does not invalidate the appearance.
                var customData = GetOrCreateCustomDataDict();
                customData.SetMatrix(PdfName.Std.Matrix, value, Matrix3x2.Identity);
                RemoveEmptyCustomDataDict(customData);

            }
        }

        public float HorzTranslate
        {
            // Reads H from FixedPrint, defaulting to 0 when the sub-dictionary or the key is
            // missing.
            get => TryGetCustomDataDict(out var customData)
                ? customData.GetFloat(PdfName.Std.H, Defaults_H)
                : Defaults_H;
            set
            {
                if (HorzTranslate == value)
                    return;
                var customData = GetOrCreateCustomDataDict();
                customData.SetFloat(PdfName.Std.H, value, Defaults_H);
                RemoveEmptyCustomDataDict(customData);
            }
        }

        public float VertTranslate
        {
            // Reads V from FixedPrint, defaulting to 0 when the sub-dictionary or the key is
            // missing.
            get => TryGetCustomDataDict(out var customData)
                ? customData.GetFloat(PdfName.Std.V, Defaults_V)
                : Defaults_V;
            set
            {
                if (VertTranslate == value)
                    return;
                var customData = GetOrCreateCustomDataDict();
                customData.SetFloat(PdfName.Std.V, value, Defaults_V);
                RemoveEmptyCustomDataDict(customData);
            }
        }
        
        #endregion CustomData
    }
}
