/*
 * Exposes the editable settings of a map marker image to the designer. The constructor registers
 * one property descriptor for each of five image settings and keeps each descriptor in a public
 * field for callers. MIME type and value get custom type converters, and value also carries an
 * expression editor attribute.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using System.ComponentModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal class MapMarkerImageDesigner : ItemDesignerBase
    {
        public readonly MapMarkerImage Image;
        public readonly PropertyDescriptor MimeTypeProperty;
        public readonly PropertyDescriptor ResizeModeProperty;
        public readonly PropertyDescriptor SourceProperty;
        public readonly PropertyDescriptor TransparentColorProperty;
        public readonly PropertyDescriptor ValueProperty;

        public MapMarkerImageDesigner(MapMarkerImage image)
        {
            // Keeps the wrapped model object, so callers can reach the image that these
            // descriptors edit.
            Image = image;
            MimeTypeProperty = this.AddProperty(image, m => m.MIMEType,
                new TypeConverterAttribute(typeof(MimeTypeExpressionInfoConverter)));
            ResizeModeProperty = this.AddProperty(image, m => m.ResizeMode);
            SourceProperty = this.AddProperty(image, m => m.Source);
            TransparentColorProperty = this.AddProperty(image, m => m.TransparentColor);
            ValueProperty = this.AddProperty(image, m => m.Value,
                Attributes.Get<TypeConverterAttribute>(typeof(MarkerImageValueExpressionInfoConverter)),
                Attributes.Get<EditorAttribute>(typeof(ExpressionEditor)));
        }
    }
}
