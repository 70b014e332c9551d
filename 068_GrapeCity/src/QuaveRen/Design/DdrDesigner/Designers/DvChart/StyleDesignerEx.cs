/*
 * Builds a style designer limited to a chosen set of style properties, showing font and padding as
 * expandable sub-designers rather than flat properties.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using System;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class StyleDesignerEx : ItemDesignerBase<Style>
    {
        public StyleDesignerEx(Style style, Styles[] styleProperties) : base(style)
        {
            // Font and Padding are taken out of the list passed to StyleDesigner so they don't
            // appear twice. A null list stays null, and below, null means both are shown.
            GrabProperties(new StyleDesigner(style, styleProperties?.Where(x => x != Styles.Font && x != Styles.Padding).ToArray(), false));

            // Each sub-designer is created only when its property is requested; otherwise Font or
            // Padding stays null.
            if (styleProperties == null || styleProperties.Contains(Styles.Font))
            {
                Font = new FontDesigner(style);
                this.AddProperty(x => x.Font, Categories.Appearance, new DefaultValueAttribute(FontDesigner.DefaultFont), new TypeConverterAttribute(typeof(FontItemDesignerConverter)), new EditorAttribute(typeof(Tools.SubItemFontUITypeEditor), typeof(System.Drawing.Design.UITypeEditor)));
            }

            if (styleProperties == null || styleProperties.Contains(Styles.Padding))
            {
                Padding = new PaddingDesigner(style);
                this.AddProperty(x => x.Padding, Categories.Appearance, new DefaultValueAttribute(PaddingDesigner.DefaultPadding), new TypeConverterAttribute(typeof(PaddingItemDesignerConverter)));
            }
        }

        public FontDesigner Font { get; set; }

        public PaddingDesigner Padding { get; set; }
    }
}
