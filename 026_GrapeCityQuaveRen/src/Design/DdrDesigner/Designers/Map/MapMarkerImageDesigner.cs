/*
 * Exposes the five editable settings of a map marker image as property descriptors, each bound to
 * the wrapped MapMarkerImage. The descriptors are kept in public fields, and MarkerDesigner reads
 * this designer's properties by name to merge them into its own list or remove them again.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors.ImageValueEditors;
using GrapeCity.QuaveRen.PageReportModel;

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
            Image = image;
            // Only the MIME type and the value get custom type converters, and only the value also
            // gets a custom editor; resize mode, source and transparent color use default
            // handling.
            MimeTypeProperty = this.AddProperty(image, m => m.MIMEType, new TypeConverterAttribute(typeof(MimeTypeExpressionInfoConverter)));
            ResizeModeProperty = this.AddProperty(image, m => m.ResizeMode);
            SourceProperty = this.AddProperty(image, m => m.Source);
            TransparentColorProperty = this.AddProperty(image, m => m.TransparentColor);
            ValueProperty = this.AddProperty(image, m => m.Value, Attributes.Get<TypeConverterAttribute>(typeof(MarkerImageValueExpressionInfoConverter)), Attributes.Get<EditorAttribute>(typeof(MapMarkerImageValueTypeEditor)));
        }
    }
}
