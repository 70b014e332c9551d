/*
 * Hosts the root design surface for a page report as a WinForms control that also acts as root
 * designer, designer factory, toolbox user and type-descriptor filter. Initialize fills the host's
 * service container with the design services, either creating or reusing them, then builds the
 * adorner layers (decoration layer, rulers, scrollable sections panel), then subscribes to
 * notification and undo events. The nested ReportSections panel stacks the page header, body and
 * page footer section designers from top to bottom. It recomputes their positions and scroll
 * extent when the report, one of its sections, or the scale changes. The nested Ruler draws the
 * horizontal and vertical rulers as glyphs on a top-level adorner and lets the user drag page
 * margins, which are written back through the margins provider. Key, mouse-wheel and non-client
 * messages pass through the key filter, behavior service or sections panel before normal
 * processing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Decoration;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Behavior.SizeMove;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.ReportsLibrary.ReportPartConsumer;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Design.Tools;
using GrapeCity.QuaveRen.Extensions;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers.Map.TileProviders;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components.Map.TileProviders;
using GrapeCity.QuaveRen.Viewer.Win;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    using ErrorMessageProvider = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.ErrorMessageProvider;
    using DesignerActionService = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService;
    using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;
    [ToolboxItemFilter("GrapeCity.QuaveRen.PageReportModel.ReportComponent", ToolboxItemFilterType.Custom)]
    [ToolboxItem(false)]
    public sealed class ReportDefinitionDesigner : Control, IRootDesigner, IReportDesignerFactory, IToolboxUser,
        ITypeDescriptorFilterService
    {
        /// <summary>
        /// Runs once for the type, before any instance exists, and registers CommonResources with
        /// the embedded resource manager against the toolbox resource type that InitToolbox later
        /// uses for display names.
        /// </summary>
        static ReportDefinitionDesigner()
        {
            GrapeCity.QuaveRen.Tools.EmbeddedResourceManager.InjectTo(typeof(GrapeCity.QuaveRen.Design.Resources.Toolbox.ToolboxResources),
                typeof(CommonResources));
        }

        /// <summary>
        /// Denote settings configurable via configuration.
        /// </summary>
        private class ConfigItem
        {
            public string Name { get; }
            public Type Type { get; }
            public bool Enabled { get; }

            /// <summary>
            /// Enabled is the default that ApplyVisibilitySettings uses when the configuration has
            /// no value for Name that parses as a boolean.
            /// </summary>
            public ConfigItem(string name, Type type, bool enabled)
            {
                Name = name;
                Type = type;
                Enabled = enabled;
            }
        }
        /// <summary>
        /// Passes key messages to the owning designer's behavior service so adorner behaviors can
        /// consume them first. The constructor needs the behavior service to exist already, which
        /// is why InitCoreServices creates this filter only after assigning _behaviorService.
        /// </summary>
        private sealed class AdornerKeyFilter : IDisposable
        {
            private readonly ReportDefinitionDesigner reportDefinitionDesigner;

            public AdornerKeyFilter(ReportDefinitionDesigner reportDefinitionDesigner)
            {
                // Throws when either the designer or its behavior service is null; in both cases
                // the exception names the designer parameter.
                if (reportDefinitionDesigner == null || reportDefinitionDesigner._behaviorService == null)
                {
                    throw new ArgumentNullException(nameof(reportDefinitionDesigner));
                }
                this.reportDefinitionDesigner = reportDefinitionDesigner;
            }

            /// <summary>
            /// A true result means the behavior service handled the message, and ProcessKeyPreview
            /// and PreProcessMessage then stop further processing.
            /// </summary>
            public bool PreProcessKeyMessage(ref Message m)
            {
                return reportDefinitionDesigner._behaviorService.PreProcessKeyMessage(ref m);
            }

            #region IDisposable Members

            /// <summary>
            /// Only records disposal; a second call returns at once.
            /// </summary>
            public void Dispose()
            {
                if (isDisposed)
                {
                    return;
                }

                isDisposed = true;
            }

            private bool isDisposed;

            #endregion
        }
        /// <summary>
        /// Scrollable panel placed right of and below the rulers that hosts one SectionDesigner per
        /// report section, kept in header, body, footer order in Controls. It owns the
        /// EmptySpaceGlyph adorner covering its client area, keeps sectionsHeight as the stacked
        /// height of the sections, and notes whether the current window message is a scroll so that
        /// section moves caused by scrolling don't force a full adorner repaint.
        /// </summary>
        private sealed class ReportSections : Panel
        {
            /// <summary>
            /// Set by WndProc for each WM_HSCROLL or WM_VSCROLL message and cleared for any other
            /// message; SectionMoveHandler reads it to skip moves caused by scrolling.
            /// </summary>
            private bool _scrollProcessed;
            private bool isDisposed;
            private readonly ReportDefinitionDesigner reportDesigner;
            /// <summary>
            /// Total height in pixels of the stacked sections; UpdateUI sets it and UpdateAll
            /// adjusts it by each height change, and it feeds the vertical AutoScrollMinSize.
            /// </summary>
            private int sectionsHeight;

            public ReportSections(ReportDefinitionDesigner owner)
            {
                // A null owner leaves the panel unconfigured and unattached; every other member
                // assumes reportDesigner is set.
                if (owner == null)
                {
                    return;
                }

                reportDesigner = owner;
                Text = "reportsSectionsPanel";
                AutoScroll = true;
                // Offsetting by the ruler size leaves the top strip for the horizontal ruler and
                // the left strip for the vertical ruler of the root control.
                this.Top = Ruler.Height;
                this.Left = Ruler.Width;
                // Math.Max keeps the size non-negative when the root control is still smaller than
                // the ruler; an owner narrower than Ruler.Width gives width 0 instead of a
                // negative value.
                this.Width = Math.Max(0, owner.Width - Ruler.Width);
                this.Height = Math.Max(0, owner.Height - Ruler.Height);
                // The adorner is only created here; InitializeAdorners adds it to the behavior
                // service after the panel is constructed.
                this.SectionsAdorner = new Adorner(owner._behaviorService);
                SectionsAdorner.Glyphs.Add(new EmptySpaceGlyph(this));
                reportDesigner.Controls.Add(this);
                // Keeps the panel sized to the root control whenever that resizes; Dispose removes
                // this handler.
                reportDesigner.SizeChanged += RootDesignerBoundsChanged;

                // These styles stop the panel from painting its own background; the visible
                // background is painted by EmptySpaceGlyph on the adorner window instead.
                SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
                UpdateStyles();
                this.Scroll += OnReportSectionsScroll;
            }

            /// <summary>
            /// Repaints only the strip of the adorner window that the scroll exposed, plus the
            /// ruler that must follow the scroll, instead of the whole window. The exposed strip is
            /// twice the scroll delta thick. Example: a vertical scroll down by 10 with client
            /// height 400 gives a strip starting at max(0, 400 + Ruler.Height - 20), 20 pixels
            /// tall, across the whole designer width.
            /// </summary>
            private void OnReportSectionsScroll(object sender, ScrollEventArgs e)
            {
                int diffVal = e.NewValue - e.OldValue;
                // No movement, nothing to repaint.
                if (diffVal == 0)
                {
                    return;
                }

                // For a positive delta the strip lies at the far edge that scrolled into view; for
                // a negative delta it starts at the near edge, at the ruler size or the designer
                // size plus the delta, whichever is smaller.
                Rectangle verScrollInvalidateRect = e.ScrollOrientation == ScrollOrientation.VerticalScroll
                    ? new Rectangle(
                        0,
                        diffVal > 0
                            ? Math.Max(
                                0,
                                ClientRectangle.Height + Ruler.Height - diffVal * 2 /* extra 2*diff pixel stock */ )
                            : Math.Min(Ruler.Height, reportDesigner.Bounds.Height + diffVal),
                        reportDesigner.Bounds.Width,
                        Math.Abs(diffVal) * 2)
                    : new Rectangle(
                        diffVal > 0
                            ? Math.Max(0, ClientRectangle.Width + Ruler.Width - diffVal * 2 /* extra 2*diff pixel stock */ )
                            : Math.Min(Ruler.Width, Bounds.Width),
                        0,
                        Math.Abs(diffVal) * 2,
                        reportDesigner.Bounds.Height);

                // The second rectangle is the whole vertical ruler for a vertical scroll and the
                // whole horizontal ruler for a horizontal scroll, one pixel thicker than the ruler
                // so its edge is redrawn; the ruler ticks are laid out relative to the scrolled
                // sections.
                Rectangle horScrollInvalidateRect = e.ScrollOrientation == ScrollOrientation.VerticalScroll
                    ? new Rectangle(
                        0,
                        Ruler.Height,
                        Ruler.Width + 1,
                        reportDesigner.Bounds.Height - Ruler.Height)
                    : new Rectangle(
                        Ruler.Width,
                        0,
                        reportDesigner.Bounds.Width - Ruler.Width,
                        Ruler.Height + 1);

                reportDesigner.BehaviorService.Invalidate(verScrollInvalidateRect);
                reportDesigner.BehaviorService.Invalidate(horScrollInvalidateRect);
            }

            /// <summary>
            /// A wheel turn with Ctrl held is not used to scroll the panel.
            /// </summary>
            protected override void OnMouseWheel(MouseEventArgs e)
            {
                if ((ModifierKeys & Keys.Control) == Keys.Control)
                {
                    return;
                }
                base.OnMouseWheel(e);
            }

            /// <summary>
            /// Scrolls by calling the base wheel handler directly, which bypasses the Ctrl check in
            /// OnMouseWheel; it always reports the wheel as handled.
            /// </summary>
            internal bool ScrollView(MouseEventArgs e)
            {
                base.OnMouseWheel(e);
                return true;
            }

            /// <summary>
            /// Returns true only when a behavior service exists and its PreProcessMouseWheel
            /// consumed the event.
            /// </summary>
            internal bool UpdateZoom(MouseEventArgs e)
            {
                if (reportDesigner._behaviorService != null &&
                    reportDesigner._behaviorService.PreProcessMouseWheel(e))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// The adorner window is realigned before the base resize runs, so it tracks the
            /// panel's new bounds.
            /// </summary>
            protected override void OnResize(EventArgs eventargs)
            {
                reportDesigner._behaviorService.AdjustAdornerWindowBounds();
                base.OnResize(eventargs);
            }

            /// <summary>
            /// Returning the current scroll position keeps the panel where it is instead of
            /// scrolling a child section into view when that child gets focus.
            /// </summary>
            protected override Point ScrollToControl(Control activeControl)
            {
                return AutoScrollPosition;
            }

            /// <summary>
            /// Rebuilds the vertical stack from the report: the page header at offset 0, the body
            /// under it and the page footer under the body, each obtained through the designer
            /// factory. A header or footer that the report no longer has is emptied and removed
            /// from Controls. The Move handler is taken off the old first section before the
            /// rebuild and put on the new first section afterwards, so one section feeds
            /// SectionMoveHandler. Finally the scroll extent is set from the report width and the
            /// stacked height.
            /// </summary>
            public void UpdateUI()
            {
                // Without a report there is nothing to lay out, and the existing sections stay as
                // they are.
                if (this.reportDesigner.PageReport == null)
                {
                    return;
                }

                PageReportModel.Report report = this.reportDesigner.PageReport.Report;
                // Detach from the current first section, which may be replaced or removed below.
                if (this.Count > 0)
                {
                    this[0].Move -= this.SectionMoveHandler;
                }

                // Running offset; each section's height is added after it is placed. Example: a
                // header of 50 and a body of 300 place the footer at offset 350 and leave
                // sectionsHeight at 350 plus the footer height.
                int top = 0;
                SectionDesigner header = this.UpdateSection(report.PageHeader, top, false);
                // When the report has no page header but the first child is still a header/footer
                // designer, that leftover designer is emptied, removed and disposed.
                if ((header == null) && (this.Controls.Count > 0) && (this.Controls[0] is HeaderFooterDesigner))
                {
                    var hfd = (HeaderFooterDesigner)this.Controls[0];
                    ClearAll(hfd);
                    this.Controls.RemoveAt(0);
                    hfd.Dispose();
                }

                if (header != null)
                {
                    top += header.Height;
                }

                // The body counts as the last section only when there is no page footer; IsLast
                // decides, among other things, whether the vertical ruler draws a separating
                // shadow under the section.
                SectionDesigner body = this.UpdateSection(report.Body, top, report.PageFooter == null);
                if (body != null)
                {
                    top += body.Height;
                }

                SectionDesigner footer = this.UpdateSection(report.PageFooter, top, true);
                // Same cleanup for a leftover trailing footer; requiring more than one child keeps
                // a lone section from being treated as the footer.
                if ((footer == null) && (this.Controls.Count > 1) && (this.Controls[this.Controls.Count - 1] is HeaderFooterDesigner))
                {
                    var hfd = (HeaderFooterDesigner)this.Controls[this.Controls.Count - 1];
                    ClearAll(hfd);
                    this.Controls.RemoveAt(this.Controls.Count - 1);
                }

                if (footer != null)
                {
                    top += footer.Height;
                }

                this.sectionsHeight = top;
                if (this.Count > 0)
                {
                    this[0].Move += this.SectionMoveHandler;
                }

                // Horizontal padding counts EmptySpaceLength twice when a body exists, once for
                // the left offset and once on the right. Example with EmptySpaceLength 20: a
                // report width of 600 display pixels gives a minimum scroll width of 640, and a
                // stacked height of 500 gives a minimum height of 540.
                int sectionsPadding = body != null ? SectionDesigner.EmptySpaceLength : 0;
                this.AutoScrollMinSize = new Size(
                    this.reportDesigner.ConversionService.ToDisplayWidth(report.Width) + sectionsPadding +
                    SectionDesigner.EmptySpaceLength, this.sectionsHeight + 2 * SectionDesigner.EmptySpaceLength);
            }
            /// <summary>
            /// Returns the first child that is a BodyDesigner, or null. The foreach casts every
            /// child to SectionDesigner, so Controls is expected to hold only section designers.
            /// </summary>
            public BodyDesigner BodyDesigner
            {
                get
                {
                    foreach (SectionDesigner item in Controls)
                    {
                        if (item is BodyDesigner)
                        {
                            return item as BodyDesigner;
                        }
                    }

                    return null;
                }
            }

            /// <summary>
            /// The adorner carrying EmptySpaceGlyph; IsRootAdorner compares against it.
            /// </summary>
            internal Adorner SectionsAdorner { get; private set; }

            /// <summary>
            /// Takes a screen point and converts it to panel coordinates for the hit test against
            /// each section's bounds, but passes the original screen point to the hit section's
            /// SectionAt. Returns null when the point lies outside every section.
            /// </summary>
            internal object GetSectionAtPoint(Point p)
            {
                var cp = PointToClient(p);
                foreach (SectionDesigner item in Controls)
                {
                    var bounds = item.Bounds;
                    bounds.Size = new Size(item.Width, item.Height);
                    if (bounds.Contains(cp))
                    {
                        return item.SectionAt(p);
                    }
                }

                return null;
            }

            /// <summary>
            /// Finds the section designer whose Component is the given section and lets it convert
            /// the point; returns Point.Empty when no section matches.
            /// </summary>
            internal Point PointToSection(Point p, object section)
            {
                PointToClient(p);
                foreach (SectionDesigner item in Controls)
                {
                    if (item.Component == section)
                    {
                        return item.PointToSection(p);
                    }
                }

                return Point.Empty;
            }

            /// <summary>
            /// Empties a section designer's child list by repeatedly removing the component of its
            /// first entry, relying on each Remove call to take that entry out of Designers.
            /// </summary>
            private static void ClearAll(SectionDesigner section)
            {
                if (section == null || section.Designers == null)
                {
                    return;
                }

                while (section.Designers.Count > 0)
                {
                    var designer = section.Designers[0];
                    if (designer != null)
                    {
                        section.Designers.Remove(designer.Component as PageReportModel.ReportItem);
                    }
                }
            }

            /// <summary>
            /// Gets the designer for a section component through the designer factory, places it
            /// EmptySpaceLength below and right of its slot adjusted by the current scroll, sizes
            /// it to its preferred size and adds it to Controls when new. Returns null for a
            /// missing component or one whose designer is not a SectionDesigner.
            /// </summary>
            private SectionDesigner UpdateSection(PageReportModel.IReportComponent component, int newTop, bool isLastSection)
            {
                if (component == null)
                {
                    return null;
                }

                var designer = ((IReportDesignerFactory)this.reportDesigner).GetDesigner(component) as SectionDesigner;
                if (designer == null)
                {
                    return null;
                }

                designer.IsLast = isLastSection;
                // AutoScrollPosition is zero or negative, so adding it places the section at its
                // scrolled location; scrolled down by 100 with EmptySpaceLength 20, a header at
                // newTop 0 gets Top -80.
                designer.Left = SectionDesigner.EmptySpaceLength + AutoScrollPosition.X;
                designer.Top = newTop + SectionDesigner.EmptySpaceLength + AutoScrollPosition.Y;
                designer.Visible = true;
                designer.Height = designer.GetPreferedHeight();
                designer.Width = designer.GetPreferedWidth();

                if (!this.Controls.Contains(designer))
                {
                    this.Controls.Add(designer);
                    // A newly added header/footer designer that is not last is moved to index 0 so
                    // Controls order matches the visual order, header first and footer last; the
                    // indexer, UpdateAll and the ruler rely on that order.
                    if (designer is HeaderFooterDesigner && !isLastSection)
                    {
                        this.Controls.SetChildIndex(designer, 0);
                    }
                }

                // Refreshes the section's own visuals once its bounds are final.
                designer.UpdateVisuals();
                return designer;
            }

            /// <summary>
            /// Indexes Controls; returns null for a child that is not a SectionDesigner.
            /// </summary>
            public SectionDesigner this[int index] => Controls[index] as SectionDesigner;

            public int Count => Controls.Count;

            /// <summary>
            /// Called when one section changed size by deltaX and deltaY. It first gives all
            /// sections the updated section's width when any differs, then repaints the area right
            /// of the section where the width changed, and when the height changed it restacks the
            /// sections that follow it.
            /// </summary>
            public void UpdateAll(SectionDesigner updatedSection, int deltaX, int deltaY)
            {
                if (updatedSection == null || Count < 1)
                {
                    return;
                }

                bool isChanged = false;
                // Widths are rewritten only when at least one section differs in width from the
                // updated one.
                for (int i = 0; i < Count; i++)
                {
                    if (!this[i].IsSameWidth(updatedSection))
                    {
                        isChanged = true;
                        break;
                    }
                }

                if (isChanged)
                {
                    for (int i = 0; i < Count; i++)
                    {
                        this[i].MakeSameWidth(updatedSection);
                    }
                }

                // Keep the stacked total in step with the resized section.
                sectionsHeight += deltaY;

                // Width-related repaint. The base strip starts at the updated section's right
                // edge, spans the panel height plus the ruler and begins with width 0; each branch
                // below widens it.
                if (isChanged || deltaX != 0)
                {
                    var invalidRect = new Rectangle(updatedSection.Right, 0, 0, Height + Ruler.Height);
                    reportDesigner._behaviorService.Invalidate(invalidRect);
                    // With more than one body column the strip starts |deltaX| left of the
                    // section's right edge and runs to the right edge of the parent's client area;
                    // when the change came from a header or footer, the body's frame in the
                    // adorner window is repainted as well.
                    if (reportDesigner.PageReport.Report.Body.Columns > 1)
                    {
                        invalidRect.X = invalidRect.X + (deltaX < 0 ? deltaX : -deltaX);
                        invalidRect.Width = Parent.ClientSize.Width - invalidRect.Left;
                        if (!(updatedSection is BodyDesigner))
                        {
                            var invalidateBoarders = reportDesigner._behaviorService.ControlRectInAdornerWindow(this.BodyDesigner);
                            reportDesigner._behaviorService.Invalidate(invalidateBoarders);
                        }
                    }
                    else if (deltaX > 0)
                    {
                        // The section grew wider: the strip covers the old and the new right edge
                        // plus the thin selection frame. Example: deltaX 15 and a frame width of 2
                        // move X left by 15 and make the strip 17 wide.
                        invalidRect.X -= deltaX;
                        invalidRect.Width = invalidRect.Width + (deltaX + ControlBodyGlyph.ThinSelectionFrameSize.Width);
                    }
                    else if (deltaX < 0)
                    {
                        // The section got narrower: deltaX is negative, so subtracting (deltaX
                        // minus the frame width) widens the strip; deltaX -15 with a frame width
                        // of 2 gives a width of 17 to the right of the new edge.
                        invalidRect.Width = invalidRect.Width - (deltaX - ControlBodyGlyph.ThinSelectionFrameSize.Width);
                    }
                    else
                    {
                        // Only the other sections' widths changed, so everything right of the
                        // updated section is repainted.
                        invalidRect.Width = Width - updatedSection.Right;
                    }

                    reportDesigner._behaviorService.Invalidate(invalidRect);
                    // No height change means no restacking is needed.
                    if (deltaY == 0)
                    {
                        return;
                    }
                }
                else if (deltaY == 0)
                {
                    // Neither the width nor the height changed: repaint the whole adorner window
                    // and stop.
                    reportDesigner._behaviorService.Invalidate();
                    return;
                }

                // Restack: sections after the updated one are placed edge to edge starting at its
                // new bottom, and sections before it keep their positions. Example: a header whose
                // Bottom becomes 70 moves the body to Top 70, and a footer follows at 70 plus the
                // body height.
                bool found = false;
                int newTop = 0;
                for (int i = 0; i < Count; i++)
                {
                    if (found)
                    {
                        this[i].Top = newTop;
                        newTop += this[i].Height;
                    }
                    else if (this[i] == updatedSection)
                    {
                        newTop = updatedSection.Bottom;
                        found = true;
                    }
                }

                reportDesigner._behaviorService.Invalidate();
            }

            /// <summary>
            /// Records whether the current message is a horizontal or vertical scroll before the
            /// base handler runs, so a Move raised while that message is processed can be
            /// recognised as caused by the scroll.
            /// </summary>
            protected override void WndProc(ref Message m)
            {
                _scrollProcessed = false;
                if ((m.Msg == Interop.WM.WM_HSCROLL) || (m.Msg == Interop.WM.WM_VSCROLL))
                {
                    _scrollProcessed = true;
                }

                base.WndProc(ref m);
            }

            #region IDisposable Members

            /// <summary>
            /// Move handler attached to the first section only. A move caused by scrolling is
            /// skipped once and the flag cleared; any other move, such as after a section above is
            /// deleted, repaints the whole adorner window.
            /// </summary>
            private void SectionMoveHandler(object sender, EventArgs e)
            {
                if (_scrollProcessed)
                {
                    _scrollProcessed = false;
                    return;
                }
                // when SectionDesigner has been deleted
                if (reportDesigner._behaviorService != null)
                {
                    reportDesigner._behaviorService.Invalidate();
                }
            }

            /// <summary>
            /// Resizes the panel to the root control minus the ruler strips on every size change.
            /// The panel is moved back to the ruler corner, and each section asked to fix its
            /// layout, only when its location has drifted from that corner.
            /// </summary>
            private void RootDesignerBoundsChanged(object sender, EventArgs e)
            {
                Size = new Size(
                    reportDesigner.Width - Ruler.Width,
                    reportDesigner.Height - Ruler.Height);

                var desiredLocation = new Point(Ruler.Width, Ruler.Height);
                if (Location == desiredLocation)
                {
                    return;
                }

                Location = desiredLocation;
                for (int i = 0; i < Count; i++)
                {
                    this[i].FixLayout();
                }
            }

            /// <summary>
            /// Removes the root SizeChanged and first-section Move handlers before the base
            /// Dispose; the flag makes repeated calls do nothing, and base.Dispose runs even if
            /// removing the handlers throws.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (isDisposed)
                {
                    return;
                }

                try
                {
                    if (disposing)
                    {
                        reportDesigner.SizeChanged -= RootDesignerBoundsChanged;
                        if (Count > 0)
                        {
                            this[0].Move -= SectionMoveHandler;
                        }
                    }

                    isDisposed = true;
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }

            #endregion
            /// <summary>
            /// Glyph covering the panel's client area that paints the panel's background color on
            /// the adorner window, since the panel does not paint its own background, and that
            /// gives hits on empty space to the report.
            /// </summary>
            private sealed class EmptySpaceGlyph : Glyph
            {
                private readonly ReportSections sections;

                public EmptySpaceGlyph(ReportSections sections) : base(new DefaultControlBehavior())
                {
                    this.sections = sections;
                }

                /// <summary>
                /// Hits on empty space are attributed to the root designer control.
                /// </summary>
                public override Control ComponentDesigner => sections.reportDesigner;

                /// <summary>
                /// Recomputed on each access from the panel's current position in adorner-window
                /// coordinates, so it follows resizing without being updated.
                /// </summary>
                public override Rectangle Bounds
                {
                    get
                    {
                        var pt = sections.reportDesigner._behaviorService.ControlToAdornerWindow(sections);
                        return new Rectangle(pt.X, pt.Y, sections.ClientSize.Width, sections.ClientSize.Height);
                    }
                }

                /// <summary>
                /// Returns the behavior's cursor inside the client area and null outside it.
                /// </summary>
                public override Cursor GetHitTest(Point p)
                {
                    return Bounds.Contains(p) ? Behavior.Cursor : null;
                }

                /// <summary>
                /// A hit on empty space targets the Report component.
                /// </summary>
                public override IComponent Component => sections?.reportDesigner.PageReport.Report;

                /// <summary>
                /// Skips painting when the clip region is non-empty and doesn't touch the glyph;
                /// with an empty clip region it paints.
                /// </summary>
                public override void Paint(PaintEventArgs pe)
                {
                    if (pe == null ||
                        (!pe.Graphics.IsClipEmpty && !pe.Graphics.IsVisible(Bounds)))
                    {
                        return;
                    }

                    using (SolidBrush backBrush = new SolidBrush(sections.BackColor))
                    {
                        pe.Graphics.FillRectangle(backBrush, Bounds);
                    }
                }
            }
        }
        /// <summary>
        /// Draws the horizontal ruler, the vertical ruler and the corner where they meet as three
        /// glyphs on one adorner, which InitializeAdorners adds as top-level. It keeps a list of
        /// shadow rectangles, added through AddShadow, that both rulers paint as highlighted
        /// ranges, and implements IColorableControl so a theme manager can recolor its glyphs.
        /// </summary>
        internal sealed class Ruler : IColorableControl
        {
            /// <summary>
            /// Eight ticks per inch means one tick every eighth of an inch; the four ticks per
            /// centimetre below mean one every 2.5 mm.
            /// </summary>
            [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
            private const int TicksPerInch = 8;
            [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
            private const int TicksPerCm = 4;
            [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
            private const float CmPerInch = 2.54f;
            [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
            private const string FontName = "Tahoma";
            [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
            private const int FontSize = 7;
            [SuppressMessage("ReSharper", "MemberHidesStaticFromOuterClass")]
            private const int HorizontalShadow = 1;

            private readonly RulerGlyph _horizontalGlyph;
            private readonly RulerGlyph _verticalGlyph;
            private readonly RulerGlyph _cornerGlyph;
            private readonly ReportDefinitionDesigner _rootDesigner;
            private readonly IList<Rectangle> _shadows = new List<Rectangle>();

            public Ruler(ReportDefinitionDesigner rootDesigner)
            {
                if (rootDesigner == null)
                {
                    return;
                }

                _rootDesigner = rootDesigner;
                Adorner = new Adorner(rootDesigner._behaviorService);

                _verticalGlyph = new VerticalGlyph(this);
                Adorner.Glyphs.Add(_verticalGlyph);

                _horizontalGlyph = new HorizontalGlyph(this);
                Adorner.Glyphs.Add(_horizontalGlyph);
                _cornerGlyph = new CornerGlyph(this);
                Adorner.Glyphs.Add(_cornerGlyph);
            }

            public Adorner Adorner { get; }

            /// <summary>
            /// Ruler thickness is fixed at 17 points converted to display pixels without zoom
            /// scaling, so the rulers keep their size at every zoom; ReportSections and the root
            /// painting use it as their origin offset.
            /// </summary>
            public static int Height => ConversionService.ToDisplayHeightUnscaled(new PageReportModel.Length("17pt"));

            public static int Width => ConversionService.ToDisplayWidthUnscaled(new PageReportModel.Length("17pt"));

            /// <summary>
            /// The inner band where ticks and numbers are drawn starts 2 pt from the outer edge and
            /// is 12 pt thick, which leaves 3 pt of the 17 pt ruler for the outer strip.
            /// </summary>
            private static int LeftOffset => ConversionService.ToDisplayWidthUnscaled(new PageReportModel.Length("2pt"));

            private static int TopOffset => ConversionService.ToDisplayHeightUnscaled(new PageReportModel.Length("2pt"));

            private static int InnerWidth => ConversionService.ToDisplayWidthUnscaled(new PageReportModel.Length("12pt"));

            private static int InnerHeight => ConversionService.ToDisplayHeightUnscaled(new PageReportModel.Length("12pt"));

            /// <summary>
            /// Records a shadow rectangle and repaints only the matching span on each ruler: its
            /// top-to-bottom range on the vertical ruler and its left-to-right range on the
            /// horizontal ruler.
            /// </summary>
            public void AddShadow(Rectangle frame)
            {
                _shadows.Add(frame);
                _verticalGlyph.InvalidateFromTo(frame.Top, frame.Bottom);
                _horizontalGlyph.InvalidateFromTo(frame.Left, frame.Right);
            }

            /// <summary>
            /// Drops all shadows and repaints both rulers fully; the corner glyph is not affected.
            /// </summary>
            public void ClearShadows()
            {
                _shadows.Clear();
                _verticalGlyph.Invalidate();
                _horizontalGlyph.Invalidate();
            }

            /// <summary>
            /// The ruler has no colorable elements of its own; the glyphs returned by
            /// GetChildControls carry them.
            /// </summary>
            public IEnumerable<ColorableElement> GetElements()
            {
                return Enumerable.Empty<ColorableElement>();
            }

            public IEnumerable<IColorableControl> GetChildControls()
            {
                return new IColorableControl[] { _verticalGlyph, _horizontalGlyph, _cornerGlyph };
            }

            public Action<IColorableControl> ReApplyColors { get; set; }

            private enum MarginType
            {
                None,
                First,
                Second
            }

            /// <summary>
            /// Mouse behavior used by the horizontal and vertical rulers for margin dragging: a
            /// left press on a margin indicator starts a drag at the margin's current position,
            /// moves repaint the old and new indicator positions, and the release writes the
            /// margins back. Every override still calls the base behavior afterwards.
            /// </summary>
            private sealed class RulerBehavior : TransparentBehavior
            {
                public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
                {
                    // Glyphs without a designer are ignored and the press is reported as
                    // unhandled.
                    if ((glyph?.ComponentDesigner) == null)
                    {
                        return false;
                    }

                    if (button == MouseButtons.Left)
                    {
                        if (glyph is RulerGlyph rulerGlyph)
                        {
                            // HitTestMargins returns First (left or top) or Second (right or
                            // bottom) when the press lies within half an indicator of that margin
                            // line.
                            rulerGlyph.DraggedMargin = rulerGlyph.HitTestMargins(mouseLoc);
                            if (rulerGlyph.DraggedMargin != MarginType.None)
                            {
                                // The drag starts at the margin's exact position rather than the
                                // mouse position, so a press that is released without moving
                                // writes back the same margin.
                                rulerGlyph.LastDragLocation = rulerGlyph.GetMarginOrigin(rulerGlyph.DraggedMargin);
                            }
                        }
                    }
                    return base.OnMouseDown(glyph, button, mouseLoc);
                }

                public override bool OnMouseUp(Glyph glyph, MouseButtons button)
                {
                    if (button == MouseButtons.Left)
                    {
                        // Release commits the dragged position through ApplyMargins, ends the drag
                        // and repaints the whole ruler glyph.
                        if (glyph is RulerGlyph rulerGlyph && rulerGlyph.DraggedMargin != MarginType.None)
                        {
                            rulerGlyph.ApplyMargins();
                            rulerGlyph.DraggedMargin = MarginType.None;
                            rulerGlyph.Invalidate(rulerGlyph.Bounds);
                        }
                    }
                    return base.OnMouseUp(glyph, button);
                }

                public override bool OnMouseMove(Glyph glyph, MouseButtons button, Point mouseLoc)
                {
                    if (button == MouseButtons.Left)
                    {
                        // Moves outside the ruler's span along its axis are ignored, which leaves
                        // the indicator at its last accepted position.
                        if (glyph is RulerGlyph rulerGlyph &&
                            rulerGlyph.DraggedMargin != MarginType.None &&
                            rulerGlyph.ValidateLocation(mouseLoc))
                        {
                            // Repaints the indicator area at the old position and then at the new
                            // one, so PaintMargins redraws the indicator at LastDragLocation.
                            rulerGlyph.InvalidateAtPoint(rulerGlyph.LastDragLocation);
                            rulerGlyph.LastDragLocation = mouseLoc;
                            rulerGlyph.InvalidateAtPoint(rulerGlyph.LastDragLocation);
                        }
                    }

                    return base.OnMouseMove(glyph, button, mouseLoc);
                }
            }

            /// <summary>
            /// Shared base for the three ruler glyphs: it holds the themeable colors, exposes the
            /// page margins in display coordinates, and paints shadows, areas outside the margins
            /// and margin indicators. Subclasses supply bounds, the indicator image and the
            /// axis-specific hit testing, repainting and margin write-back; the virtual defaults do
            /// nothing.
            /// </summary>
            private abstract class RulerGlyph : Glyph, IColorableControl
            {
                /// <summary>
                /// Defaults come from system colors; the setters returned by GetElements let a
                /// theme overwrite them.
                /// </summary>
                protected Color RulerBackColor = SystemColors.Control;
                protected Color RulerTextColor = SystemColors.ControlText;
                protected Color RulerOuterBackColor = SystemColors.Control;
                protected Color RulerShadowColor = ControlPaint.Light(SystemColors.ControlDark);
                protected Color RulerOuterBorderColor = SystemColors.ControlDarkDark;
                /// <summary>
                /// Assigned by the constructor that uses RulerBehavior, from the control
                /// rendering's colors, or later by a theme.
                /// </summary>
                protected Color RulerBorderColor;
                protected readonly ControlRendering ControlRendering = new ControlRendering(GlobalServices.Instance, null);

                /// <summary>
                /// Stays null until a theme supplies a RulerInner background color.
                /// </summary>
                protected Color? RulerInnerBackColor;
                protected readonly Ruler _ruler;

                /// <summary>
                /// The horizontal and vertical rulers use this constructor and so get margin
                /// dragging through RulerBehavior.
                /// </summary>
                protected RulerGlyph(Ruler ruler) : this(ruler, new RulerBehavior())
                {
                    RulerBorderColor = ControlRendering.Colors.ControlEndDark;
                }

                protected RulerGlyph(Ruler ruler, Behavior.Behavior behavior) : base(behavior)
                {
                    _ruler = ruler;
                }

                // IColorableControl implementation
                public IEnumerable<ColorableElement> GetElements()
                {
                    // Maps each themeable part of the ruler to a setter. The ruler background
                    // setter also writes the static RulerPanelBackColor, which the root designer's
                    // OnPaint uses for the squares next to its scroll bars, so a theme recolors
                    // those too.
                    return new[] {
                        new ColorableElement()
                        {
                            ControlType = ControlType.Ruler,
                            ElementType = ElementType.Background,
                            ApplyColor = (Color color) => RulerBackColor = RulerPanelBackColor = color
                        },
                        new ColorableElement()
                        {
                            ControlType =  ControlType.Ruler,
                            ElementType = ElementType.Border,
                            ApplyColor = (Color color) => RulerBorderColor = color
                        },
                        new ColorableElement()
                        {
                            ControlType =  ControlType.Ruler,
                            ElementType = ElementType.Text,
                            ApplyColor = (Color color) => RulerTextColor = color
                        },
                        new ColorableElement()
                        {
                            ControlType =  ControlType.Ruler,
                            ElementType = ElementType.Shadow,
                            ApplyColor = (Color color) => RulerShadowColor = color
                        },
                        new ColorableElement()
                        {
                            ControlType =  ControlType.RulerInner,
                            ElementType = ElementType.Background,
                            ApplyColor = (Color color) => RulerInnerBackColor = color
                        },
                        new ColorableElement()
                        {
                            ControlType =  ControlType.RulerOuter,
                            ElementType = ElementType.Background,
                            ApplyColor = (Color color) => RulerOuterBackColor = color
                        },
                        new ColorableElement()
                        {
                            ControlType =  ControlType.RulerOuter,
                            ElementType = ElementType.Border,
                            ApplyColor = (Color color) => RulerOuterBorderColor = color
                        }
                    };
                }
                public IEnumerable<IColorableControl> GetChildControls()
                {
                    return Enumerable.Empty<IColorableControl>();
                }

                public Action<IColorableControl> ReApplyColors { get; set; }

                /// <summary>
                /// Which margin is being dragged; None outside a drag.
                /// </summary>
                internal MarginType DraggedMargin { get; set; }

                /// <summary>
                /// Position of the dragged indicator while a drag is in progress; PaintMargins
                /// draws the dragged indicator there instead of at the stored margin.
                /// </summary>
                internal Point LastDragLocation { get; set; }

                public override Control ComponentDesigner => _ruler._rootDesigner;

                /// <summary>
                /// Ruler hits target the Report, whose site also provides the behavior service used
                /// by Invalidate.
                /// </summary>
                public override IComponent Component => _ruler?._rootDesigner.PageReport.Report;

                public override Guid UIContext => CommandConstants.ReportUIContext;

                public override Cursor GetHitTest(Point p)
                {
                    return Bounds.Contains(p) ? Behavior.Cursor : null;
                }

                protected ConversionService ConversionService => _ruler._rootDesigner.ConversionService;

                /// <summary>
                /// Page margins as a display rectangle, or null when none are available;
                /// MarginsProvider is the object whose Margins ApplyMargins writes.
                /// </summary>
                protected Rectangle? Margins => Utils.GetMargins(_ruler._rootDesigner);

                protected IMarginsDesigner MarginsProvider => Utils.GetMarginsProvider(_ruler._rootDesigner);

                internal virtual MarginType HitTestMargins(Point p)
                {
                    return MarginType.None;
                }

                internal virtual void InvalidateAtPoint(Point p)
                {
                }

                internal virtual void InvalidateFromTo(int from, int to)
                {
                }

                protected abstract Image MarginIndicator { get; }

                /// <summary>
                /// Repaints the glyph's full bounds.
                /// </summary>
                internal void Invalidate()
                {
                    Invalidate(new Rectangle(Bounds.X, Bounds.Y, Bounds.Width, Bounds.Height));
                }

                /// <summary>
                /// Finds the behavior service through the report's site; nothing is repainted when
                /// the report is not sited.
                /// </summary>
                internal void Invalidate(Rectangle rect)
                {
                    var behaviorService = Component?.Site?.GetService(typeof(BehaviorService)) as BehaviorService;
                    behaviorService?.Invalidate(rect);
                }

                internal virtual Point GetMarginOrigin(MarginType type)
                {
                    return Point.Empty;
                }

                internal virtual bool ValidateLocation(Point p)
                {
                    return true;
                }

                internal virtual void ApplyMargins()
                {
                }

                /// <summary>
                /// Fills a band across the inner ruler strip from 'from' to 'to' along the ruler's
                /// axis and frames it in the border color. Horizontal example: from 100 to 180
                /// gives a rectangle at X 100, Y TopOffset, 80 wide and InnerHeight tall.
                /// </summary>
                private void PaintShadow(IControlRendering controlRendering, Graphics graphics, int from, int to, bool horizontal, Color color)
                {
                    var shadow = new Rectangle();
                    if (horizontal)
                    {
                        shadow.X = from;
                        shadow.Y = TopOffset;
                        shadow.Width = to - from;
                        shadow.Height = InnerHeight;
                    }
                    else
                    {
                        shadow.X = LeftOffset;
                        shadow.Y = from;
                        shadow.Width = InnerWidth;
                        shadow.Height = to - from;
                    }

                    using (var shadowBrush = new SolidBrush(color))
                    {
                        graphics.FillRectangle(shadowBrush, shadow);
                    }
                    controlRendering.DrawFrameRectangle(shadow, graphics, RulerBorderColor);
                }

                /// <summary>
                /// Paints one band covering the union of all shadow rectangles, so shadows spanning
                /// 10–50 and 80–120 appear as a single band from 10 to 120.
                /// </summary>
                protected void PaintGenericShadows(IControlRendering controlRendering, Graphics graphics, bool horizontal)
                {
                    if (!_ruler._shadows.Any())
                    {
                        return;
                    }

                    var shadow = _ruler._shadows.Aggregate(Rectangle.Union);
                    var from = horizontal ? shadow.Left : shadow.Top;
                    var to = horizontal ? shadow.Right : shadow.Bottom;
                    PaintShadow(controlRendering, graphics, from, to, horizontal, RulerShadowColor);
                }

                /// <summary>
                /// Shades the parts of the ruler outside the page margins with the outer background
                /// color: from the glyph's start to the first margin, and from the second margin to
                /// the glyph's end.
                /// </summary>
                protected void PaintMarginShadows(IControlRendering controlRendering, Graphics graphics, bool horizontal)
                {
                    var margins = Margins;
                    if (!margins.HasValue)
                    {
                        return;
                    }

                    var m = margins.Value;
                    int from1, from2, to1, to2;
                    if (horizontal)
                    {
                        from1 = Bounds.Left;
                        from2 = m.Left;
                        to1 = m.Right;
                        to2 = Bounds.Right;
                    }
                    else
                    {
                        from1 = Bounds.Top;
                        from2 = m.Top;
                        to1 = m.Bottom;
                        to2 = Bounds.Bottom;
                    }

                    PaintShadow(controlRendering, graphics, from1, from2, horizontal, RulerOuterBackColor);
                    PaintShadow(controlRendering, graphics, to1, to2, horizontal, RulerOuterBackColor);
                }

                /// <summary>
                /// Draws an indicator image centered on each margin, or on LastDragLocation for the
                /// margin being dragged. The first indicator is skipped when its start would fall
                /// before the ruler's start, and the second when its start lies past the ruler's
                /// end. Example: a 9-pixel indicator at margin X 100 is drawn from X 96, because 9
                /// / 2 is 4 in integer division.
                /// </summary>
                protected void PaintMargins(IControlRendering controlRendering, Graphics graphics, bool horizontal)
                {
                    if (!Margins.HasValue || MarginIndicator == null)
                    {
                        return;
                    }

                    var m = Margins.Value;
                    var bounds = Bounds;

                    if (horizontal)
                    {
                        var left = (DraggedMargin == MarginType.First ? LastDragLocation.X : m.Left) -
                                    MarginIndicator.Width / 2;
                        var right = (DraggedMargin == MarginType.Second ? LastDragLocation.X : m.Right) - MarginIndicator.Width / 2;
                        if (left >= bounds.Left)
                        {
                            controlRendering.DrawImage(graphics, MarginIndicator, left, 0);
                        }
                        if (right <= bounds.Right)
                        {
                            controlRendering.DrawImage(graphics, MarginIndicator, right, 0);
                        }
                    }
                    else
                    {
                        var top = (DraggedMargin == MarginType.First ? LastDragLocation.Y : m.Top) -
                                   MarginIndicator.Height / 2;
                        var bottom = (DraggedMargin == MarginType.Second ? LastDragLocation.Y : m.Bottom) - MarginIndicator.Height / 2;
                        if (top >= bounds.Top)
                        {
                            controlRendering.DrawImage(graphics, MarginIndicator, 0, top);
                        }
                        if (bottom <= bounds.Bottom)
                        {
                            controlRendering.DrawImage(graphics, MarginIndicator, 0, bottom);
                        }
                    }
                }
            }

            /// <summary>
            /// Square in the top-left corner where the two rulers meet. It uses
            /// DefaultControlBehavior, so clicks on it don't drag margins, has no margin indicator,
            /// and draws a convex inner square while the report is selected and a concave one
            /// otherwise.
            /// </summary>
            private sealed class CornerGlyph : RulerGlyph
            {
                public CornerGlyph(Ruler ruler) : base(ruler, new DefaultControlBehavior())
                {
                }

                protected override Image MarginIndicator => null;

                public override Rectangle Bounds => new Rectangle(0, 0, Width, Height);

                public override void Paint(PaintEventArgs pe)
                {
                    if (pe?.Graphics == null)
                    {
                        return;
                    }

                    var backBrush = new SolidBrush(RulerBackColor);
                    var bounds = Bounds;
                    pe.Graphics.FillRectangle(backBrush, bounds);

                    var innerRectangle = new Rectangle(LeftOffset, TopOffset, InnerWidth, InnerHeight);
                    // _isSelected is updated by OnSelectionChanged, which then repaints the
                    // adorner window, so this paint follows the report's selection state.
                    if (_ruler._rootDesigner._isSelected)
                    {
                        ControlRendering.DrawHorizontalConvexRectangle(innerRectangle, pe.Graphics,
                            RulerInnerBackColor,
                            RulerBorderColor);
                    }
                    else
                    {
                        ControlRendering.DrawHorizontalConcaveRectangle(innerRectangle, pe.Graphics,
                            RulerInnerBackColor,
                            RulerBorderColor);
                    }
                }
            }

            /// <summary>
            /// Top ruler strip with ticks and numbers along X, left and right margin indicators,
            /// and margin dragging along X.
            /// </summary>
            private sealed class HorizontalGlyph : RulerGlyph
            {
                private Image _marginIndicator;

                public HorizontalGlyph(Ruler ruler) : base(ruler)
                {
                }

                /// <summary>
                /// The indicator image is made transparent once, on first use, and then cached.
                /// </summary>
                protected override Image MarginIndicator => _marginIndicator ?? (_marginIndicator = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.MakeTransparent(CommonResources.margin_vert));

                public override Rectangle Bounds
                {
                    get
                    {
                        // The strip starts one pixel before X = Width so its edge overlaps the
                        // corner, reaches the root control's right edge, and is shortened by the
                        // scroll bar width when the sections panel shows a vertical scroll bar.
                        var w = _ruler._rootDesigner.Width - Width + 1;
                        if (_ruler._rootDesigner.SectionsPanel is Panel panel && panel.VerticalScroll.Visible)
                        {
                            w -= SystemInformation.VerticalScrollBarWidth;
                        }

                        return new Rectangle(Width - 1, 0, w, Height);
                    }
                }

                /// <summary>
                /// A point outside the strip vertically, or a report without margins, gives None.
                /// Otherwise the hit zone is the indicator width centered on each margin, with the
                /// left margin checked first when the two overlap; a 9-pixel indicator at margin X
                /// 100 covers X 96 to 104.
                /// </summary>
                internal override MarginType HitTestMargins(Point p)
                {
                    if (p.Y < Bounds.Top || Bounds.Bottom < p.Y)
                    {
                        return MarginType.None;
                    }
                    var margins = Margins;
                    if (!margins.HasValue)
                    {
                        return MarginType.None;
                    }

                    var indicatorWidth = MarginIndicator?.Width ?? 0;
                    var m = margins.Value;
                    if (m.Left - indicatorWidth / 2 <= p.X && p.X <= m.Left + indicatorWidth / 2)
                    {
                        return MarginType.First;
                    }
                    if (m.Right - indicatorWidth / 2 <= p.X && p.X <= m.Right + indicatorWidth / 2)
                    {
                        return MarginType.Second;
                    }

                    return MarginType.None;
                }

                /// <summary>
                /// Repaints a column one indicator wide, centered on p.X, across the full ruler
                /// height.
                /// </summary>
                internal override void InvalidateAtPoint(Point p)
                {
                    var indicatorWidth = MarginIndicator?.Width ?? 0;
                    Invalidate(new Rectangle(p.X - indicatorWidth / 2, Bounds.Y, indicatorWidth, Bounds.Height));
                }

                internal override void InvalidateFromTo(int from, int to)
                {
                    Invalidate(new Rectangle(from, Bounds.Y, to - from, Bounds.Height));
                }

                /// <summary>
                /// The drag origin is the margin's X position on the ruler's top edge.
                /// </summary>
                internal override Point GetMarginOrigin(MarginType type)
                {
                    var m = Margins;
                    if (!m.HasValue)
                    {
                        return Point.Empty;
                    }

                    var margins = m.Value;

                    switch (type)
                    {
                        case MarginType.First:
                            return new Point(margins.Left, Bounds.Y);
                        case MarginType.Second:
                            return new Point(margins.Right, Bounds.Y);
                        default:
                            return Point.Empty;
                    }
                }

                /// <summary>
                /// Only the X range is checked for the horizontal ruler.
                /// </summary>
                internal override bool ValidateLocation(Point p)
                {
                    return Bounds.Left <= p.X && p.X <= Bounds.Right;
                }

                /// <summary>
                /// Turns the drag distance into a new margin length. The distance is added to the
                /// left margin and subtracted from the right one, since dragging the right
                /// indicator rightwards narrows that margin. Lengths are clamped at 0 and rounded
                /// back into the margin's original unit. Example: a left margin of 96 pixels shown
                /// at X 120 and dragged to X 150 becomes 96 + 30 = 126 pixels.
                /// </summary>
                internal override void ApplyMargins()
                {
                    if (DraggedMargin == MarginType.None || !Margins.HasValue)
                    {
                        return;
                    }

                    var margins = Margins.Value;

                    if (DraggedMargin == MarginType.First)
                    {
                        var dx = LastDragLocation.X - margins.Left;
                        var mrgn = MarginsProvider.Margins;
                        var left = Math.Max(0, ConversionService.ToDisplayWidth(mrgn.Left) + dx);
                        MarginsProvider.Margins = new DesignMargins(
                            ConversionService.XToRoundedDesignLength(left, mrgn.Left.OriginalUnit),
                            mrgn.Right, mrgn.Top, mrgn.Bottom);
                    }
                    else if (DraggedMargin == MarginType.Second)
                    {
                        // dx is positive when the right indicator moves left, which widens the
                        // right margin; a margin line at 700 dragged to 680 adds 20 pixels.
                        var dx = margins.Right - LastDragLocation.X;
                        var mrgn = MarginsProvider.Margins;
                        var right = Math.Max(0, ConversionService.ToDisplayWidth(mrgn.Right) + dx);
                        MarginsProvider.Margins = new DesignMargins(mrgn.Left,
                            ConversionService.XToRoundedDesignLength(right, mrgn.Right.OriginalUnit),
                            mrgn.Top, mrgn.Bottom);
                    }
                }

                /// <summary>
                /// Paints three bands from top to bottom: a TopOffset-high background strip, the
                /// concave inner band with shadows, out-of-margin areas and ticks, and the
                /// remaining outer strip with its bottom border line. Margin indicators are drawn
                /// last so they sit on top of everything.
                /// </summary>
                public override void Paint(PaintEventArgs pe)
                {
                    if (pe?.Graphics == null)
                    {
                        return;
                    }

                    var backBrush = new SolidBrush(RulerBackColor);
                    var bounds = Bounds;

                    bounds.Height = TopOffset;
                    pe.Graphics.FillRectangle(backBrush, bounds);

                    bounds.Y = TopOffset;
                    bounds.Height = InnerHeight;
                    ControlRendering.DrawHorizontalConcaveRectangle(bounds, pe.Graphics, RulerInnerBackColor, RulerBorderColor);

                    PaintGenericShadows(ControlRendering, pe.Graphics, true);
                    PaintMarginShadows(ControlRendering, pe.Graphics, true);
                    DrawTicks(pe.Graphics, bounds);

                    // The outer strip starts where the inner band ends and runs to the full ruler
                    // height.
                    bounds.Y = bounds.Top + bounds.Height;
                    bounds.Height = Height - bounds.Top;
                    pe.Graphics.FillRectangle(backBrush, bounds);
                    var horFrameLow = bounds;
                    // Shifted one pixel right and widened by one so the bottom border line extends
                    // past the strip's right end.
                    horFrameLow.X += 1;
                    horFrameLow.Width += 1;
                    pe.Graphics.DrawLine(new Pen(RulerOuterBorderColor), horFrameLow.Left, horFrameLow.Bottom - 1, horFrameLow.Right,
                        horFrameLow.Bottom - 1);

                    PaintMargins(ControlRendering, pe.Graphics, true);
                }

                /// <summary>
                /// Draws tick marks and unit numbers along the inner band. Zero is aligned with the
                /// left edge of the first section, or of the panel when there are no sections, in
                /// adorner coordinates, so the scale scrolls with the report. dpi here is pixels
                /// per tick: DpiX divided by ticks per inch, or by 2.54 and ticks per centimetre,
                /// times the zoom. Example at 96 DPI, 100% zoom and inches: 12 pixels per tick, a
                /// long fourth tick, and a number every 96 pixels.
                /// </summary>
                private void DrawTicks(Graphics graphics, Rectangle rectangle)
                {
                    if (_ruler?._rootDesigner?.ReportDesigner == null)
                    {
                        return;
                    }
                    var font = new Font(FontName, FontSize);
                    var originalState = graphics.Save();
                    try
                    {
                        var r = rectangle;
                        // Offsetting the clip one pixel right excludes the band's first pixel
                        // column from the tick drawing.
                        r.Offset(1, 0);
                        graphics.SetClip(r);

                        var isMetric = _ruler._rootDesigner.ReportDesigner.RulerUnits == MeasurementUnits.Metric;
                        float dpi;
                        if (isMetric)
                        {
                            dpi = graphics.DpiX / CmPerInch / TicksPerCm;
                        }
                        else
                        {
                            dpi = graphics.DpiX / TicksPerInch;
                        }

                        dpi *= ConversionService.ScalingFactor;

                        var control = _ruler._rootDesigner._sections.Count <= 0
                                          ? (Control)_ruler._rootDesigner._sections
                                          : _ruler._rootDesigner._sections[0];
                        var c = _ruler._rootDesigner._behaviorService.ControlToAdornerWindow(control);
                        float offset = c.X;

                        int smallTickHeight = rectangle.Height / 6;
                        int smallTickTop = rectangle.Top + (rectangle.Height - smallTickHeight) / 2;
                        var smallTick = new Rectangle(0, smallTickTop, 1, smallTickHeight);

                        var bigTick = smallTick;
                        bigTick.Height = rectangle.Height / 3;
                        bigTick.Y = rectangle.Top + (rectangle.Height - bigTick.Height) / 2;

                        // Zero is always printed at the section origin, even when that lies left
                        // of the visible band, where the clip hides it.
                        int i = 0;
                        PaintNumber(i, graphics, font, rectangle, offset);
                        int total = isMetric ? TicksPerCm : TicksPerInch;
                        while (offset < rectangle.Right)
                        {
                            for (int j = 1; j < total; j++)
                            {
                                offset += dpi;
                                // Ticks are skipped when they would be 2 pixels or less apart,
                                // leaving only numbers; metric at 96 DPI gives about 9.45 pixels
                                // per tick, which drops to about 1.89 at 20% zoom.
                                if (dpi > 2)
                                {
                                    // The middle tick, index total / 2 (4 of 8 for inches, 2 of 4
                                    // for centimetres), is drawn longer to mark the half unit.
                                    var r1 = total / 2 == j ? bigTick : smallTick;
                                    r1.X = (int)offset;
                                    graphics.FillRectangle(new SolidBrush(RulerTextColor), r1);
                                }
                            }

                            offset += dpi;
                            // Stops before printing a number at or beyond the band's right edge.
                            if (offset >= rectangle.Right)
                            {
                                return;
                            }

                            PaintNumber(++i, graphics, font, rectangle, offset);
                        }
                    }
                    finally
                    {
                        font.Dispose();
                        graphics.Restore(originalState);
                    }
                }

                /// <summary>
                /// Centers the number horizontally on offset and vertically in the band; the
                /// integer divisions in fromTop drop half pixels.
                /// </summary>
                private void PaintNumber(int number, Graphics graphics, Font font, Rectangle rectangle, float offset)
                {
                    float fromTop = ((rectangle.Top + rectangle.Bottom) / 2) - ((font.Height - 1) / 2);
                    using (StringFormat stringFormat = new StringFormat(StringFormat.GenericDefault))
                    {
                        stringFormat.Alignment = StringAlignment.Center;
                        graphics.DrawString(number.ToString(), font, new SolidBrush(RulerTextColor), offset, fromTop, stringFormat);
                    }
                }
            }

            /// <summary>
            /// Left ruler strip. Unlike the horizontal ruler, its ticks start again at zero for
            /// every section, so each section gets its own scale aligned with its top.
            /// </summary>
            private sealed class VerticalGlyph : RulerGlyph
            {
                private Image _marginIndicator;

                public VerticalGlyph(Ruler ruler) : base(ruler)
                {
                }

                protected override Image MarginIndicator => _marginIndicator ?? (_marginIndicator = GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.MakeTransparent(CommonResources.margin_horz));

                public override Rectangle Bounds
                {
                    get
                    {
                        // Starts below the corner at Y = Height and is shortened by the scroll bar
                        // height when the sections panel shows a horizontal scroll bar.
                        var h = _ruler._rootDesigner.Height - Height;
                        if (_ruler._rootDesigner.SectionsPanel is Panel panel && panel.HorizontalScroll.Visible)
                        {
                            h -= SystemInformation.HorizontalScrollBarHeight;
                        }

                        return new Rectangle(0, Height, Width, h);
                    }
                }

                /// <summary>
                /// Works like HorizontalGlyph.HitTestMargins along Y, checking the top margin
                /// before the bottom one.
                /// </summary>
                internal override MarginType HitTestMargins(Point p)
                {
                    if (p.X < Bounds.Left || Bounds.Right < p.X)
                    {
                        return MarginType.None;
                    }
                    var margins = Margins;
                    if (!margins.HasValue)
                    {
                        return MarginType.None;
                    }

                    var indicatorHeight = MarginIndicator?.Height ?? 0;
                    var m = margins.Value;
                    if (m.Top - indicatorHeight / 2 <= p.Y && p.Y <= m.Top + indicatorHeight / 2)
                    {
                        return MarginType.First;
                    }
                    if (m.Bottom - indicatorHeight / 2 <= p.Y && p.Y <= m.Bottom + indicatorHeight / 2)
                    {
                        return MarginType.Second;
                    }

                    return MarginType.None;
                }

                internal override void InvalidateAtPoint(Point p)
                {
                    var indicatorHeight = MarginIndicator?.Height ?? 0;
                    Invalidate(new Rectangle(Bounds.X, p.Y - indicatorHeight / 2, Bounds.Width, indicatorHeight));
                }

                internal override void InvalidateFromTo(int from, int to)
                {
                    Invalidate(new Rectangle(Bounds.X, from, Bounds.Width, to - from));
                }

                /// <summary>
                /// The drag origin is the margin's Y position on the ruler's left edge.
                /// </summary>
                internal override Point GetMarginOrigin(MarginType type)
                {
                    var m = Margins;
                    if (!m.HasValue)
                    {
                        return Point.Empty;
                    }

                    var margins = m.Value;

                    switch (type)
                    {
                        case MarginType.First:
                            return new Point(Bounds.X, margins.Top);
                        case MarginType.Second:
                            return new Point(Bounds.X, margins.Bottom);
                        default:
                            return Point.Empty;
                    }
                }

                /// <summary>
                /// Only the Y range is checked for the vertical ruler.
                /// </summary>
                internal override bool ValidateLocation(Point p)
                {
                    return Bounds.Top <= p.Y && p.Y <= Bounds.Bottom;
                }

                /// <summary>
                /// Same write-back as the horizontal ruler along Y: dragging the top indicator down
                /// adds to the top margin and dragging the bottom indicator up adds to the bottom
                /// margin, both clamped at 0 and rounded into the margin's original unit.
                /// </summary>
                internal override void ApplyMargins()
                {
                    if (DraggedMargin == MarginType.None || !Margins.HasValue)
                    {
                        return;
                    }

                    var margins = Margins.Value;

                    if (DraggedMargin == MarginType.First)
                    {
                        var dy = LastDragLocation.Y - margins.Top;
                        var mrgn = MarginsProvider.Margins;
                        var top = Math.Max(0, ConversionService.ToDisplayWidth(mrgn.Top) + dy);
                        MarginsProvider.Margins = new DesignMargins(mrgn.Left, mrgn.Right,
                            ConversionService.YToRoundedDesignLength(top, mrgn.Top.OriginalUnit),
                            mrgn.Bottom);
                    }
                    else if (DraggedMargin == MarginType.Second)
                    {
                        var dy = margins.Bottom - LastDragLocation.Y;
                        var mrgn = MarginsProvider.Margins;
                        var bottom = Math.Max(0, ConversionService.ToDisplayWidth(mrgn.Bottom) + dy);
                        MarginsProvider.Margins = new DesignMargins(mrgn.Left, mrgn.Right,
                            mrgn.Top,
                            ConversionService.YToRoundedDesignLength(bottom, mrgn.Bottom.OriginalUnit));
                    }
                }

                /// <summary>
                /// Paints the left background strip, the concave inner band with shadows and
                /// out-of-margin areas, the ticks for each section, and the right outer strip with
                /// its border line, then the margin indicators on top.
                /// </summary>
                public override void Paint(PaintEventArgs pe)
                {
                    if (pe?.Graphics == null)
                    {
                        return;
                    }

                    var backBrush = new SolidBrush(RulerBackColor);
                    // Starts one pixel above the bounds and is one pixel taller, so the strip
                    // joins the corner glyph.
                    var bounds = new Rectangle(Bounds.Left, Bounds.Top - 1, LeftOffset, Bounds.Height + 1);
                    pe.Graphics.FillRectangle(backBrush, bounds);

                    bounds.X = LeftOffset;
                    bounds.Width = InnerWidth;
                    ControlRendering.DrawVerticalConcaveRectangle(bounds, pe.Graphics, RulerInnerBackColor, RulerBorderColor);

                    PaintGenericShadows(ControlRendering, pe.Graphics, false);
                    PaintMarginShadows(ControlRendering, pe.Graphics, false);

                    // Each section is located by its top in the adorner window. The first section
                    // gets an extra pass from that top with paintZero set, so a 0 is printed
                    // there, and then every section gets its own section-based pass.
                    for (int i = 0; i < _ruler._rootDesigner._sections.Count; i++)
                    {
                        var section = _ruler._rootDesigner._sections[i];
                        var top = _ruler._rootDesigner._behaviorService.ControlToAdornerWindow(section).Y;
                        if (section.IsFirst)
                        {
                            DrawTicks(pe.Graphics, bounds, top, section.Height, true);
                        }
                        DrawTicks(pe.Graphics, bounds, section);
                    }

                    bounds.X = bounds.Left + bounds.Width;
                    bounds.Width = Width - bounds.Left;
                    pe.Graphics.FillRectangle(backBrush, bounds);
                    pe.Graphics.DrawLine(new Pen(RulerOuterBorderColor), bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom);

                    PaintMargins(ControlRendering, pe.Graphics, false);
                }

                private void DrawTicks(Graphics graphics, Rectangle rectangle, int top, int height, bool paintZero)
                {
                    DrawTicks(graphics, rectangle, null, top, height, paintZero);
                }

                private void DrawTicks(Graphics graphics, Rectangle rectangle, SectionDesigner section)
                {
                    DrawTicks(graphics, rectangle, section, 0, 0, false);
                }

                /// <summary>
                /// Sets up a clipped band for one section, or for an explicit top and height when
                /// section is null, and draws ticks downwards from the band's top. When
                /// Utils.IsFplReport is true for the section's component, the 0 label is always
                /// printed and the band keeps the ruler's height unless the section is taller.
                /// </summary>
                private void DrawTicks(Graphics graphics, Rectangle rectangle, SectionDesigner section, int top, int height, bool paintZero)
                {
                    if (_ruler?._rootDesigner?.ReportDesigner == null)
                    {
                        return;
                    }

                    var font = new Font(FontName, FontSize);
                    var originalState = graphics.Save();
                    try
                    {
                        bool isFpl = section != null && Utils.IsFplReport(section.Component);
                        paintZero = paintZero || isFpl;
                        var sectionHeight = section?.Height ?? height;
                        if (!isFpl || sectionHeight > rectangle.Height)
                        {
                            rectangle.Height = sectionHeight;
                        }

                        // The band's origin follows the section's current position in the adorner
                        // window, so it scrolls with the panel.
                        rectangle.Y = section == null ? top : _ruler._rootDesigner._behaviorService.ControlToAdornerWindow(section).Y;
                        var r = rectangle;

                        // Raises the clip by about half a font height so the 0 label centered on
                        // the section top is not cut off.
                        if (paintZero)
                        {
                            r.Y -= (int)Math.Round((font.Height - 1) / 2f);
                        }

                        // Keeps the clip from reaching above Y = Height. Example: a band from Y
                        // -40 to 260 with Height 23 becomes a clip from 23 to 260.
                        if (r.Top < Height)
                        {
                            if (!isFpl)
                            {
                                r.Height = r.Bottom;
                            }
                            r.Y = Height;
                            r.Height = r.Height - Height;
                        }
                        graphics.SetClip(r);
                        var isMetric = _ruler._rootDesigner.ReportDesigner.RulerUnits == MeasurementUnits.Metric;
                        float dpi;
                        if (isMetric)
                        {
                            dpi = graphics.DpiY / CmPerInch / TicksPerCm;
                        }
                        else
                        {
                            dpi = graphics.DpiY / TicksPerInch;
                        }

                        dpi *= ConversionService.ScalingFactor;

                        float offset = rectangle.Top;

                        int smallTickWidth = rectangle.Width / 6;
                        int smallTickLeft = rectangle.Left + (rectangle.Width - smallTickWidth) / 2;
                        var smallTick = new Rectangle(smallTickLeft, 0, smallTickWidth, 1);

                        var bigTick = smallTick;
                        bigTick.Width = rectangle.Width / 3;
                        bigTick.X = rectangle.Left + (rectangle.Width - bigTick.Width) / 2;

                        int i = 0;
                        if (paintZero)
                        {
                            PaintNumber(i, graphics, font, rectangle, offset);
                        }
                        int total = isMetric ? TicksPerCm : TicksPerInch;
                        // The loop runs to the clip's bottom and prints a number after each whole
                        // unit; anything outside the clip is hidden.
                        while (offset < r.Bottom)
                        {
                            for (int j = 1; j < total; j++)
                            {
                                offset += dpi;
                                if (dpi > 2)
                                {
                                    // RectangleF lets the tick be placed at a fractional offset.
                                    var r1 = (RectangleF)(total / 2 == j ? bigTick : smallTick);
                                    r1.Y = offset;
                                    graphics.FillRectangle(new SolidBrush(RulerTextColor), r1);
                                }
                            }

                            offset += dpi;
                            PaintNumber(++i, graphics, font, rectangle, offset);
                        }

                        // A three-pixel dark band at the bottom of every section except the last
                        // separates it from the next section on the ruler.
                        if (section != null && !section.IsLast)
                        {
                            var bottomShadow = new Rectangle(rectangle.X, rectangle.Bottom - 3, rectangle.Width, 3);
                            using (var shadowBrush = new SolidBrush(ControlPaint.Dark(Color.Silver)))
                            {
                                graphics.FillRectangle(shadowBrush, bottomShadow);
                            }
                        }
                    }
                    finally
                    {
                        font.Dispose();
                        graphics.Restore(originalState);
                    }
                }

                /// <summary>
                /// Numbers are centered one pixel right of the band's middle and vertically on the
                /// tick offset.
                /// </summary>
                private void PaintNumber(int number, Graphics graphics, Font font, Rectangle rectangle, float offset)
                {
                    var fromLeft = ((rectangle.Left + rectangle.Right) / 2) + 1;
                    var fromTop = offset - (font.Height - 1) / 2f;
                    using (var stringFormat = new StringFormat(StringFormat.GenericDefault))
                    {
                        stringFormat.Alignment = StringAlignment.Center;
                        graphics.DrawString(number.ToString(), font, new SolidBrush(RulerTextColor), fromLeft, fromTop,
                            stringFormat);
                    }
                }
            }
        }

        /// <summary>
        /// Raw window message identifiers used by PreProcessNCMessages and WndProc.
        /// </summary>
        private const int WM_NCHITTEST = 0x0084;
        private const int WM_NCMBUTTONDBLCLK = 0x00A9;
        private const int WM_WINDOWPOSCHANGED = 0x0047;

        /// <summary>
        /// Toolbox items that configuration can hide. The third argument is the default used when
        /// the configuration has no boolean value for the setting name: Matrix and the classic
        /// Chart are hidden by default, and the other Chart is shown.
        /// </summary>
        static readonly List<ConfigItem> _configItems = new List<ConfigItem>
        {
            new ConfigItem("EnableMatrix", typeof(PageReportModel.Matrix), false),
            new ConfigItem("EnableChart", typeof(PageReportModel.DV.Chart), true),
            new ConfigItem("EnableChartClassic", typeof(PageReportModel.Chart), false)
        };

        /// <summary>
        /// Every toolbox item created by InitToolbox carries this Require filter, using the same
        /// filter name that is declared on the class.
        /// </summary>
        private static readonly ToolboxItemFilterAttribute[] ToolboxFilter =
        {
            new ToolboxItemFilterAttribute(
                "GrapeCity.QuaveRen.PageReportModel.ReportComponent",
                ToolboxItemFilterType.Require
            )
        };

        /// <summary>
        /// Static and shared by all designer instances; the ruler theme's background setter writes
        /// it and OnPaint reads it.
        /// </summary>
        private static Color RulerPanelBackColor { get; set; } = SystemColors.ControlLight;

        private ReportDefinitionDesigner.AdornerKeyFilter _filter;
        private IServiceContainer _serviceContainer;
        private PageReport _pageReport;
        private BehaviorService _behaviorService;
        private CoreNotificationService _notificationService;
        private ICoreSelectionTrackService _selectionService;
        private TypeResolver _typeResolver;
        private IImageLocator _imageLocator;
        private UndoService _undoService;
        /// <summary>
        /// Set when UpdateUI is requested while an undo is running; OnUndone then performs the
        /// deferred update once.
        /// </summary>
        private bool _uiUpdatePending;
        private ReportSections _sections;
        private Ruler _ruler;
        /// <summary>
        /// Whether the Report itself is selected; the corner glyph draws itself convex while this
        /// is true.
        /// </summary>
        private bool _isSelected;
        private DesignerCultureService _cultureService;
        /// <summary>
        /// Cleanup actions and objects registered by InitCoreServices for the services this
        /// designer created; disposed first in Dispose.
        /// </summary>
        private readonly DisposablesCollection _disposables = new DisposablesCollection();
        private readonly DesignerVerbCollection _verbs = new DesignerVerbCollection();
        private static bool _evalShown;
        private DecorationLayer _decorationLayer;
        private IDesignSurfaceConstraintsService _designSurfaceConstraintsService;
        private ConversionService _conversionService;
        private ReportDefinitionDesignerView _mainView;
        private ICommandProcessor _commandProcessor;
        private IDesignerHost _host;
        private bool _isDisposed;

        public ReportDefinitionDesigner()
        {
            Text = "reportsCoreDesigner";
        }

        /// <summary>
        /// Returns the report designer's layer components, or an empty array when the report
        /// designer, its properties or its layer list is missing.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<IComponent> Layers
        {
            get
            {
                ReportDesigner reportDesigner = ReportDesigner;
                return reportDesigner == null || reportDesigner.DesignerProperties == null ||
                       reportDesigner.DesignerProperties.Layers == null
                    ? new IComponent[0]
                    : (IEnumerable<IComponent>)reportDesigner.DesignerProperties.Layers;
            }
        }

        internal Control SectionsPanel => _sections;
        /// <summary>
        /// True when an IPackageService is available; InitToolbox uses it to choose the tab names.
        /// </summary>
        internal bool VSHosted => this.PackageService != null;

        private IPackageService PackageService =>
            this.GetService(typeof(IPackageService)) as IPackageService;

        /// <summary>
        /// Every service is resolved through the PageReport's site, so before Initialize, or while
        /// the report is not sited, every lookup yields null.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            return _pageReport?.Site?.GetService(serviceType);
        }

        /// <summary>
        /// Cached after the first lookup that finds a host; a null result is looked up again on the
        /// next access.
        /// </summary>
        internal IDesignerHost DesignerHost =>
            _host ?? (_host = GetService(typeof(IDesignerHost)) as IDesignerHost);

        public PageReport PageReport => _pageReport;

        internal BehaviorService BehaviorService => _behaviorService;

        internal ConversionService ConversionService => _conversionService;

        /// <summary>
        /// The order matters: the services must exist before the adorners are built, since the
        /// ruler and sections need the behavior service and decoration layer, and events are
        /// attached last because AttachEvents reads the notification and undo services that
        /// InitCoreServices sets.
        /// </summary>
        internal void Initialize(PageReport document)
        {
            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            _pageReport = document;
            InitCoreServices();
            InitializeAdorners();
            AttachEvents();

            // The root control paints only the squares next to the scroll bars itself; the adorner
            // window draws everything else.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
            UpdateStyles();
        }

        /// <summary>
        /// Fills the Ruler.Height square beside the vertical scroll bar and the Ruler.Width square
        /// beside the horizontal scroll bar with the panel background color, because the shortened
        /// ruler glyphs don't reach those squares.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (_sections != null && _sections.VerticalScroll.Visible)
            {
                Rectangle verticalScrollRect = new Rectangle(Width - SystemInformation.VerticalScrollBarWidth, 0, SystemInformation.VerticalScrollBarWidth, Ruler.Height);
                e.Graphics.FillRectangle(new SolidBrush(RulerPanelBackColor), verticalScrollRect);
            }

            if (_sections != null && _sections.HorizontalScroll.Visible)
            {
                Rectangle horizontalScrollRect = new Rectangle(0, Height - SystemInformation.HorizontalScrollBarHeight, Ruler.Width, SystemInformation.HorizontalScrollBarHeight);
                e.Graphics.FillRectangle(new SolidBrush(RulerPanelBackColor), horizontalScrollRect);
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// Registers the design-time services this designer depends on into the host's
        /// IServiceContainer. Services that may already be present are added only when missing,
        /// while others, such as DesignerActionService, ConversionService, the design surface
        /// constraints, BehaviorService, the designer factory, the part consumer, the image locator
        /// and name creation, are added for this report without a check. Services whose Initialize
        /// needs the populated container are queued and initialized at the end.
        /// </summary>
        private void InitCoreServices()
        {
            _serviceContainer = this.DesignerHost.GetService(typeof(IServiceContainer)) as IServiceContainer;
            // Without a container nothing is registered, and the service fields stay null.
            if (_serviceContainer == null)
            {
                return;
            }

            // Puts this designer in place as the ITypeDescriptorFilterService and keeps the
            // previous one to delegate to.
            InstallCustomFilterService();

            List<Action<IServiceProvider>> initializedServices = new List<Action<IServiceProvider>>();

            if (_serviceContainer.GetService(typeof(ICoreSelectionTrackService)) == null)
            {
                var coreSelectionTrackService = new CoreSelectionTrackService();
                _serviceContainer.AddService(typeof(ICoreSelectionTrackService), coreSelectionTrackService);
                initializedServices.Add(coreSelectionTrackService.Initialize);
            }

            // The configuration provider lives in GlobalServices.Instance rather than in this
            // container and is added only when absent.
            if (GlobalServices.Instance.GetService(typeof(IConfigurationProvider)) == null)
            {
                GlobalServices.Instance.AddService(typeof(IConfigurationProvider), new DesignerConfigurationProvider());
            }
            _typeResolver = GlobalServices.Instance.GetService(typeof(TypeResolver)) as TypeResolver;
            _selectionService = this.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;

            var designerActionUiService = _serviceContainer.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
            if (designerActionUiService == null)
            {
                _serviceContainer.AddService(typeof(DesignerActionUIService), new DesignerActionUIService());
            }

            _serviceContainer.AddService(typeof(DesignerActionService), new DesignerActionService());

            if (_serviceContainer.GetService(typeof(CoreUIService)) == null)
            {
                _serviceContainer.AddService(typeof(CoreUIService), new CoreUIService(_serviceContainer));
            }

            if (this.GetService(typeof(IUIServiceEx)) == null)
            {
                // Registered on the host with a creator callback, so UiServiceExImpl is built only
                // when first requested; _host was filled by the DesignerHost call at the start of
                // this method.
                _host.AddService(typeof(IUIServiceEx), (b, t) => new UiServiceExImpl(this));
            }

            _notificationService = _serviceContainer.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
            if (_notificationService == null)
            {
                _notificationService = new CoreNotificationService(_serviceContainer);
                _serviceContainer.AddService(typeof(CoreNotificationService), _notificationService);
            }

            if (!(_serviceContainer.GetService(typeof(CoreTransactionService)) is CoreTransactionService))
            {
                _serviceContainer.AddService(typeof(CoreTransactionService), new CoreTransactionService(_serviceContainer));
            }

            // An UndoService created here belongs to this designer: its removal from the container
            // and its disposal are queued in _disposables.
            _undoService = _serviceContainer.GetService(typeof(UndoService)) as UndoService;
            if (_undoService == null)
            {
                _undoService = new UndoService();
                _serviceContainer.AddService(typeof(UndoService), _undoService);
                initializedServices.Add(_undoService.Initialize);
                _disposables.Add(() => _serviceContainer.RemoveService(typeof(UndoService)));
                _disposables.Add(_undoService);
            }

            // Likewise, a command processor service created here is disposed and unregistered
            // together with this designer.
            if (_serviceContainer.GetService(typeof(ICommandTarget)) == null)
            {
                _serviceContainer.AddService(
                    typeof(ICommandTarget),
                    new CommandProcessorService(_serviceContainer).DisposeWith(_disposables));
                _disposables.Add(() => _serviceContainer.RemoveService(typeof(ICommandTarget)));
            }

            _conversionService = new ConversionService(_serviceContainer);
            _serviceContainer.AddService(typeof(ConversionService), _conversionService);

            var designSurfaceConstraintsService = new DesignSurfaceConstraintsService();
            _serviceContainer.AddService(typeof(IDesignSurfaceConstraintsService), designSurfaceConstraintsService);
            initializedServices.Add(designSurfaceConstraintsService.Initialize);

            // The behavior service gets this control as its host; the key filter, decoration
            // layer, ruler and sections panel all depend on it, so it is created before them.
            _behaviorService = new BehaviorService(_serviceContainer, this);
            _serviceContainer.AddService(typeof(BehaviorService), _behaviorService);

            // IReportDesignerFactory
            _serviceContainer.AddService(typeof(IReportDesignerFactory), this);

            //PageReportPartConsumer
            _serviceContainer.AddService(typeof(IReportPartConsumer), new PageReportPartConsumer(DesignerHost));

            // smart dialogs
            if (_serviceContainer.GetService(typeof(SmartDialogService)) == null)
            {
                _serviceContainer.AddService(typeof(SmartDialogService), new SmartDialogService(_serviceContainer));
            }

            // image locator
            _imageLocator = new DesignImageLocator(_pageReport);
            _serviceContainer.AddService(typeof(IImageLocator), _imageLocator);

            // component name provider
            if (_serviceContainer.GetService(typeof(INameCreationService)) != null)
            {
                _serviceContainer.RemoveService(typeof(INameCreationService));
            }

            _serviceContainer.AddService(typeof(INameCreationService),
                new NameCreationService(_pageReport));

            // adorner key filter
            _filter = new AdornerKeyFilter(this);

            _cultureService = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;

            // The decoration layer and the ruler are created here, but their adorners are added to
            // the behavior service by InitializeAdorners.
            _decorationLayer = new DecorationLayer(this, _behaviorService);
            _serviceContainer.AddService(typeof(DecorationLayer), _decorationLayer);

            //ruler
            _ruler = new Ruler(this);

            // The ruler is registered with the package's theme manager when there is one, and with
            // the host's IThemeManager when one exists, so themes reach its glyph colors.
            PackageService?.ThemeManager?.AddControl(_ruler);

            _serviceContainer.AddService(typeof(Ruler), _ruler);

            IThemeManager themeManager = _host.GetService(typeof(IThemeManager)) as IThemeManager;
            themeManager?.AddControl(_ruler);

            if (_serviceContainer.GetService(typeof(ITileProvidersManager)) == null)
            {
                IConfigurationManager configurationManager = GlobalServices.Instance.EnsureConfigurationManager(null);
                _serviceContainer.AddService(typeof(ITileProvidersManager), new ConfigurableTileProvidersManager(configurationManager));
            }

            if (_serviceContainer.GetService(typeof(IErrorMessageProvider)) == null)
            {
                _serviceContainer.AddService(typeof(IErrorMessageProvider), new ErrorMessageProvider());
            }

            // The queued initializers run last in reverse order of queuing (design surface
            // constraints, then the undo service, then the selection tracker, for whichever were
            // created), each receiving the populated container.
            foreach (Action<IServiceProvider> initServiceAction in initializedServices.Reverse<Action<IServiceProvider>>())
            {
                initServiceAction(_serviceContainer);
            }
        }

        /// <summary>
        /// Only a PageReport is accepted as the root component.
        /// </summary>
        void IDesigner.Initialize(IComponent component)
        {
            if (!(component is PageReport))
            {
                throw new ArgumentException("Invalid component type", nameof(component));
            }

            Initialize((PageReport)component);
        }

        /// <summary>
        /// Rebuilds the toolbox for the current report: it clears both report tabs, applies
        /// configuration visibility, adds every item the root designer supports to the tab matching
        /// the report kind, and on the built-in toolbox shows only that tab. It returns without
        /// changes when there is no core toolbox service or no items, and returns after clearing
        /// the tabs when the host has no root component or its designer is not an IToolboxUser.
        /// </summary>
        public void InitToolbox()
        {
            CoreToolboxService toolboxService = GlobalServices.Instance.GetService(typeof(CoreToolboxService)) as CoreToolboxService;
            if (toolboxService == null)
            {
                return;
            }
            List<ToolboxItemInfo> toolboxItems = toolboxService.GetToolboxItems().ToList();
            if (toolboxItems == null || toolboxItems.Count == 0)
            {
                return;
            }

            // Falls back to a null toolbox service so the calls below need no null checks.
            IToolboxService toolboxService2 = this.DesignerHost.GetService(typeof(IToolboxService)) as IToolboxService ??
                                              NullableToolboxService.Instance;
            bool isFplReport = Utils.IsFplReport(_pageReport);
            // Tab names differ depending on VSHosted.
            string fplTab = VSHosted
                ? CommonResources.DataDynamicsReportsTabName
                : CommonResources.DataDynamicsReportsTabNameEud;
            string rdlTab = VSHosted
                ? CommonResources.RdlReportsTabName
                : CommonResources.RdlReportsTabNameEud;
            RemoveToolBoxItems(toolboxService2, fplTab);
            RemoveToolBoxItems(toolboxService2, rdlTab);
            string currentTab = isFplReport
                ? fplTab
                : rdlTab;

            IDesignerHost designerHost = this.DesignerHost;
            if (designerHost.RootComponent == null)
            {
                return;
            }
            IToolboxUser toolboxUser = designerHost.GetDesigner(designerHost.RootComponent) as IToolboxUser;
            if (toolboxUser == null)
            {
                return;
            }

            ApplyVisibilitySettings(toolboxItems);
            foreach (ToolboxItemInfo toolboxItemInfo in toolboxItems)
            {
                ToolboxItem toolboxItem = new ToolboxItem(Type.GetTypeFromHandle(toolboxItemInfo.TypeHandle))
                {
                    Filter = ToolboxFilter
                };

                if (toolboxUser.GetToolSupported(toolboxItem))
                {
                    // Display names come from the toolbox resources, keyed by the item's display
                    // name or else its type name, and fall back to that key.
                    string displayName = toolboxItemInfo.DisplayName ?? toolboxItemInfo.Type.Name;
                    toolboxItem.DisplayName = GrapeCity.QuaveRen.Design.Resources.Toolbox
                        .ToolboxResources.ResourceManager.GetString(displayName) ?? displayName;
                    toolboxItem.Bitmap = toolboxItemInfo.Bitmap;
                    toolboxService2.AddToolboxItem(toolboxItem, currentTab);
                }
            }

            if (toolboxService2 is GrapeCity.QuaveRen.Design.Toolbox.BaseToolbox bt)
            {
                bt.Selected = null;
                foreach (var group in bt.Groups)
                {
                    group.Visible = group.Text == currentTab;
                }
            }

            toolboxService2.SelectedCategory = currentTab;
            toolboxService2.Refresh();
        }

        /// <summary>
        /// Removes an item when its setting parses to false, or when the setting is missing or not
        /// a boolean and the item's default is disabled. Example: with no EnableMatrix setting the
        /// Matrix item is removed, with EnableMatrix set to true it stays, and with EnableChart set
        /// to false the Chart item is removed.
        /// </summary>
        private void ApplyVisibilitySettings(List<ToolboxItemInfo> toolboxItems)
        {
            foreach (ConfigItem config in _configItems)
            {
                bool? state = GetStateFlag(config.Name);
                if (state != null && !(bool)state || (state == null && !config.Enabled))
                {
                    ToolboxItemInfo tool = toolboxItems.FirstOrDefault(_ => _.Type == config.Type);
                    if (toolboxItems.Contains(tool))
                    {
                        toolboxItems.Remove(tool);
                    }
                }
            }
        }

        /// <summary>
        /// Reads a boolean setting by key and returns true or false when the value parses, or null
        /// when there is no configuration or the value is not a boolean string. Without a global
        /// configuration manager, one is built from the configuration provider and, when a host is
        /// known, registered globally for later calls.
        /// </summary>
        private bool? GetStateFlag(string key)
        {
            if (!(GlobalServices.Instance.GetService(typeof(IConfigurationManager)) is IConfigurationManager manager))
            {
                if (!(GlobalServices.Instance.GetService(typeof(IConfigurationProvider)) is IConfigurationProvider provider))
                {
                    return null;
                }

                manager = new ReportingConfiguration(provider);
                if (_host != null)
                {
                    GlobalServices.Instance.AddService(typeof(IConfigurationManager), manager);
                }
            }

            if (bool.TryParse(manager.Settings[key], out var isEnabled))
            {
                return isEnabled;
            }

            return null;
        }
        /// <summary>
        /// The tab's items are copied into an array first, so removing them doesn't change the
        /// collection being enumerated.
        /// </summary>
        static void RemoveToolBoxItems(IToolboxService toolboxService, string reportDesignerTab)
        {
            var toolboxItems = toolboxService.GetToolboxItems(reportDesignerTab);
            if (toolboxItems == null || toolboxItems.Count <= 0)
            {
                return;
            }
            var array = new ToolboxItem[toolboxItems.Count];
            toolboxItems.CopyTo(array, 0);
            foreach (var toolboxItem in array)
            {
                toolboxService.RemoveToolboxItem(toolboxItem, reportDesignerTab);
            }
        }

        IComponent IDesigner.Component => _pageReport;

        public void DoDefaultAction()
        {
        }

        public DesignerVerbCollection Verbs => _verbs;

        /// <summary>
        /// Only the default view technology is supported; the view is the lazily created
        /// ReportDefinitionDesignerView.
        /// </summary>
        object IRootDesigner.GetView(ViewTechnology technology)
        {
            if (technology == ViewTechnology.Default)
            {
                return this.MainView;
            }
            throw new NotSupportedException("Specified ViewTechnology not supported.");
        }

        ViewTechnology[] IRootDesigner.SupportedTechnologies => new[] { ViewTechnology.Default };

        /// <summary>
        /// Calls Utils.SiteReportComponent first so the host can resolve a designer for the
        /// component, then adds that designer to the behavior service's default adorner before
        /// returning it. Returns null for a null component or a designer that is not a
        /// ReportComponentDesigner.
        /// </summary>
        ReportComponentDesigner IReportDesignerFactory.GetDesigner(PageReportModel.IReportComponent reportComponent)
        {
            if (reportComponent == null)
            {
                return null;
            }

            Utils.SiteReportComponent(DesignerHost, reportComponent);
            var componentDesigner = DesignerHost.GetDesigner(reportComponent) as ReportComponentDesigner;
            if (componentDesigner == null)
            {
                return null;
            }
            _behaviorService.AddToDefaultAdorner(componentDesigner);
            return componentDesigner;
        }

        /// <summary>
        /// Adds the picked tool at the starting point, then tells the behavior service that the
        /// selected toolbox item was used.
        /// </summary>
        void IToolboxUser.ToolPicked(ToolboxItem tool)
        {
            if (tool == null)
            {
                throw new ArgumentNullException(nameof(tool));
            }

            this.AddNewComponent(Utils.GetType(tool));
            if (_behaviorService != null)
            {
                _behaviorService.SelectedToolboxItemUsed();
            }
        }

        bool IToolboxUser.GetToolSupported(ToolboxItem tool)
        {
            if (tool == null)
            {
                throw new ArgumentNullException(nameof(tool));
            }

            return Utils.GetToolSupported(_pageReport, Utils.GetType(tool));
        }

        /// <summary>
        /// The origin in centimetres when the culture service reports metric units, otherwise
        /// Length.Zero.
        /// </summary>
        private DesignPoint GetStartingPoint()
        {
            var zeroLength = PageReportModel.Length.Zero;
            if (_cultureService != null && _cultureService.IsMetric)
            {
                zeroLength = new PageReportModel.Length(0, PageReportModel.Length.Unit.Centimeters);
            }

            return new DesignPoint(zeroLength, zeroLength);
        }

        internal bool AddNewComponent(Type reportItemType)
        {
            var location = GetStartingPoint();
            return AddNewComponent(reportItemType, location);
        }

        /// <summary>
        /// Adds a new item of the given type to the container chosen by
        /// GetAcceptedCompositeDesigner; returns false when there is no type or no container.
        /// </summary>
        internal bool AddNewComponent(Type reportItemType, DesignPoint location)
        {
            if (reportItemType == null)
            {
                return false;
            }

            var reportComponentDesigner = GetAcceptedCompositeDesigner(reportItemType);
            if (reportComponentDesigner == null)
            {
                Trace.TraceWarning("Can't add item to the container");
                return false;
            }
            reportComponentDesigner.Add(reportItemType, location, new DesignSize());
            return true;
        }

        /// <summary>
        /// Adds an existing item inside a designer transaction. The transaction is committed only
        /// when both Add and onAdded finish; otherwise it is ended as failed and the exception
        /// propagates.
        /// </summary>
        internal bool AddComponent(PageReportModel.ReportItem component, DesignPoint location, Action onAdded = null)
        {
            var compositeDesigner = GetAcceptedCompositeDesigner(component);
            var reportComponentDesigner = compositeDesigner as ReportComponentDesigner;
            if (reportComponentDesigner == null || !compositeDesigner.CanAccept(component))
            {
                return false;
            }

            bool success = false;
            reportComponentDesigner.StartTransaction();
            try
            {
                compositeDesigner.Add(component, location);
                onAdded?.Invoke();

                success = true;
            }
            finally
            {
                reportComponentDesigner.EndTransaction(success);
            }
            return true;
        }

        /// <summary>
        /// Chooses the container for an added item. When nothing or the Report is selected, it
        /// returns the body designer, or the Utils.GetFplDesigner result when Utils.IsFplReport is
        /// true, unless the master content service protects the body. Otherwise it walks from the
        /// selected item's designer up through its parents and returns the first composite designer
        /// that accepts data. Returns null when the host, the sections or the selection service is
        /// missing, or when no designer accepts.
        /// </summary>
        private IReportItemCompositeDesigner GetAcceptedCompositeDesigner(object data)
        {
            if (DesignerHost == null)
            {
                return null;
            }

            if (_sections == null)
            {
                return null;
            }

            if (_selectionService == null)
            {
                return null;
            }

            var selectedReportComponent = _selectionService.PrimarySelection as PageReportModel.ReportComponent;
            var mcService = this._serviceContainer.GetService<PageReportModel.IMasterContentService>();
            if (selectedReportComponent is PageReportModel.Report || selectedReportComponent == null)
            {
                if (!(PageReport.Report != null && Utils.IsItemProtected(mcService, PageReport.Report.Body)))
                {
                    return Utils.IsFplReport(PageReport.Report)
                        ? Utils.GetFplDesigner(PageReport.Report, DesignerHost)
                        : _sections.BodyDesigner;
                }
            }
            else
            {
                for (ReportComponentDesigner selectedReportComponentDesigner =
                        DesignerHost.GetDesigner(selectedReportComponent) as ReportComponentDesigner;
                    selectedReportComponentDesigner != null;
                    selectedReportComponentDesigner = selectedReportComponentDesigner.Parent)
                {
                    var acceptor = selectedReportComponentDesigner as IReportItemCompositeDesigner;
                    if (acceptor != null && acceptor.CanAccept(data))
                    {
                        return acceptor;
                    }
                }
            }

            return null;
        }

        internal void UpdateAllSections(SectionDesigner updatedSection, int deltaX, int deltaY)
        {
            if (_sections == null)
            {
                return;
            }

            _sections.UpdateAll(updatedSection, deltaX, deltaY);
        }

        /// <summary>
        /// The sections panel's live control collection, in header, body, footer order.
        /// </summary>
        internal ICollection GetAllSections()
        {
            return _sections.Controls;
        }

        internal ReportDefinitionDesignerView MainView => _mainView ?? (_mainView = new ReportDefinitionDesignerView(this));

        internal Viewer.Win.Viewer ReportViewer => MainView.ReportViewer;

        /// <summary>
        /// Closes an active in-place text editor on the primary selection at once; it does nothing
        /// unless the selection is a text item whose editor is active.
        /// </summary>
        internal void ExitEditModeImmediately()
        {
            if (_selectionService == null)
            {
                return;
            }

            var uiService = _serviceContainer.GetService(typeof(CoreUIService)) as CoreUIService;
            if (uiService == null)
            {
                return;
            }

            var selectedObject = _selectionService.PrimarySelection as IComponent;
            if (selectedObject == null)
            {
                return;
            }

            TextItemDesigner designer = DesignerHost.GetDesigner(selectedObject) as TextItemDesigner;
            if (designer == null || !uiService.IsInPlaceEditorActive(designer))
            {
                return;
            }

            designer.DeactivateEditorImmediately();
        }

        #region ITypeDescriptorFilterService

        /// <summary>
        /// The filter service registered before this designer took over; every filter method
        /// delegates to it.
        /// </summary>
        private ITypeDescriptorFilterService oldService;

        /// <summary>
        /// Swaps this designer in as the container's ITypeDescriptorFilterService;
        /// RemoveCustomFilterService puts the saved service back on dispose.
        /// </summary>
        private void InstallCustomFilterService()
        {
            // remove designer's TypeDescriptorFilterService
            oldService =
                _serviceContainer.GetService(typeof(ITypeDescriptorFilterService)) as ITypeDescriptorFilterService;
            _serviceContainer.RemoveService(typeof(ITypeDescriptorFilterService));
            _serviceContainer.AddService(typeof(ITypeDescriptorFilterService), this);
        }

        private void RemoveCustomFilterService()
        {
            _serviceContainer.RemoveService(typeof(ITypeDescriptorFilterService));
            if (oldService != null)
            {
                _serviceContainer.AddService(typeof(ITypeDescriptorFilterService), oldService);
            }
        }

        /// <summary>
        /// Hides every property of the PageReport itself and marks the result cacheable; other
        /// components go to the previous service, or stay unchanged and cacheable when there is
        /// none.
        /// </summary>
        public bool FilterProperties(IComponent component, IDictionary properties)
        {
            if (component == _pageReport)
            {
                properties.Clear();
                return true;
            }

            return oldService == null || oldService.FilterProperties(component, properties);
        }

        /// <summary>
        /// Adds the designer attributes listed in ComponentsDesigners for report component types,
        /// then for custom report items sets the designer attribute configured for the item's
        /// custom type name. Returns the previous service's cacheability, or true when there is
        /// none.
        /// </summary>
        public bool FilterAttributes(IComponent component, IDictionary attributes)
        {
            bool flag =
                oldService == null ||
                oldService.FilterAttributes(component, attributes);

            if (component is PageReportModel.IReportComponent pri &&
                ComponentsDesigners.Attributes.TryGetValue(pri.GetType(), out Attribute[] designerAttributes))
            {
                // Indexing by TypeId makes each attribute replace any existing attribute of the
                // same type.
                designerAttributes.ForEach(attr => attributes[attr.TypeId] = attr);
            }
            var item = component as PageReportModel.CustomReportItem;
            if (item != null && attributes != null)
            {
                var customItemType = item.Type;
                var designerName = string.Empty;
                var configuration = GlobalServices.Instance.EnsureDesignConfiguration(null);
                if (configuration != null)
                {
                    if (!string.IsNullOrEmpty(customItemType))
                    {
                        // differentiate "fpl" custom items by mapping Input type to item type 
                        Type customItemDesigner;
                        // For InputField items the designer is looked up by the input type's name,
                        // or by InputField when the input type equals default(InputType).
                        if (customItemType == "InputField")
                        {
                            var inputType = GrapeCity.QuaveRen.Rendering.CustomReportItemExtension.GetCustomPropertyAsEnum(
                                item, "InputType", GrapeCity.QuaveRen.Rendering.Components.InputType.Text);
                            customItemDesigner =
                                configuration.CustomItemDesigners.GetDesignerForCustomTypeName(
                                    inputType != default(GrapeCity.QuaveRen.Rendering.Components.InputType)
                                        ? inputType.ToString()
                                        : customItemType);
                        }
                        else
                        {
                            customItemDesigner = configuration.CustomItemDesigners.GetDesignerForCustomTypeName(customItemType);
                        }

                        if (customItemDesigner != null)
                        {
                            designerName = customItemDesigner.AssemblyQualifiedName;
                        }
                    }

                    // Without a configured designer the existing designer attribute is left as it
                    // is.
                    if (!string.IsNullOrEmpty(designerName))
                    {
                        DesignerAttribute designerAttr = new DesignerAttribute(designerName, typeof(IDesigner));
                        attributes[designerAttr.TypeId] = designerAttr;
                    }
                }
            }

            return flag;
        }

        public bool FilterEvents(IComponent component, IDictionary events)
        {
            return oldService == null || oldService.FilterEvents(component, events);
        }

        #endregion

        /// <summary>
        /// The designer of the report's Report component, looked up through the host.
        /// </summary>
        internal ReportDesigner ReportDesigner => DesignerHost.GetDesigner(PageReport.Report) as ReportDesigner;

        internal ICommandProcessor CommandProcessor =>
            _commandProcessor ?? (_commandProcessor = new ReportDefinitionDesignerCommandProcessor(this));

        #region overrides and protected methods

        /// <summary>
        /// Keys go to the command processor first, then key-down messages to the behavior service,
        /// and only then to normal processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyCode)
        {
            if (CommandProcessor.ProcessCmdKey(keyCode))
            {
                return true;
            }

            if (msg.Msg == Interop.WM.WM_KEYDOWN)
            {
                if (_behaviorService.ProcessKeyDown(msg))
                {
                    return true;
                }
            }

            return base.ProcessCmdKey(ref msg, keyCode);
        }

        /// <summary>
        /// Tears down what Initialize set up: owned services and the key filter, then the filter
        /// service swap, the event handlers, the sections panel, and the services registered by
        /// InitCoreServices. Fields are set to null along the way, repeated calls return early, and
        /// base.Dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }

            try
            {
                if (disposing)
                {
                    _disposables.Dispose();
                    if (_filter != null)
                    {
                        _filter.Dispose();
                        _filter = null;
                    }

                    // Restores the previous type descriptor filter before the container reference
                    // is dropped below.
                    RemoveCustomFilterService();
                    // Events are detached while _notificationService and _undoService are still
                    // set; those fields are cleared only at the end.
                    DetachEvents();
                    if (_sections != null)
                    {
                        _sections.Dispose();
                        _sections = null;
                    }

                    if (_notificationService != null)
                    {
                        _serviceContainer.RemoveService(typeof(CoreNotificationService));
                        _notificationService.Dispose();
                    }

                    if (_behaviorService != null)
                    {
                        _serviceContainer.RemoveService(typeof(BehaviorService));
                        _behaviorService.Dispose();
                        _behaviorService = null;
                    }

                    if (_decorationLayer != null)
                    {
                        _serviceContainer.RemoveService(typeof(DecorationLayer));
                        _decorationLayer.Dispose();
                        _decorationLayer = null;
                    }

                    if (_ruler != null)
                    {
                        PackageService?.ThemeManager?.RemoveControl(_ruler);
                        _serviceContainer.RemoveService(typeof(Ruler));
                        _ruler = null;
                    }

                    if (_mainView != null)
                    {
                        _mainView.Dispose();
                    }

                    _serviceContainer = null;
                    _notificationService = null;
                    _conversionService = null;
                    _undoService = null;
                    _imageLocator = null;
                }

                _isDisposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Redirects focus to the sections panel when it exists.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            if (_sections != null)
            {
                _sections.Focus();
                return;
            }

            base.OnGotFocus(e);
        }
        #endregion

        #region event handling

        /// <summary>
        /// Listens for component, selection and scale changes and for undo completion; DetachEvents
        /// removes exactly these handlers.
        /// </summary>
        private void AttachEvents()
        {
            if (_notificationService != null)
            {
                _notificationService.ComponentChanged += OnComponentChanged;
                _notificationService.SelectionChanged += OnSelectionChanged;
                _notificationService.ScaleChanged += OnScaleChanged;
            }

            if (_undoService != null)
            {
                _undoService.Undone += OnUndone;
            }
        }

        private void DetachEvents()
        {
            if (_notificationService != null)
            {
                _notificationService.ComponentChanged -= OnComponentChanged;
                _notificationService.SelectionChanged -= OnSelectionChanged;
                _notificationService.ScaleChanged -= OnScaleChanged;
            }
            if (_undoService != null)
            {
                _undoService.Undone -= OnUndone;
            }
        }

        /// <summary>
        /// Runs, once, the UpdateUI that was deferred while an undo was in progress.
        /// </summary>
        private void OnUndone(object sender, EventArgs e)
        {
            if (!_uiUpdatePending)
            {
                return;
            }

            _uiUpdatePending = false;
            UpdateUI();
        }

        /// <summary>
        /// Only changes to the PageReport, the Report or one of its three sections rebuild the
        /// layout; changes to items inside sections do not.
        /// </summary>
        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e.Component == PageReport ||
                e.Component == PageReport.Report ||
                e.Component == PageReport.Report.Body ||
                e.Component == PageReport.Report.PageHeader ||
                e.Component == PageReport.Report.PageFooter)
            {
                UpdateUI();
            }
        }

        /// <summary>
        /// Repaints after each WM_WINDOWPOSCHANGED so moves and resizes redraw the rulers and
        /// corners.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == WM_WINDOWPOSCHANGED)
            {
                Refresh();
            }
        }

        private void OnScaleChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        /// <summary>
        /// Records whether the Report is selected and repaints the adorner window so the corner
        /// glyph shows it.
        /// </summary>
        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (_selectionService == null || _behaviorService == null)
            {
                return;
            }

            var isSelected = _selectionService.GetComponentSelected(_pageReport.Report);
            _isSelected = isSelected;

            _behaviorService.Invalidate();
        }

        /// <summary>
        /// Returns the scroll offset as positive values, while AutoScrollPosition reads as
        /// negative; scrolled 120 down reads (0, 120). The setter takes positive values, as
        /// AutoScrollPosition expects.
        /// </summary>
        internal Point ScrollPosition
        {
            get { return new Point(-_sections.AutoScrollPosition.X, -_sections.AutoScrollPosition.Y); }
            set { _sections.AutoScrollPosition = value; }
        }

        internal Rectangle DisplayRectangleWithoutScrollBars
        {
            get
            {
                Rectangle clientArea = ClientRectangle;
                if (_sections.HorizontalScroll.Visible)
                {
                    clientArea.Width -= SystemInformation.VerticalScrollBarWidth;
                }
                if (_sections.VerticalScroll.Visible)
                {
                    clientArea.Height -= SystemInformation.HorizontalScrollBarHeight;
                }

                return clientArea;
            }
        }

        /// <summary>
        /// Rebuilds the section layout; while an undo is in progress the work is deferred to
        /// OnUndone through _uiUpdatePending. Layout is suspended while sections move so the
        /// control lays out once, the Report is sited first when needed, and the control and its
        /// children are invalidated at the end.
        /// </summary>
        internal void UpdateUI()
        {
            if (_undoService?.UndoInProgress == true)
            {
                _uiUpdatePending = true;
                return;
            }

            SuspendLayout();

            try
            {
                if (_pageReport.Report.Site == null)
                {
                    Utils.SiteReportComponent(DesignerHost, _pageReport.Report);
                }

                _sections.UpdateUI();
            }
            finally
            {
                ResumeLayout(true);
            }

            Invalidate(true);
        }
        #endregion

        #region PreProcessMessages

        /// <summary>
        /// Key previews go to the adorner key filter first; a handled message stops further
        /// processing.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessKeyPreview(ref Message m)
        {
            if (_filter != null && _filter.PreProcessKeyMessage(ref m))
            {
                return true;
            }

            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Every WM_KEYDOWN is decided by the key filter alone: its result is returned without base
        /// preprocessing, and false is returned when there is no filter.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public override bool PreProcessMessage(ref Message msg)
        {
            if (msg.Msg == Interop.WM.WM_KEYDOWN)
            {
                return (_filter != null && _filter.PreProcessKeyMessage(ref msg));
            }

            return base.PreProcessMessage(ref msg);
        }

        #endregion
        internal object SectionAt(Point p)
        {
            return _sections.GetSectionAtPoint(p);
        }
        internal Point PointToSection(Point p, object section)
        {
            return _sections.PointToSection(p, section);
        }

        /// <summary>
        /// The decoration layer goes first in the adorner list, the ruler is added as a top-level
        /// adorner, and the sections panel is created here so its adorner is added after them. Must
        /// run after InitCoreServices, which creates the behavior service, decoration layer and
        /// ruler.
        /// </summary>
        private void InitializeAdorners()
        {
            _behaviorService.Adorners.Insert(0, _decorationLayer.Adorner);

            //ruler
            _behaviorService.Adorners.AddTopLevel(_ruler.Adorner);

            _sections = new ReportSections(this);
            _behaviorService.Adorners.Add(_sections.SectionsAdorner);
        }

        internal bool UpdateZoom(MouseEventArgs e)
        {
            if (_sections != null && _sections.UpdateZoom(e))
            {
                return true;
            }
            return false;
        }

        internal bool ScrollView(MouseEventArgs e)
        {
            return _sections != null && _sections.ScrollView(e);
        }

        /// <summary>
        /// True for the sections panel's adorner and the ruler's adorner.
        /// </summary>
        internal bool IsRootAdorner(Adorner adorner)
        {
            if (adorner == null)
            {
                return false;
            }

            return adorner == _sections.SectionsAdorner ||
                   adorner == _ruler.Adorner;
        }

        /// <summary>
        /// Forwards non-client hit tests and non-client mouse messages to the sections panel's
        /// window when the cursor is over the panel, so its scroll bars receive them; returns true
        /// with the panel's result, otherwise false.
        /// </summary>
        internal bool PreProcessNCMessages(ref Message m)
        {
            if (_sections == null)
            {
                return false;
            }

            // hit test and NC mouse messages
            if (m.Msg == WM_NCHITTEST ||
                m.Msg >= Interop.WM.WM_NCMOUSEMOVE && m.Msg <= WM_NCMBUTTONDBLCLK)
            {
                if (_sections.Bounds.Contains(PointToClient(MousePosition)))
                {
                    m.Result = NativeMethods.SendMessage(new HandleRef(_sections, _sections.Handle), m.Msg, m.WParam, m.LParam);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Collects the snap glyphs of every component designer among the sections, keeping only
        /// those Utils.GetDesignerVisible accepts.
        /// </summary>
        internal IEnumerable<Glyph> GetAllSnapGlyphs()
        {
            return _sections.Controls
                .OfType<ReportComponentDesigner>()
                .SelectMany(d => d.ControlGlyph.GetAllSnapGlyphs())
                .Where(g => Utils.GetDesignerVisible(g));
        }
    }
}
