/*
 * Decides, for a report built by merging a master report into a child report (the "combined"
 * report), whether each piece of the combined report belongs to the master, the child or neither.
 * Data-like pieces are matched by name against the master report's collections: parameters,
 * images, data sources, data sets, style sheets and code classes. Report items are classified by
 * walking their parent chain up to a content placeholder, the body or a page header/footer. Both
 * reports are kept in two fields, set by the constructor or UpdateReports and read by every query.
 * The service also splits combined code into master and child parts, checks report property values
 * against the master's, and reads master collections by property name through reflection.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using System.Globalization;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Diagnostics;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;


namespace GrapeCity.QuaveRen.PageReportModel
{
    internal sealed class MasterContentService : IMasterContentService
    {
        /// <summary>
        /// Both reports are required; a null one is reported through DiagContext.RaiseException
        /// before either field is assigned.
        /// </summary>
        public MasterContentService(Report masterReport, Report combinedReport)
        {
            SetReports(masterReport, combinedReport);
        }

        #region Implement IMasterContentService

        /// <summary>
        /// Reads the combined report's flag, while MasterOwnsPageHeader and the GetOwner lookups
        /// read the master report's flag.
        /// </summary>
        public bool IsMaster
        {
            get { return this.combinedReport.IsMaster; }
        }

        /// <summary>
        /// The setter writes through to the combined report, so assigning it changes HasMaster and
        /// therefore what GetOwner returns for report items.
        /// </summary>
        public string MasterReport
        {
            get { return this.combinedReport.MasterReport; }
            set { this.combinedReport.MasterReport = value; }
        }

        /// <summary>
        /// Used by IsMasterHeaderFooter to decide who owns the combined report's page header; it is
        /// true only when the master report is flagged as master and defines a header.
        /// </summary>
        internal bool MasterOwnsPageHeader
        {
            get { return this.masterReport.IsMaster && (this.masterReport.PageHeader != null); }
        }

        internal bool MasterOwnsPageFooter
        {
            get { return this.masterReport.IsMaster && (this.masterReport.PageFooter != null); }
        }

        /// <summary>
        /// The checks run in a fixed order. An unsited component gets None, as does any component
        /// when the combined report is itself a master or names no master. Otherwise the body is
        /// Master, and a header/footer depends on IsMasterHeaderFooter. Any other item is then
        /// checked by the final rule.
        /// </summary>
        public ItemOwners GetOwner(System.ComponentModel.IComponent reportComponent)
        {
            if (reportComponent == null || reportComponent.Site == null)
            {
                DiagContext.Data.TraceVerbose("IMasterContentService:GetOwner: report doesn't have valid site yet?");
                return ItemOwners.None;
            }

            if (this.IsMaster || this.HasMaster == false)
                return ItemOwners.None;

            if (reportComponent is GrapeCity.QuaveRen.PageReportModel.Body)
            {
                return ItemOwners.Master; //Body is always owned by a Master
            }
            else if (reportComponent is PageHeaderFooter)
            {
                if (IsMasterHeaderFooter(reportComponent as IReportComponent) == false)
                    return ItemOwners.Child;

                return ItemOwners.Master;
            }

            // The placeholder test runs first. A textbox inside a ContentPlaceHolder in the body
            // is Child. A textbox placed directly in the body is Master, because
            // IsInProtectedSection returns HasMaster, which is true at this point.
            return (IsInContentPlaceHolder(reportComponent as IReportComponent) || (IsInProtectedSection(reportComponent as IReportComponent) == false)) ? ItemOwners.Child : ItemOwners.Master;
        }

        /// <summary>
        /// Both names must match: the class name ignores case and the instance name is
        /// case-sensitive. If the master report is not flagged as master, or the argument is null,
        /// the result is None; with no match it is Child.
        /// </summary>
        public ItemOwners GetOwner(GrapeCity.QuaveRen.PageReportModel.CodeClass codeClass)
        {
            if (this.masterReport.IsMaster == false || codeClass == null)
                return ItemOwners.None;

            foreach (CodeClass cc in this.masterReport.Classes)
            {
                if (String.Compare(cc.ClassName, codeClass.ClassName, true, CultureInfo.InvariantCulture) == 0 &&
                    String.Compare(cc.InstanceName, codeClass.InstanceName, false, CultureInfo.InvariantCulture) == 0)
                    return ItemOwners.Master;
            }
            return ItemOwners.Child;
        }

        /// <summary>
        /// The parameter, image, data source and style sheet overloads share one rule: a
        /// case-insensitive name match in the master's collection gives Master, and no match gives
        /// Child.
        /// </summary>
        public ItemOwners GetOwner(ReportParameter reportParameter)
        {
            if (this.masterReport.IsMaster == false || reportParameter == null)
                return ItemOwners.None;

            foreach (ReportParameter rp in this.masterReport.ReportParameters)
            {
                if (String.Compare(rp.Name, reportParameter.Name, true, CultureInfo.InvariantCulture) == 0)
                    return ItemOwners.Master;
            }
            return ItemOwners.Child;
        }

        public ItemOwners GetOwner(EmbeddedImage embeddedImage)
        {
            if (this.masterReport.IsMaster == false || embeddedImage == null)
                return ItemOwners.None;

            foreach (EmbeddedImage ei in this.masterReport.EmbeddedImages)
            {
                if (String.Compare(ei.Name, embeddedImage.Name, true, CultureInfo.InvariantCulture) == 0)
                    return ItemOwners.Master;
            }
            return ItemOwners.Child;
        }

        public ItemOwners GetOwner(DataSource dataSource)
        {
            if (this.masterReport.IsMaster == false || dataSource == null)
                return ItemOwners.None;

            foreach (DataSource src in this.masterReport.DataSources)
            {
                if (String.Compare(src.Name, dataSource.Name, true, CultureInfo.InvariantCulture) == 0)
                    return ItemOwners.Master;
            }
            return ItemOwners.Child;
        }

        /// <summary>
        /// A data set whose name is found in the master can still be mixed. If any of its fields or
        /// filters has no counterpart in the master's same-named data set, the result combines
        /// Master and Child with bitwise OR.
        /// </summary>
        public ItemOwners GetOwner(IDataSet dataSet)
        {
            if (this.masterReport.IsMaster == false || dataSet == null)
                return ItemOwners.None;

            foreach (DataSet ds in this.masterReport.DataSets)
            {
                if (String.Compare(ds.Name, dataSet.Name, true, CultureInfo.InvariantCulture) == 0)
                {
                    ItemOwners fieldOwner;
                    foreach (Field f in dataSet.Fields)
                    {
                        // The argument data set's own fields are checked against the master copy,
                        // which the overload finds again by name.
                        fieldOwner = this.GetOwner(dataSet.Name, f);
                        if (fieldOwner == ItemOwners.Child)
                            return ItemOwners.Master | ItemOwners.Child;
                    }

                    ItemOwners filterOwner;
                    foreach (Filter f in dataSet.Filters)
                    {
                        filterOwner = this.GetOwner(dataSet.Name, f);
                        if (filterOwner == ItemOwners.Child)
                            return ItemOwners.Master | ItemOwners.Child;
                    }

                    return ItemOwners.Master;
                }
            }
            return ItemOwners.Child;
        }

        public ItemOwners GetOwner(EmbeddedStyleSheet embeddedStyleSheet)
        {
            if (this.masterReport.IsMaster == false || embeddedStyleSheet == null)
                return ItemOwners.None;
            if (this.masterReport.EmbeddedStyleSheets.Any(ss => String.Compare(embeddedStyleSheet.Name, ss.Name, true, CultureInfo.InvariantCulture) == 0))
                return ItemOwners.Master;

            return ItemOwners.Child;
        }

        public ItemOwners GetOwner(string dataSetName, Field field)
        {
            if (this.masterReport.IsMaster == false || field == null)
                return ItemOwners.None;

            // When no data set has that name, GetDataSetByName reports a failure through
            // DiagContext and returns null, and the result becomes Child.
            DataSet master = this.GetDataSetByName(dataSetName);
            return master == null ? ItemOwners.Child : this.GetFieldOwner(master, field);
        }

        /// <summary>
        /// Only field names are compared, ignoring case; other field settings do not affect
        /// ownership.
        /// </summary>
        private ItemOwners GetFieldOwner(IDataSet dataSet, Field field)
        {
            foreach (Field f in dataSet.Fields)
            {
                if (String.Compare(f.Name, field.Name, true, CultureInfo.InvariantCulture) == 0)
                    return ItemOwners.Master;
            }
            return ItemOwners.Child;
        }

        public ItemOwners GetOwner(string dataSetName, Filter filter)
        {
            if (this.masterReport.IsMaster == false || filter == null)
                return ItemOwners.None;

            DataSet master = this.GetDataSetByName(dataSetName);
            return master == null ? ItemOwners.Child : this.GetFilterOwner(master, filter);
        }

        /// <summary>
        /// Resources are matched by value, not only by name. An empty culture or name gives None,
        /// and a culture with no master entries gives Child. A child that overrides a master
        /// resource with a different value gets Child.
        /// </summary>
        public ItemOwners GetOwner(string culture, string resourceName, string resourceValue)
        {
            if (this.masterReport.IsMaster == false)
                return ItemOwners.None;

            if (String.IsNullOrEmpty(culture) || String.IsNullOrEmpty(resourceName))
                return ItemOwners.None;

            LocalizationResource masterResources = this.masterReport.LocalizationResources[culture];
            if (masterResources.Count == 0)
                return ItemOwners.Child;

            // The comparison is case-sensitive, so "Total" and "total" count as different values.
            if (string.Equals(masterResources.GetResourceValue(resourceName), resourceValue, StringComparison.InvariantCulture))
                return ItemOwners.Master;

            return ItemOwners.Child;
        }

        /// <summary>
        /// A master filter matches only when its expression (ignoring case), its operator and its
        /// value count all agree. The first master filter that agrees on these decides the result:
        /// any value differing at the same index returns Child without looking at later master
        /// filters.
        /// </summary>
        private ItemOwners GetFilterOwner(IDataSet dataSet, Filter filter)
        {
            foreach (Filter f in dataSet.Filters)
            {
                if ((String.Compare(f.FilterExpression, filter.FilterExpression, true, CultureInfo.InvariantCulture) == 0) &&
                    (f.Operator == filter.Operator) &&
                    (filter.FilterValues.Count == f.FilterValues.Count))
                {
                    for (int i = 0; i < filter.FilterValues.Count; i++)
                    {
                        if (String.Compare(filter.FilterValues[i].Expression, f.FilterValues[i].Expression, true, CultureInfo.InvariantCulture) != 0)
                            return ItemOwners.Child;
                    }
                    return ItemOwners.Master;
                }
            }
            return ItemOwners.Child;
        }

        /// <summary>
        /// The name comparison ignores case, so "Sales" finds a master data set named "SALES".
        /// </summary>
        private DataSet GetDataSetByName(string dataSetName)
        {
            foreach (DataSet ds in this.masterReport.DataSets)
            {
                if (String.Compare(ds.Name, dataSetName, true, CultureInfo.InvariantCulture) == 0)
                    return ds;
            }

            DiagContext.ReportObjectModel.Fail("Unable to find a matching dataset with that name. This should not occur.");
            return null;
        }

        /// <summary>
        /// When the master report is not flagged as master, every property counts as updated. Empty
        /// strings and empty expressions never count as updates. Any other value is compared with
        /// the master report's value of the same-named property, which is read through reflection.
        /// </summary>
        public bool IsUpdatedReportProperty(string propertyName, object propertyValue)
        {
            if (this.masterReport.IsMaster == false)
                return true;

            //Load template always sets these; so don't allow these to mark property as being changed since there are proper defaults exist
            if (propertyValue is String && propertyValue.ToString().Length == 0)
                return false;

            if (propertyValue is GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo &&
                ((GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)(propertyValue)).IsEmptyString)
                return false;

            System.Reflection.PropertyInfo reportProperty = this.masterReport.GetType().GetProperty(propertyName);
            if (reportProperty == null)
            {
                DiagContext.ReportObjectModel.Fail("Unexpected property name for the report object. Unable to find the report property '{0}'", propertyName);
                return false;
            }

            object masterValue = reportProperty.GetValue(this.masterReport, new object[0]);
            // The property name is matched case-sensitively here, so only exactly "Custom" takes
            // the InnerXML path.
            if (String.Compare(propertyName, "Custom", false, CultureInfo.InvariantCulture) == 0)
            {
                //Custom property is reference to the CustomProperties collection. Since CustomProperties collection is shared, must compare InnerXml to determine if the value has changed.
                Custom customMasterValue = masterValue as Custom;
                Custom customPropertyValue = propertyValue as Custom;
                // A null new value counts as unchanged; a new value against a null master value
                // counts as changed.
                if (customPropertyValue == null)
                    return false;
                if (customMasterValue == null)
                    return true;

                return (String.Compare(customMasterValue.InnerXML, customPropertyValue.InnerXML, false, CultureInfo.InvariantCulture) != 0);
            }
            else
            {
                // The invariant Comparer returns 0 for reference-equal values and handles nulls.
                // Otherwise at least one value must implement IComparable, or the call throws
                // ArgumentException.
                return (System.Collections.Comparer.DefaultInvariant.Compare(masterValue, propertyValue) != 0);
            }
        }

        /// <summary>
        /// Expects the combined code to start with the master code and to be at least as long,
        /// since the master's length is cut off the front. For example, master "A()" and combined
        /// "A()B()" give "A()" and "B()". Without a master, all of the code is child code.
        /// </summary>
        public MasterContentCode GetCode(string combinedCode)
        {
            if (this.masterReport.IsMaster == false)
                return new MasterContentCode(String.Empty, combinedCode);

            if (combinedCode.Length == masterReport.Code.Length)
                return new MasterContentCode(masterReport.Code, string.Empty);
            else
                return new MasterContentCode(masterReport.Code, combinedCode.Remove(0, masterReport.Code.Length));
        }

        /// <summary>
        /// itemName must be a public property name of the report type, such as a collection
        /// property. An empty array is returned when the report is not a master, the property does
        /// not exist, or its value is not an ICollection.
        /// </summary>
        public ICollection GetMasterContent(string itemName)
        {
            if (this.masterReport.IsMaster == false)
                return new object[0];
            System.Reflection.PropertyInfo report = this.masterReport.GetType().GetProperty(itemName);
            if (report == null)
                return new object[0];

            object reportObj = report.GetValue(this.masterReport, new object[0]);
            ICollection c = reportObj as ICollection;
            if (c == null)
                return new object[0];
            else
                return c;
        }
        #endregion

        #region Internal implementation
        private void SetReports(Report masterReport, Report combinedReport)
        {
            if (masterReport == null)
                DiagContext.RaiseException("Invalid report", new ArgumentNullException("masteReport"));
            if (combinedReport == null)
                DiagContext.RaiseException("Invalid report", new ArgumentNullException("combinedReport"));

            this.masterReport = masterReport;
            this.combinedReport = combinedReport;
        }

        /// <summary>
        /// Repoints the same service instance at a new pair of reports; later queries read only the
        /// new pair.
        /// </summary>
        public void UpdateReports(Report masterReport, Report combinedReport)
        {
            SetReports(masterReport, combinedReport);
        }

        /// <summary>
        /// True only for a non-null, non-empty master report name.
        /// </summary>
        private bool HasMaster
        {
            get { return this.MasterReport != null ? this.MasterReport.Length > 0 : false; }
        }

        /// <summary>
        /// Checks the component itself and then each parent in turn. It returns true at the first
        /// CustomReportItem whose Type equals the placeholder name exactly, and false once the
        /// chain runs out.
        /// </summary>
        private static bool IsInContentPlaceHolder(IReportComponent reportComponent)
        {
            if ((reportComponent is CustomReportItem) && ((reportComponent as CustomReportItem).Type == ContentPlaceHolderTypeName))
                return true;

            return (reportComponent != null) ? IsInContentPlaceHolder((reportComponent as IReportComponent).Parent) : false;
        }

        /// <summary>
        /// The component itself is not tested; the walk starts at its parent. Being under the body
        /// counts as protected whenever a master is named. Under a header/footer it counts only if
        /// the master owns that section. An item under neither counts as unprotected.
        /// </summary>
        private bool IsInProtectedSection(IReportComponent reportComponent)
        {
            if (reportComponent == null || reportComponent.Parent == null)
                return false;

            IReportComponentContainer parent;
            // The loop has an empty body; it stops at the nearest ancestor that is a Body or a
            // PageHeaderFooter, or at null.
            for (parent = reportComponent.Parent; (parent != null) && (parent is Body == false) && (parent is PageHeaderFooter == false); parent = parent.Parent) ;

            if (parent is Body)
                return this.HasMaster; //Body control is always owned by Master
            else if (parent is PageHeaderFooter)
                return IsMasterHeaderFooter(parent);

            return false;
        }

        /// <summary>
        /// Sections are compared by reference. The master report's own header and footer always
        /// count as master sections. The combined report's header or footer counts only if the
        /// master defines the same kind of section. Any other section is reported through
        /// DiagContext and gives false.
        /// </summary>
        private bool IsMasterHeaderFooter(IReportComponent reportComponent)
        {
            if (reportComponent == null || reportComponent.Site == null || reportComponent.Parent == null)
            {
                DiagContext.Data.TraceVerbose("IsMasterHeaderFooter: page section has not been initialized");
                return false;
            }

            if (reportComponent == this.masterReport.PageHeader || reportComponent == this.masterReport.PageFooter)
                return true;
            if (reportComponent == this.combinedReport.PageHeader)
                return this.MasterOwnsPageHeader;
            if (reportComponent == this.combinedReport.PageFooter)
                return this.MasterOwnsPageFooter;

            DiagContext.Data.Fail("Undexpected/unknown section");
            return false;
        }
        #endregion
        #region Internal members
        /// <summary>
        /// These fields are never left unset by the constructor path. They are replaced together by
        /// UpdateReports.
        /// </summary>
        private Report masterReport;
        private Report combinedReport;
        /// <summary>
        /// Compared with ==, so the match is ordinal and case-sensitive.
        /// </summary>
        private const string ContentPlaceHolderTypeName = "ContentPlaceHolder";
        #endregion
    }
}
