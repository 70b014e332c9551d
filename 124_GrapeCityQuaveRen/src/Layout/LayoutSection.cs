/*
 * Represents one page header, body or footer region of a layout page as a container. It keeps its
 * page, report, section type and report section. Its children are assigned later through
 * SetChildren.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Layout
{
  internal sealed class LayoutSection : LContainer, ILayoutSectionInternal
  {
    private readonly ILayoutPage _page;
    private IReadOnlyList<ILayoutArea> _children;

    internal LayoutSection(ILayoutPage page, Rect<int> bounds, IReport report, Extensibility.Layout.Areas.LayoutPageSectionType sectionType, ReportSectionBase reportSection)
      : base(bounds, null)
    {
      // Page and report are required. The report section may be null.
      _page = page ?? throw new ArgumentNullException(nameof(page));
      Report = report ?? throw new ArgumentNullException(nameof(report));
      SectionType = sectionType;
      ReportSection = reportSection;
    }

    public ReportSectionBase ReportSection { get; }
    public IReport Report { get; private set; }

    public Extensibility.Layout.Areas.LayoutPageSectionType SectionType { get; private set; }

    public override ILayoutPage Page => _page;

    /// <summary>
    /// Returns an empty list until SetChildren has been called.
    /// </summary>
    public override IReadOnlyList<ILayoutArea> Children => _children ?? Array.Empty<ILayoutArea>();

    internal void SetChildren<T>(IEnumerable<T> kids) where T : ILayoutArea
        => _children = kids.Cast<ILayoutArea>().ToItemCollection();
  }
}
