/*
 * Renders a header cell: the theme draws the header background for the current state and
 * direction, then the theme's edge sizes plus this render's Padding are removed from the bounds,
 * and the remaining area goes to the Content render. The same margin drives both bounds
 * conversions, so measuring and drawing agree on where the content sits.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes;
    /// <summary>
    /// 绘制表头的呈现器。
    /// </summary>
    internal class HeaderRender : ContentComponentRender
    {
        /// <summary>
        /// 获取或设置绘制本算法的方向。
        /// </summary>
        public HeaderDirection Direction;
        
        /// <summary>
        /// 初始化 <see cref="HeaderRender" /> 类的新实例。
        /// </summary>
        public HeaderRender(Theme theme, ComponentState state, HeaderDirection direction)
        {
            Theme = theme;
            State = state;
            Direction = direction;
        }
        /// <summary>
        /// 将组件的边界矩转换为内容的边界矩。
        /// </summary>
        public override Rectangle BoundsComponentToContent(Rectangle bounds)
        {
            return Alignmentor.DeflateRectangle(bounds, this.GetConentMargin(bounds));
        }
        /// <summary>
        /// 将内容的边界矩转换为组件的边界矩。
        /// </summary>
        public override Rectangle BoundsContentToComponent(Rectangle bounds)
        {
            return Alignmentor.InflateRectangle(bounds, this.GetConentMargin(bounds));
        }
        /// <summary>
        /// Margin is the theme's edge sizes for this state and direction plus Padding. State and
        /// Direction are cast to the theme enums by underlying value, so the members of the two
        /// enum pairs must line up.
        /// </summary>
        private Padding GetConentMargin(Rectangle bounds)
        {
            Padding margin = this.Theme.GetEdgesSize(new HeaderThemeElement((ThemeState)State,
                (ThemeDirection) Direction), bounds);
            margin += this.Padding;
            return margin;
        }
        /// <summary>
        /// 绘制控件。
        /// </summary>
        public override void Draw(Graphics graphics, Rectangle bounds)
        {
            HeaderThemeElement element = new HeaderThemeElement((ThemeState) State,
                (ThemeDirection) Direction);
            this.Theme.Draw(graphics, element, bounds);
            // Deflating first by the edges and then by Padding gives the same total as
            // GetConentMargin, so the drawn content area equals what BoundsComponentToContent
            // reports.
            bounds = Alignmentor.DeflateRectangle(bounds, this.Theme.GetEdgesSize(element, bounds));
            bounds = Alignmentor.DeflateRectangle(bounds, this.Padding);
            if (this.Content != null) {
                this.Content.Draw(graphics, bounds);
            }
        }
    }
}
