/*
 * Converts the sections of a Crystal Reports area into report items inside one page-report band.
 * BuildBand walks the area's sections in order, grows the band's height by each section's height,
 * and passes each section's report objects to CopyControls. CopyControls maps each object kind to
 * a textbox, rectangle, line or subreport through a fresh Controls instance. Kinds it cannot map
 * are either dropped or replaced, and each such case logs a warning through the shared message
 * logger.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using CrystalDecisions.CrystalReports.Engine;

namespace GrapeCity.QuaveRen.Imports.Crystal.CustomControls
{
    /// <summary>
    /// Derived builders must assign _band and _messageLogger before BuildBand runs, since it
    /// dereferences both without checks; _formulaFields is only passed on to field textboxes.
    /// </summary>
    internal abstract class BandBuilder
    {
        #region Fields
        protected Band _band;
        protected IMessageLogger _messageLogger;
        protected FormulaFieldDefinitions _formulaFields;
        #endregion

        public virtual void BuildBand(Area area, bool isFpl)
        {
            foreach (Section section in area.Sections)
            {
                // The band's height before this section is added becomes the section's top, so
                // sections stack downward. For sections of 720 and 1440 twips, the containers get
                // tops 0in and 0.5in and the band ends at 1.5in.
                Length yPos = _band.Height;
                _band.Height = _band.Height + Length.FromTwips(section.Height, Length.Unit.Inches);
                ReportItemCollection parentContainer = _band.ReportItems;               
                // With a single section, its items go straight into the band. Only multi-section
                // areas wrap each section in a container named after it, placed at the section's
                // offset.
                if (area.Sections.Count > 1)
                {
                    Container container = new Container();
                    container.Name = section.Name;
                    container.Top = yPos;
                    container.Height = Length.FromTwips(section.Height, Length.Unit.Inches);
                    parentContainer.Add(container);
                    // The rest of this section's items go into the container rather than the band.
                    parentContainer = container.ReportItems;
                }
                CopyControls(section, parentContainer, isFpl);
            }
        }

        private void CopyControls(Section section, ReportItemCollection parentContainer, bool isFpl)
        {
            foreach (ReportObject reportObject in section.ReportObjects)
            {
                ReportItem reportItem = null;
                // A new Controls is created for each report object, and every one shares the same
                // logger.
                Controls controls = new Controls(_messageLogger);
                switch (reportObject.Kind)
                {
                    case CrystalDecisions.Shared.ReportObjectKind.FieldObject:
                        reportItem = controls.CreateTextbox(reportObject as FieldObject, _formulaFields);
                        break;
                    case CrystalDecisions.Shared.ReportObjectKind.TextObject:
                    case CrystalDecisions.Shared.ReportObjectKind.FieldHeadingObject:
                        reportItem = controls.CreateTextbox(reportObject as TextObject);
                        break;
                    case CrystalDecisions.Shared.ReportObjectKind.BoxObject:
                        reportItem = controls.CreateRectangle(reportObject as BoxObject);
                        break;
                    case CrystalDecisions.Shared.ReportObjectKind.LineObject:
                        reportItem = controls.CreateLine(reportObject as LineObject);
                        break;
                    // Charts and cross-tabs produce no item; only a warning records that they were
                    // skipped.
                    case CrystalDecisions.Shared.ReportObjectKind.ChartObject:
                        LogUnsupportedControl(reportObject.Kind);
                        break;
                    case CrystalDecisions.Shared.ReportObjectKind.CrossTabObject:
                        LogUnsupportedControl(reportObject.Kind);
                        break;
                    case CrystalDecisions.Shared.ReportObjectKind.SubreportObject:
                        reportItem = controls.CreateSubreport(reportObject as SubreportObject, isFpl);
                        // A null result means the subreport could not be imported at all. A
                        // TextBox result means it was converted to a textbox instead, so the
                        // replaced-control warning is logged.
                        if (reportItem == null)
                            LogUnsupportedControl(reportObject.Kind);
                        else if (reportItem is TextBox)
                            LogUnsupportedReplacedControl(reportObject.Kind);
                        break;
                    default:
                        // Any other kind becomes a rectangle from CreateUnsupportedRectangle, and
                        // the warning says it was replaced rather than dropped.
                        reportItem = controls.CreateUnsupportedRectangle(reportObject);
                        LogUnsupportedReplacedControl(reportObject.Kind);
                        break;
                }
                // Null items, from skipped kinds or failed subreports, are not added.
                if (reportItem != null)
                    parentContainer.Add(reportItem);
            }
        }
        #region Utilities

        /// <summary>
        /// Formats the not-imported resource message with the kind's enum name and logs it as a
        /// warning.
        /// </summary>
        private void LogUnsupportedControl(CrystalDecisions.Shared.ReportObjectKind reportObjectKind)
        {
            _messageLogger.LogImportMessage(MessageSeverity.Warning, string.Format(
                    AssemblyResources.CrystalReportsImportResources.controlTypeNotImported,
                    reportObjectKind.ToString()));
        }

        /// <summary>
        /// Formats the replaced-while-importing resource message with the kind's enum name and logs
        /// it as a warning.
        /// </summary>
        private void LogUnsupportedReplacedControl(CrystalDecisions.Shared.ReportObjectKind reportObjectKind)
        {
            _messageLogger.LogImportMessage(MessageSeverity.Warning, string.Format(
                    AssemblyResources.CrystalReportsImportResources.controlTypeReplacedWhileimporting,
                    reportObjectKind.ToString()));
        }
        #endregion



        /// <summary>
        /// Gets the built report band 
        /// </summary>
        public Band Band
        {
            get { return _band; }
        }
	
	
    }
}
