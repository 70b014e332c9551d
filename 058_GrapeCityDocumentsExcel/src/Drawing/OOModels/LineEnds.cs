/*
 * Holds two OoIntSettingC values, start and end, which begin null because there is no constructor;
 * Clone gives the copy its own clone of each one that is set.
 */
namespace GrapeCity.Documents.Excel.Drawing.OOModels
{
    internal class LineEnds
    {
        private OoIntSettingC startArrow;
        private OoIntSettingC endArrow;

        public LineEnds Clone()
        {
            LineEnds L = (LineEnds)MemberwiseClone();
            // An arrow that is not set stays null in the copy.
            if (startArrow != null)
            {
                L.startArrow = startArrow.Clone();
            }
            if (this.endArrow != null)
            {
                L.endArrow = this.endArrow.Clone();
            }
            return L;
        }

        public OoIntSettingC StartArrow { get { return startArrow; } set { startArrow = value; } }
        public OoIntSettingC EndArrow { get { return this.endArrow; } set { this.endArrow = value; } }
    }
}
