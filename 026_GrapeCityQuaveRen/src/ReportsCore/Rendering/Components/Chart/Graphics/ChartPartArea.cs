using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics.Policies;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Items;


namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Chart.Graphics
{
    /// <summary>
    /// Used to create imagemaps.
    /// </summary>
    public sealed class ChartPartArea
    {
        /// <summary>
        /// Flat left, top, right, bottom quadruples, one per rectangle, in image-map order.
        /// </summary>
        private readonly float[] _coordinates;
        private readonly string _id;

        /// <summary>
        /// Gets or sets the number part chart.
        /// </summary>
        /// <value>
        /// The number part chart.
        /// </value>
        public int NumberPartChart { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartPartArea" /> class.
        /// </summary>
        /// <param name="partType">Type of the part.</param>
        /// <param name="bounds">The bounds.</param>
        /// <param name="numberPartChart">The number part chart.</param>
        public ChartPartArea(ChartParts partType, RectangleF bounds, int numberPartChart = 0) : this(partType)
        {
            _coordinates = new float[4];
            _coordinates[0] = bounds.Left;
            _coordinates[1] = bounds.Top;
            _coordinates[2] = bounds.Right;
            _coordinates[3] = bounds.Bottom;
            NumberPartChart = numberPartChart;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartPartArea" /> class.
        /// </summary>
        /// <param name="partType">Type of the part.</param>
        /// <param name="bounds">The bounds.</param>
        /// <param name="numberPartChart">The number part chart.</param>
        public ChartPartArea(ChartParts partType, System.Collections.Generic.ICollection<RectangleF> bounds, int numberPartChart = 0) : this(partType)
        {
            // With null bounds, Coordinates stays null and NumberPartChart keeps its default of 0.
            if (bounds == null)
            {
                return;
            }

            NumberPartChart = numberPartChart;
            _coordinates = new float[bounds.Count * 4];
            var index = 0;
            foreach (var bound in bounds)
            {
                _coordinates[index] = bound.Left;
                _coordinates[index + 1] = bound.Top;
                _coordinates[index + 2] = bound.Right;
                _coordinates[index + 3] = bound.Bottom;
                index += 4;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartPartArea" /> class.
        /// </summary>
        /// <param name="partType">Type of the part.</param>
        /// <param name="bounds">The bounds.</param>
        /// <param name="numberPartChart">The number part chart.</param>
        public ChartPartArea(ChartParts partType, System.Collections.Generic.ICollection<float> bounds, int numberPartChart = 0) : this(partType)
        {
            if (bounds == null)
            {
                return;
            }

            NumberPartChart = numberPartChart;
            // The array is sized at four slots per float, but only bounds.Count slots are filled;
            // the rest stay 0.
            _coordinates = new float[bounds.Count * 4];
            var index = 0;
            foreach (var bound in bounds)
            {
                _coordinates[index] = bound;
                index++;
            }
        }

        private ChartPartArea(ChartParts partType)
        {
            // The Id is the enum member name, or null if partType is not a defined member.
            _id = System.Enum.GetName(typeof(ChartParts), partType);
        }

        /// <summary>
        /// Gets the coordinates.
        /// </summary>
        /// <value>
        /// The coordinates.
        /// </value>
        public float[] Coordinates
        {
            get { return _coordinates; }
        }

        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public string Id
        {
            get { return _id; }
        }

        /// <summary>
        /// Gets the shape.
        /// </summary>
        /// <value>
        /// The shape.
        /// </value>
        public GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity.ImageMapShape Shape
        {
            // Always a rectangle; Coordinates holds one or more rectangles as quadruples.
            get { return GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity.ImageMapShape.Rectangle; }
        }
    }
}
