/*
 * Holds the floor and wall values of a chart backdrop as seven plain fields, each null until
 * assigned. No value is checked or allocated on its own.
 */
using GrapeCity.Documents.Excel.AutoIo.Drawing;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    internal class ChartBackdropModel
    {
        /// <summary>
        /// The floor fields and the wall fields reuse the same types, SeriesValues and RefText, in
        /// separate slots. Assigning a floor value never changes the matching wall value.
        /// </summary>
        private SeriesValues floorData;
        private RefText floorFrame;
        private ChartTextInfo floorShape;
        private RefText wallFrame;
        private SeriesValues wallData;
        private ShapeStyleSet wallRegion;
        private ExtensionList wallText;

        public SeriesValues FloorData { get { return this.floorData; } set { this.floorData = value; } }

        public RefText FloorFrame { get { return this.floorFrame; } set { this.floorFrame = value; } }

        public ChartTextInfo FloorShape { get { return this.floorShape; } set { this.floorShape = value; } }

        public RefText WallFrame { get { return this.wallFrame; } set { this.wallFrame = value; } }

        public SeriesValues WallData { get { return this.wallData; } set { this.wallData = value; } }

        public ShapeStyleSet WallRegion { get { return this.wallRegion; } set { this.wallRegion = value; } }

        public ExtensionList WallText { get { return this.wallText; } set { this.wallText = value; } }

    }
}
