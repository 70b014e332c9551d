/*
 * Converts the sections of a Crystal report area into one ReportBand, turning each supported
 * report object into a page-report item and logging a warning for every object that is dropped or
 * replaced. BuildBand walks the sections in order, grows the band's height by each section's
 * height, and hands each section to CopyControls. CopyControls picks a CrystalObjectConverter call
 * by object kind. The band, message logger and formula fields are shared protected state that
 * derived classes must assign first, because this class never sets them.
 */
using CrystalDecisions.CrystalReports.Engine;
using GrapeCity.QuaveRen.Imports.Crystal;
using GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources;
using GrapeCity.QuaveRen.PageReportModel;
using CrystalDecisions.Shared;

namespace GrapeCity.QuaveRen.Serializer.Internal
{
    internal abstract class BandConverter {
        /// <summary>
        /// Example: sections of 720 and 1440 twips make two containers at Top 0 and Top 720 twips,
        /// and the band grows by 2160 twips (1.5 in). A lone section adds its items straight to the
        /// band with no container.
        /// </summary>
        public virtual void BuildBand(Area area, bool isFpl) {
            foreach (Section section in area.Sections) {
                // The height is read before the band grows, so it is the running offset where this
                // section starts, and it becomes the container's Top.
                Length currentBandHeight = _band.Height;
                _band.Height = _band.Height + Length.FromTwips(section.Height);
                if (area.Sections.Count > 1) {
                    var container = new Container { Name = section.Name, Top = currentBandHeight, Height = Length.FromTwips(section.Height) };
                    _band.ReportItems.Add(container);
                    CopyControls(section, container.ReportItems, isFpl);
                }
                else  {
                    CopyControls(section, _band.ReportItems, isFpl);
                }

            }
        }

        public ReportBand Band {
            get { return _band; }
        }

        /// <summary>
        /// Derived classes must set this before BuildBand or Band is used; nothing here creates it.
        /// </summary>
        protected ReportBand _band;
        protected IImportMessageLogger _messageLogger;        
        protected FormulaFieldDefinitions _formulaFields;

        /// <summary>
        /// Items are added in the order of the section's report objects. Only objects that yield a
        /// non-null item are kept.
        /// </summary>
        private void CopyControls(Section section, ReportItemCollection parentContainer, bool isFpl) {
            foreach (ReportObject reportObject in section.ReportObjects) {
                ReportItem reportItem = null;
                var converter = new CrystalObjectConverter(_messageLogger);
                switch (reportObject.Kind) {
                    case ReportObjectKind.FieldObject:
                        reportItem = converter.CreateTextbox(reportObject as FieldObject, _formulaFields);
                        break;
                    case ReportObjectKind.TextObject:
                    case ReportObjectKind.FieldHeadingObject:
                        reportItem = converter.CreateTextbox(reportObject as TextObject);
                        break;
                    case ReportObjectKind.BoxObject:
                        reportItem = converter.CreateRectangle(reportObject as BoxObject);
                        break;
                    case ReportObjectKind.LineObject:
                        reportItem = converter.CreateLine(reportObject as LineObject);
                        break;
                    // Charts and cross-tabs yield no item; they are only reported as not imported.
                    case ReportObjectKind.ChartObject:
                        LogUnsupportedControl(reportObject.Kind);
                        break;
                    case ReportObjectKind.CrossTabObject:
                        LogUnsupportedControl(reportObject.Kind);
                        break;
                    case ReportObjectKind.SubreportObject:
                        reportItem = converter.CreateSubreport(reportObject as SubreportObject, isFpl);
                        // A null result means the subreport could not be converted, so it is
                        // logged as not imported and nothing is added.
                        if (reportItem == null)
                        {
                            LogUnsupportedControl(reportObject.Kind);
                            break;
                        }

                        // A TextBox result is still added, but it is logged as a replacement
                        // rather than a real subreport.
                        if (reportItem is TextBox)
                            LogUnsupportedReplacedControl(reportObject.Kind);
                        break;
                    default:
                        // Any other kind gets a placeholder rectangle, so the space stays occupied
                        // and a warning records the substitution.
                        reportItem = converter.CreateUnsupportedRectangle(reportObject);                        
                        LogUnsupportedReplacedControl(reportObject.Kind);
                        break;
                }
                if (reportItem != null)
                    parentContainer.Add(reportItem);
            }

        }  
   
        private void LogUnsupportedControl(ReportObjectKind reportObjectKind)
        {
            _messageLogger.LogImportMessage(MessageSeverity.Warning, string.Format(CrystalReportsImportResources.controlTypeNotImported, reportObjectKind.ToString()));
        }

        private void LogUnsupportedReplacedControl(ReportObjectKind reportObjectKind) 
        {
            _messageLogger.LogImportMessage(MessageSeverity.Warning, string.Format(CrystalReportsImportResources.controlTypeReplacedWhileimporting, reportObjectKind.ToString()));
        }
    }
}
