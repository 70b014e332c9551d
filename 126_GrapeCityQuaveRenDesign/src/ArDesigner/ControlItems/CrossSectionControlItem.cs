/*
 * Serves as the base for controls whose Start and End points may belong to different section
 * surfaces of one design view. It looks up the starting, ending and current SectionSurface on
 * first use and caches each one once it is found. Bounds is computed in the current section's
 * report coordinates: both end points are converted to designer coordinates through their own
 * surfaces, and the result is converted back through the current surface. Derived items use the
 * three surfaces to decide which part of the control belongs to the section they are shown in.
 */
#region Using directives

using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

#endregion

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
    internal abstract class CrossSectionControlItem : ArControlItem
    {
        /// <summary>
        /// The view used to look up surfaces; the three surface fields are filled lazily by the
        /// properties below.
        /// </summary>
        private readonly DesignSurfaceView _designSurfaceView;
        private SectionSurface _startingSurface;
        private SectionSurface _endingSurface;
        private SectionSurface _currentSurface;

        protected CrossSectionControlItem(DesignSurfaceView designSurfaceView, ISectionItem sectionItem, CrossSectionControl crossSectionControl)
            : base(sectionItem, crossSectionControl)
        {
            if (designSurfaceView == null)
            {
                throw new System.ArgumentNullException("designSurfaceView");
            }

            _designSurfaceView = designSurfaceView;
        }

        #region Область свойств

        internal SectionSurface StartingSurface
        {
            get
            {
                if (_startingSurface == null)
                {
                    // The starting surface is the one for the control's parent section. If the
                    // view has no surface for it, the current surface and its complementary
                    // surface are compared by their index in the view's items, and the earlier one
                    // becomes the start. Example: current at index 4 and complementary at index 2
                    // gives the complementary surface.
                    _startingSurface = _designSurfaceView.GetSectionSurface((Section)ReportItem.Parent);
                    //умолчательная переменная
                    int result = 1;
                    //если "только текущая не определена"
                    if (_startingSurface == null)
                    {
                        //Запоминаем ссылку на поверхность и на парную к ней
                        SectionSurface referenceSurface = CurrentSurface.GetComplementarySection();
                        int currentIndex = CurrentSurface.DesignSurfaceView.Items.IndexOf(CurrentSurface),
                             refindex = CurrentSurface.DesignSurfaceView.Items.IndexOf(referenceSurface);
                        result = (currentIndex < refindex) ? 0 : 1;
                        _startingSurface = (result < 1) ? CurrentSurface : referenceSurface;
                    }
                }

                return _startingSurface;
            }
        }

        internal SectionSurface EndingSurface
        {
            get
            {
                // The ending surface is the complementary section of the starting one. While no
                // starting surface is found, the field stays null and the lookup is tried again on
                // the next call.
                if (_endingSurface == null && StartingSurface != null)
                {
                    _endingSurface = StartingSurface.GetComplementarySection();
                }

                return _endingSurface;
            }
        }

        internal SectionSurface CurrentSurface
        {
            get
            {
                if (_currentSurface == null)
                {
                    // Cached only after a non-null lookup, so a missing surface is looked up again
                    // on later calls.
                    _currentSurface = _designSurfaceView.GetSectionSurface(Section);
                }

                return _currentSurface;
            }
        }

        /// <summary>
        /// Control
        /// </summary>
        internal protected CrossSectionControl Control { get { return (CrossSectionControl)ReportItem; } }

        /// <summary>
        /// Gets Start coordinate.
        /// </summary>
        public PointF Start { get { return Control.Start; } }

        /// <summary>
        /// Gets End coordinate.
        /// </summary>
        public PointF End { get { return Control.End; } }

        /// <summary>
        /// Returns an empty rectangle until both the starting and ending surfaces are known.
        /// </summary>
        public override RectangleF Bounds
        {
            get
            {
                if (StartingSurface == null)
                {
                    return RectangleF.Empty;
                }
                if (EndingSurface == null)
                {
                    return RectangleF.Empty;
                }

                Point ptStart = StartingSurface.ToDesigner(Control.Start), ptEnd = EndingSurface.ToDesigner(Control.End);
                var location = Rectangle.FromLTRB(ptStart.X, ptStart.Y, ptEnd.X, ptEnd.Y);
                var bnd = CurrentSurface.ToReport(location);

                // In the starting section, the top-left is taken straight from Start. This keeps
                // the fractional values that the integer Point conversion above would lose.
                if (CurrentSurface == StartingSurface)
                {
                    bnd = RectangleF.FromLTRB(Control.Start.X, Control.Start.Y, bnd.Right, bnd.Bottom);
                }

                var startBnds = CurrentSurface.ToReport(StartingSurface.Bounds);
                var endBnds = CurrentSurface.ToReport(EndingSurface.Bounds);
                // The horizontal extent comes from the raw X values ordered smaller to larger, not
                // from the converted rectangle.
                var left = System.Math.Min(Control.Start.X, Control.End.X);
                var right = System.Math.Max(Control.Start.X, Control.End.X);

                // Top is capped at the bottom of the starting section and bottom at the bottom of
                // the ending section, both in current-section coordinates. When start and end
                // share one surface, bottom is set to that surface's bottom.
                var top = bnd.Top > startBnds.Bottom ? startBnds.Bottom : bnd.Top;
                var bottom = bnd.Bottom > endBnds.Bottom ? endBnds.Bottom : bnd.Bottom;
                if (EndingSurface == StartingSurface) bottom = startBnds.Bottom;

                return RectangleF.FromLTRB(left, top, right, bottom);
            }
        }
        #endregion
    }
}
