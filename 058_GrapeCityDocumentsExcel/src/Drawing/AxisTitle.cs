/*
 * Holds the title text element of one axis, identified by type and group. A value axis title is
 * rotated 270 degrees, and the title defaults to "Axis Title" at size 10.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class AxisTitle : ChartTextElement
    {
        private readonly AxisType axisType;
        private readonly AxisGroup axisGroup;
        public AxisTitle(ChartObject doc, AxisGroup group, AxisType type) : base(doc)
        {
            this.axisGroup = group;
            this.axisType = type;
            if(this.axisType == AxisType.Value)
            {
                TextDirection = TextDirection.Rotate270;
            }
        }
        public override string DefaultText => "Axis Title";
        public override int DefaultFontSize => 10;
        /// <summary>
        /// Sets `HasGridlinesData` to false on the axis found by this title's type and group; that
        /// axis must exist.
        /// </summary>
        public override void Delete()
        {
            this.owner.Axes.GetAxis(this.axisType, this.axisGroup).HasGridlinesData = false;
        }
    }
}
