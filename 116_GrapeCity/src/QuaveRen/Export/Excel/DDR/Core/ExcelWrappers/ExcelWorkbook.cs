/*
 * Builds the SharpCells workbook that export writes into by loading an empty xls template embedded
 * in the assembly. It then exposes worksheet creation, saving and password settings.
 * InitializeWorkbook reads the template's Workbook stream with table optimizations off, sets the
 * sheet name, deletes the template worksheets and initializes limits for the target file format.
 * Worksheets created by AddWorksheet register themselves in WorkbookData, and all of them share
 * the one ToggleMap held here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.AreaMappingEngine;
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces;
using GrapeCity.SharpCells;
using GrapeCity.SharpCells.Implementation;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
    internal class ExcelWorkbook : IExcelWorkbookSettings,  IExcelWorkbookSecuritySettings
    {
        /// <summary>
        /// Chooses the limits passed to Workbook.Initialize. InitializeWorkbook reads it, so the
        /// constructor assigns it before that call.
        /// </summary>
        private readonly Page.FileFormat _fileFormat;
        private readonly Workbook _workbookImpl;
        private readonly List<ExcelWorksheet> _worksheets;


        public ExcelWorkbook(Page.FileFormat fileFormat, bool useDefaultPalette, string sheetName, bool rightToLeft = false)
        {
            _fileFormat = fileFormat;
            _workbookImpl = InitializeWorkbook(useDefaultPalette, sheetName, rightToLeft);
            _worksheets = new List<ExcelWorksheet>();

            ToggleMap = new ToggleMap();
        }

        private Workbook InitializeWorkbook(bool useDefaultPalette, string sheetName, bool rightToLeft)
        {
            // Opens the embedded resource as a compound document, and the finally block closes the
            // storage even if reading fails.
            var storage = CompoundDocument.Storage.OpenStorage(GetType().Assembly.GetManifestResourceStream("Empty.xls"));
            try
            {
                using var stream = storage.OpenStream("Workbook");
                var reader = new WorkbookReadDirector(new WorkbookReader());
                var readContext = new WorkbookContext(null) {Workbook = new WorkbookData() };

                // These settings are made before Read so they take effect while the template is
                // parsed.
                readContext.Workbook.NumberFormatTable.RuntimeOptimization = false;
                readContext.Workbook.XfTable.RuntimeOptimization = false;
                readContext.Workbook.FontTable.RuntimeOptimization = false;
                readContext.Workbook.RightToleft = rightToLeft;
                reader.Read(SharpCells.Implementation.Biff.SerializationManager.GetManager(SharpCells.FileFormat.WorkbookNormal, stream), readContext);

                readContext.Workbook.SheetName = sheetName;
                // Removes the template's worksheets, so the output holds only sheets added through
                // AddWorksheet.
                readContext.Workbook.DeleteAllWorksheets();
                readContext.Workbook.ReadOnly = true;

                // initialize workbook runtime context
                var result = new Workbook(readContext.Workbook);
                // Xls gets the xls limits, and every other file format gets the xlsx limits.
                result.Initialize(_fileFormat == Page.FileFormat.Xls ? Limits.XlsLimits : Limits.XlsxLimits);
                // The custom palette is used exactly when the default palette is not requested.
                result.Colors.UseCustomPalette = !useDefaultPalette;
                return result;
            }
            finally
            {
                storage.Close();
            }
        }

        public ExcelWorksheet AddWorksheet(string name = null, int order = 0)
        {
            // The new worksheet adds itself to WorkbookData at the given order. The wrapper is
            // returned to the caller and not kept here.
            return new ExcelWorksheet(this, name, order);
        }

        internal WorkbookData WorkbookData => _workbookImpl.impl;

        public void SaveToStream(Stream stream, Uri uri)
        {
            _workbookImpl.SaveToStream(stream, uri);
        }

        public void SetSecuritySettings(string password, string writePassword, string protectedBy,
            bool readOnlyRecommended)
        {
            _workbookImpl.Password = password;
            _workbookImpl.WritePassword = writePassword;
            // The write password is stored and also applied through SetWriteProtectPassword.
            _workbookImpl.SetWriteProtectPassword(writePassword);
            _workbookImpl.ReadOnlyRecommended = readOnlyRecommended;
            // A null protectedBy is stored as an empty string.
            _workbookImpl.impl.WriteAccess = protectedBy ?? string.Empty;
        }

        public string Password => _workbookImpl.Password;

        public bool ReadOnlyRecommended => _workbookImpl.ReadOnlyRecommended;
        public string WritePassword => _workbookImpl.WritePassword;
        public string ProtectedBy => _workbookImpl.impl.WriteAccess;

        public bool UseCustomPalette
        {
            get => _workbookImpl.Colors.UseCustomPalette;
        }

        /// <summary>
        /// Shared by every worksheet of this workbook, which read it through
        /// ExcelWorksheet.ToggleMap.
        /// </summary>
        public ToggleMap ToggleMap { get; }
        public bool EnableToggles { get; set; }
    }
}
