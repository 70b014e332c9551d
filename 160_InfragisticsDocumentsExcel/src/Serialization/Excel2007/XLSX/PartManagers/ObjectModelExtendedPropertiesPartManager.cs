/*
 * Reads and writes the extended document properties part for a workbook. On save it writes fixed
 * application values. It also writes a heading-pairs vector counting worksheets, chart sheets and
 * named references, and a titles vector of sheet names. Manager and company come from the
 * workbook's DocumentProperties. On load, the element callbacks registered in the constructor run
 * as each element is read. The root Properties callback pushes the workbook's DocumentProperties
 * onto the context stack, and the Manager and Company callbacks take it from there. Every other
 * element is read and discarded.
 */
using System;
using System.Collections.Generic;
using Infragistics.Documents.Core;
using Infragistics.Documents.OfficeOpenXml.Core;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;

namespace Infragistics.Documents.Excel.Serialization.Excel2007.XLSX.PartManagers
{
    internal sealed class ObjectModelExtendedPropertiesPartManager : ExtendedPropertiesPartManager
    {
        /// <summary>
        /// These values are written on every save; matching values found while loading are read but
        /// never stored, so they do not round-trip.
        /// </summary>
        private const string DefaultApplicationValue = "Microsoft Excel";
        private const string DefaultAppVersionValue = "12.0000";
        private const int DefaultDocSecurityValue = 0;
        private const bool DefaultHyperlinksChangedValue = false;
        private const bool DefaultLinksUpToDateValue = false;
        private const bool DefaultScaleCropValue = false;
        private const bool DefaultSharedDocValue = false;




        #region Member Variables

        /// <summary>
        /// Sole instance; the constructor is private and the callbacks are static, taking the part
        /// manager as an argument, so no per-load state is kept on this object.
        /// </summary>
        public static readonly ObjectModelExtendedPropertiesPartManager Instance = new ObjectModelExtendedPropertiesPartManager();

        #endregion Member Variables



        #region Constructor

        private ObjectModelExtendedPropertiesPartManager()
        {
            // load callbacks
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.AppVersionTag, ObjectModelExtendedPropertiesPartManager.LoadAppVersionElement, true);
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.ApplicationTag, ObjectModelExtendedPropertiesPartManager.LoadApplicationElement, true);
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.CompanyTag, ObjectModelExtendedPropertiesPartManager.LoadCompanyElement, true);
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.DocSecurityTag, ObjectModelExtendedPropertiesPartManager.LoadDocSecurityElement, true);
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.HeadingPairsTag, ObjectModelExtendedPropertiesPartManager.LoadHeadingPairsElement, true);
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.HyperlinksChangedTag, ObjectModelExtendedPropertiesPartManager.LoadHyperlinksChangedElement, true);
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.LinksUpToDateTag, ObjectModelExtendedPropertiesPartManager.LoadLinksUpToDateElement, true);
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.ManagerTag, ObjectModelExtendedPropertiesPartManager.LoadManagerElement, true);
            // This callback must fire before Manager and Company, since it pushes the
            // DocumentProperties they look up; it does because Properties encloses them.
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.PropertiesTag, ObjectModelExtendedPropertiesPartManager.LoadPropertiesElement, true);
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.ScaleCropTag, ObjectModelExtendedPropertiesPartManager.LoadScaleCropElement, true);
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.SharedDocTag, ObjectModelExtendedPropertiesPartManager.LoadSharedDocElement, true);
            this.RegisterOnElementLoadedCallback(OfficeDocumentExtendedProperties.TitlesOfPartsTag, ObjectModelExtendedPropertiesPartManager.LoadTitlesOfPartsElement, true);

            // Adds the shared handlers for variant and vector child elements, which the
            // heading-pairs and titles elements contain.
            OfficeDocumentDocPropsVTypes.RegisterVariantElementCallbacks(this);

            // Registered on children loaded, so it runs after a vector's elements have all been
            // read.
            this.RegisterOnChildrenLoadedCallback(OfficeDocumentDocPropsVTypes.VectorTag, ObjectModelExtendedPropertiesPartManager.LoadVectorEndElement, true);
        }

        #endregion Constructor



        #region Methods


        #region SaveCore

        /// <inheritdoc />
        protected override WorkItem SaveCore(object context)
        {
            Workbook wb = this.ExcelDocumentManager.Workbook;

            // Opens the root element, which stays open until the final WriteEndElement; each
            // Write*Element call below opens a child that the WriteEndElement right after it
            // closes, so these calls must stay paired.
            OfficeDocumentExtendedProperties.WritePropertiesElement(this);

            OfficeDocumentExtendedProperties.WriteApplicationElement(this, ObjectModelExtendedPropertiesPartManager.DefaultApplicationValue);
            this.XmlWriteManager.WriteEndElement();

            OfficeDocumentExtendedProperties.WriteDocSecurityElement(this, ObjectModelExtendedPropertiesPartManager.DefaultDocSecurityValue);
            this.XmlWriteManager.WriteEndElement();

            OfficeDocumentExtendedProperties.WriteScaleCropElement(this, ObjectModelExtendedPropertiesPartManager.DefaultScaleCropValue);
            this.XmlWriteManager.WriteEndElement();

            // Sheets come from the save manager's list, so both the counts and the titles follow
            // the order that list has for this save.
            var sheets = this.ExcelDocumentManager.SaveManager.Sheets;
            int worksheetCount = 0;
            int chartsheetCount = 0;

            for (int i = 0; i < sheets.Count; i++)
            {
                Sheet sheet = sheets[i];

                // Sheet types other than Worksheet and Chartsheet add to neither count.
                switch (sheet.Type)
                {
                    case SheetType.Worksheet:
                        worksheetCount++;
                        break;

                    case SheetType.Chartsheet:
                        chartsheetCount++;
                        break;
                }
            }

            // A flat list of alternating label and count; for example 3 worksheets, 1 chart sheet
            // and no named references give ["Worksheets", 3, "Charts", 1], four variant entries,
            // and an empty workbook gives an empty vector.
            List<object> headingPairsOfPartsList = new List<object>();

            if (worksheetCount > 0)
            {
                headingPairsOfPartsList.Add("Worksheets");
                headingPairsOfPartsList.Add(worksheetCount);
            }

            if (chartsheetCount > 0)
            {
                headingPairsOfPartsList.Add("Charts");
                headingPairsOfPartsList.Add(chartsheetCount);
            }

            if (wb.NamedReferences.Count > 0)
            {
                headingPairsOfPartsList.Add("Named Ranges");
                headingPairsOfPartsList.Add(wb.NamedReferences.Count);
            }

            // Variant base type lets strings and integers sit in one vector.
            CT_Vector vector = new CT_Vector(headingPairsOfPartsList, ST_VectorBaseType.variant);

            OfficeDocumentExtendedProperties.WriteHeadingPairsElement(this);
            OfficeDocumentDocPropsVTypes.SaveVector(this, vector);
            this.XmlWriteManager.WriteEndElement();

            // Note - we are serializing the names of sheets, not the names of the related parts.
            vector = new CT_Vector(sheets.Count, ST_VectorBaseType.lpstr);

            // One lpstr entry per sheet, in the same order as the list counted above.
            for (int i = 0; i < vector.Elements.Length; i++)
                vector.Elements[i] = sheets[i].Name;

            OfficeDocumentExtendedProperties.WriteTitlesOfPartsElement(this);
            OfficeDocumentDocPropsVTypes.SaveVector(this, vector);
            this.XmlWriteManager.WriteEndElement();

            // Manager is skipped when null or whitespace and trimmed when written; Company below
            // is skipped only when null or empty and is written untrimmed.
            if (string.IsNullOrWhiteSpace(wb.DocumentProperties.Manager) == false)
            {
                OfficeDocumentExtendedProperties.WriteManagerElement(this, wb.DocumentProperties.Manager.Trim());
                this.XmlWriteManager.WriteEndElement();
            }

            if (string.IsNullOrEmpty(wb.DocumentProperties.Company) == false)
            {
                OfficeDocumentExtendedProperties.WriteCompanyElement(this, wb.DocumentProperties.Company);
                this.XmlWriteManager.WriteEndElement();
            }

            OfficeDocumentExtendedProperties.WriteLinksUpToDateElement(this, ObjectModelExtendedPropertiesPartManager.DefaultLinksUpToDateValue);
            this.XmlWriteManager.WriteEndElement();

            OfficeDocumentExtendedProperties.WriteSharedDocElement(this, ObjectModelExtendedPropertiesPartManager.DefaultSharedDocValue);
            this.XmlWriteManager.WriteEndElement();

            OfficeDocumentExtendedProperties.WriteHyperlinksChangedElement(this, ObjectModelExtendedPropertiesPartManager.DefaultHyperlinksChangedValue);
            this.XmlWriteManager.WriteEndElement();

            OfficeDocumentExtendedProperties.WriteAppVersionElement(this, ObjectModelExtendedPropertiesPartManager.DefaultAppVersionValue);
            this.XmlWriteManager.WriteEndElement();

            this.XmlWriteManager.WriteEndElement(); // </Properties>

            // No follow-up work item is returned.
            return null;
        }

        #endregion SaveCore


        #region Loading

        /// <summary>
        /// The version is read and dropped, so the saved value is always DefaultAppVersionValue;
        /// the Application, DocSecurity, HyperlinksChanged, LinksUpToDate, ScaleCrop and SharedDoc
        /// callbacks work the same way.
        /// </summary>
        private static void LoadAppVersionElement(XmlPartManagerBase partManager)
        {
            string appVersion;
            OfficeDocumentExtendedProperties.ReadAppVersionElement(partManager, out appVersion);
        }

        private static void LoadApplicationElement(XmlPartManagerBase partManager)
        {
            string application;
            OfficeDocumentExtendedProperties.ReadApplicationElement(partManager, out application);
        }

        /// <summary>
        /// Relies on LoadPropertiesElement having pushed DocumentProperties; when none is on the
        /// stack the method returns before reading the value.
        /// </summary>
        private static void LoadCompanyElement(XmlPartManagerBase partManager)
        {
            DocumentProperties properties = partManager.ContextStack.Get<DocumentProperties>();

            if (properties == null)
                return;

            string company;
            OfficeDocumentExtendedProperties.ReadCompanyElement(partManager, out company);
            properties.Company = company;
        }

        private static void LoadDocSecurityElement(XmlPartManagerBase partManager)
        {
            int intValue;
            OfficeDocumentExtendedProperties.ReadDocSecurityElement(partManager, out intValue);
        }

        /// <summary>
        /// Nothing is kept, because SaveCore rebuilds heading pairs from the sheets and named
        /// references.
        /// </summary>
        private static void LoadHeadingPairsElement(XmlPartManagerBase partManager)
        {
        }

        private static void LoadHyperlinksChangedElement(XmlPartManagerBase partManager)
        {
            bool value;
            OfficeDocumentExtendedProperties.ReadHyperlinksChangedElement(partManager, out value);
        }

        private static void LoadLinksUpToDateElement(XmlPartManagerBase partManager)
        {
            bool value;
            OfficeDocumentExtendedProperties.ReadLinksUpToDateElement(partManager, out value);
        }

        private static void LoadManagerElement(XmlPartManagerBase partManager)
        {
            DocumentProperties properties = partManager.ContextStack.Get<DocumentProperties>();

            if (properties == null)
                return;

            string manager;
            OfficeDocumentExtendedProperties.ReadManagerElement(partManager, out manager);
            properties.Manager = manager;
        }

        /// <summary>
        /// Runs for the root element, so the pushed DocumentProperties is in place for the Manager
        /// and Company children read after it.
        /// </summary>
        private static void LoadPropertiesElement(XmlPartManagerBase partManager)
        {
            ObjectModelExcelDocumentManager excelManager = ObjectModelExtendedPropertiesPartManager.GetExcelDocumentManager(partManager);

            partManager.ContextStack.Push(excelManager.Workbook.DocumentProperties);
        }

        private static void LoadScaleCropElement(XmlPartManagerBase partManager)
        {
            bool value;
            OfficeDocumentExtendedProperties.ReadScaleCropElement(partManager, out value);
        }

        private static void LoadSharedDocElement(XmlPartManagerBase partManager)
        {
            bool value;
            OfficeDocumentExtendedProperties.ReadSharedDocElement(partManager, out value);
        }

        /// <summary>
        /// Nothing is kept; SaveCore rebuilds the titles from sheet names.
        /// </summary>
        private static void LoadTitlesOfPartsElement(XmlPartManagerBase partManager)
        {
        }

        private static void LoadVectorEndElement(XmlPartManagerBase partManager)
        {
            CT_Vector vector = partManager.ContextStack.Get<CT_Vector>();
        }

        #endregion Loading

        #region Properties

        /// <summary>
        /// Casts the base DocumentManager, so using this part manager under any other kind of
        /// document manager throws InvalidCastException.
        /// </summary>
        public ObjectModelExcelDocumentManager ExcelDocumentManager
        {
            get { return ObjectModelExtendedPropertiesPartManager.GetExcelDocumentManager(this); }
        }

        /// <summary>
        /// Static so the static load callbacks, which only get the base part manager, can reach the
        /// workbook too.
        /// </summary>
        private static ObjectModelExcelDocumentManager GetExcelDocumentManager(XmlPartManagerBase partManager)
        {
            return (ObjectModelExcelDocumentManager)partManager.DocumentManager;
        }

        #endregion Properties

        #endregion Methods
    }
}
