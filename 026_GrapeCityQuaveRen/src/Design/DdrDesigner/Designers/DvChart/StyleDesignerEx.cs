/*
 * Combines a StyleDesigner's properties for a style with separate Font and Padding sub-designers,
 * each added only when requested. Only a null list means all properties; an empty list adds
 * neither sub-designer.
 */
using GrapeCity.QuaveRen.PageReportModel;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using System.Linq;
using System.Linq.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    internal sealed class StyleDesignerEx : ItemDesignerBase<Style>
    {
        public StyleDesignerEx(Style style, params Styles[] styleProperties)
            : base(style)
        {

            // Font and Padding are removed from the list passed to StyleDesigner, so these two
            // come only from the sub-designers below. A null list is passed on as null.
            GrabProperties(new StyleDesigner(style,
                styleProperties?.Where(x => x != Styles.Font && x != Styles.Padding).ToArray(), false));
            if (styleProperties == null || styleProperties.Contains(Styles.Font))
            {
                Font = new FontDesigner(style);
                this.AddProperty(this, x => x.Font,
                    Categories.Appearance,
                    new DefaultValueAttribute(FontDesigner.DefaultFont),
                    new TypeConverterAttribute(typeof(FontItemDesignerConverter)),
                    new EditorAttribute(typeof(SubItemFontUITypeEditor), typeof(UITypeEditor)));
            }
            if (styleProperties == null || styleProperties.Contains(Styles.Padding))
            {
                Padding = new PaddingDesigner(style);
                this.AddProperty(this, x => x.Padding,
                    Categories.Appearance,
                    new DefaultValueAttribute(PaddingDesigner.DefaultPadding),
                    new TypeConverterAttribute(typeof(PaddingItemDesignerConverter)));
            }
        }

        /// <summary>
        /// Stays null when Font is not requested, and Padding likewise.
        /// </summary>
        public FontDesigner Font { get; set; }

        public PaddingDesigner Padding { get; set; }

    }
}
