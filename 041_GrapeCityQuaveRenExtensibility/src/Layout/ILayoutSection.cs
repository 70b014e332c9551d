using GrapeCity.QuaveRen.Extensibility.Layout.Areas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents area that contains report items.
    /// </summary>
    public interface ILayoutSection
    {
        /// <summary>
        /// Report.
        /// </summary>
        IReport Report { get; }
        /// <summary>
        /// Section type.
        /// </summary>
        LayoutPageSectionType SectionType { get; }
    }
}
