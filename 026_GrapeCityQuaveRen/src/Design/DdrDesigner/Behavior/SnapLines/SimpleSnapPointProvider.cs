using System.Collections.Generic;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList;
using static GrapeCity.QuaveRen.Design.DdrDesigner.Designers.LineDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.SnapLines
{
    /// <summary>
    /// Simple ISnapPointProvider.
    /// </summary>
    internal sealed class SimpleSnapPointProvider : ISnapPointProviderExtended
    {
        /// <summary>Bounds provider wants to snap to.</summary>
        private readonly System.Drawing.RectangleF _bounds;

        /// <summary>Section Index.</summary>
        private readonly int _sectionIndex;

        /// <summary>Is it for line report item.</summary>
        private readonly bool _isLine;

        /// <summary>
        /// Converts a location given relative to the container into report twips, so points can be
        /// compared with other items in the same coordinate space.
        /// </summary>
        public SimpleSnapPointProvider(DesignPoint location, DesignSize size, Glyph glyphContainer, ReportComponentDesigner containerDesigner, System.Type objectType)
        {
            var offset = containerDesigner.GetReportOffsetForChild(null);
            var bandedDesigner = containerDesigner as BandedListDesigner;
            var bandGlyph = glyphContainer as BandedListDesigner.BandGlyph;
            if (bandedDesigner != null && bandGlyph != null)
            {
                // Inside a banded list the band's own vertical position is added, otherwise points
                // would land relative to the list top instead of the band.
                var verticalOffset = bandedDesigner.GetBandVerticalOffset(bandGlyph.Band);
                offset.Height += containerDesigner.ConversionService.YToDesignTwips(verticalOffset);
            }
            _bounds = new System.Drawing.RectangleF(location.Left.ToTwips() + offset.Width, location.Top.ToTwips() + offset.Height, size.Width.ToTwips(), size.Height.ToTwips());
            // The container glyph must implement ISnapPointProviderExtended, or this cast throws
            // InvalidCastException.
            _sectionIndex = ((ISnapPointProviderExtended)glyphContainer).GetSectionIndex();
            // Lines are compared by exact type, so a subclass of Line is treated as an ordinary
            // rectangular item.
            _isLine = objectType.Equals(typeof(PageReportModel.Line));
        }

        /// <summary>
        /// Provides points for snap lines which are present during movement.
        /// </summary>
        public IEnumerable<SnapPoint> GetMovingPoints(HitTestPoints hitTestPoints)
        {
            // The provider is static, so the same points serve both while moving and at rest.
            return GetFixedPoints();
        }

        /// <summary>
        /// Provides points for snap lines which are always present.
        /// </summary>
        public IEnumerable<SnapPoint> GetFixedPoints()
        {
            // A line snaps by its two end points, taken as the bounds' top-left and bottom-right;
            // anything else snaps by its rectangle.
            return _isLine ?
              LineBodyGlyph.GetMovingPoints(_bounds.Location, new System.Drawing.PointF(_bounds.Right, _bounds.Bottom)) : Glyph.GetFixedPoints(_bounds);
        }

        /// <summary>
        /// Provides point for line which represents a cursor movement.
        /// </summary>
        public System.Drawing.PointF GetMovingPoint(HitTestPoints hitTestPoints)
        {
            // No cursor tracking point is offered; callers get the origin.
            return System.Drawing.PointF.Empty;
        }

        /// <summary>Gets current section index.</summary>
        public int GetSectionIndex()
        {
            return _sectionIndex;
        }
    }
}
