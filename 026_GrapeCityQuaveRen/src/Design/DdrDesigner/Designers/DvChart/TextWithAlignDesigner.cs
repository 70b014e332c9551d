/*
 * Shows a header or footer option's title and its horizontal and vertical alignment. The title's
 * colour, font and decoration come from the option's TextStyle.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.Designers;
using GrapeCity.QuaveRen.Design.Resources.Ddr;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
    using Resources = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;

    internal class TextWithAlignDesigner : ItemDesignerBase<HeaderFooterOption>
    {
        public TextWithAlignDesigner(HeaderFooterOption headerFooter) : base(headerFooter)
        {
            ComponentProperty(m => m.Title, Categories.Appearance);
            // A default value of Center lets the grid tell apart and reset a changed horizontal
            // alignment. VAlign below does the same with Middle.
            ComponentProperty(m => m.HAlign, Categories.Appearance,
                new DescriptionAttribute(Resources.GetString(Resources.ResourceKey.PropertyTextAlignDescription)),
                new DisplayNameAttribute(Resources.GetString(Resources.ResourceKey.PropertyTextAlign)),
                Attributes.Get<object, DefaultValueAttribute>(HAlign.Center));
            ComponentProperty(m => m.VAlign, Categories.Appearance,
                new DescriptionAttribute(Resources.GetString(Resources.ResourceKey.PropertyVerticalAlignDescription)),
                new DisplayNameAttribute(Resources.GetString(Resources.ResourceKey.PropertyVerticalAlign)),
                Attributes.Get<object, DefaultValueAttribute>(VAlign.Middle));
            // The option's TextStyle is used here, not its Style, which holds the header or
            // footer's border and background.
            Style = new StyleDesignerEx(headerFooter.TextStyle, Styles.Color,
                Styles.Font, Styles.TextDecoration);
            GrabProperties(Style);
        }

        public StyleDesignerEx Style { get; }
    }
}
