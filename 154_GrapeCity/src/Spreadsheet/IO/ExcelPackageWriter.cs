using System;
using System.Collections.Generic;
using System.IO;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.IO
{
    /// <summary>
    /// Writes a workbook's package part by part, the counterpart of ExcelPackageReader: the part writers are kept
    /// one per writer type. The explicit writers (keyed by their own type, as ExcelPackageReader keys its explicit
    /// readers) are the chart ones the drawings ask for while their parts are written, also when only a drawing is
    /// written (the clipboard).
    /// </summary>
    internal sealed class ExcelPackageWriter
    {
        private readonly Dictionary<Type, PackagePartWriterBase> _writersDic;

        internal ExcelPackageWriter()
        {
            _writersDic = new Dictionary<Type, PackagePartWriterBase>(8);
            RegisterExplicitPackagePartWriter(new ChartWriter());
            RegisterExplicitPackagePartWriter(new ChartStyleWriter());
            RegisterExplicitPackagePartWriter(new ChartColorStyleWriter());
            RegisterExplicitPackagePartWriter(new ChartExWriter());
        }

        /// <summary>
        /// Writes the workbook as an xlsx/xlsm package on the stream, the twin of ExcelPackageReader.Open: the workbook
        /// part first (the parts below hang from its relationships), then the theme, then the workbook part's own
        /// writer, which the reader also runs last (a writer registered before keeps its part). False, with nothing
        /// written, where a password is asked for (no file holds the encrypting side: EncryptionEngine only decrypts);
        /// false also where a writer throws.
        /// </summary>
        internal bool Save(Workbook workbook, Stream stream, FileFormat fileFormat, ExportContext context)
        {
            if (context == null)
                context = new ExportContext(null, null);
            if (!string.IsNullOrEmpty(context._passwordRequest?.Invoke()))
                return false;
            RegisterPackagePartWriter<Theme>(new ThemeWriter());
            RegisterPackagePartWriter<Workbook>(new WorkbookWriter());
            RegisterPackagePartWriter<Worksheet>(new WorksheetWriter());
            RegisterPackagePartWriter<WorkbookStyleStorage>(new StylesWriter());
            PackagePartWriter<Workbook> workbookWriter = GetPackagePartWriter<Workbook>();
            if (workbookWriter == null)
                return false;
            context._fileFormat = fileFormat;
            context.ExcelPackageWriter = this;
            Package package = Package.Open(stream, FileMode.Create, FileAccess.ReadWrite);
            context._package = package;
            try
            {
                string contentType = fileFormat == FileFormat.OpenXMLWorkbookMacroEnabled
                    ? "application/vnd.ms-excel.sheet.macroEnabled.main+xml"
                    : "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml";
                PackagePart workbookPart = package.CreatePart(new Uri("/xl/workbook.xml", UriKind.Relative), contentType, CompressionOption.Normal);
                package.CreateRelationship("xl/workbook.xml", TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument", "rId1");
                Theme theme = workbook._styles._theme;
                if (theme != null)
                {
                    PackagePart themePart = package.CreatePart(new Uri("/xl/theme/theme1.xml", UriKind.Relative), "application/vnd.openxmlformats-officedocument.theme+xml", CompressionOption.Normal);
                    workbookPart.CreateRelationship("theme/theme1.xml", TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/theme", null);
                    context._contextPackagePart = themePart;
                    GetPackagePartWriter<Theme>().Save(theme, themePart, context);
                }
                context._contextPackagePart = workbookPart;
                workbookWriter.Save(workbook, workbookPart, context);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                package.Close();
                context._package = null;
                context._contextPackagePart = null;
            }
        }

        /// <summary>The writer of T's part; an existing one is kept (as ExcelPackageReader with override false).</summary>
        internal void RegisterPackagePartWriter<T>(PackagePartWriter<T> writer)
        {
            if (!_writersDic.ContainsKey(typeof(T)))
            {
                _writersDic.Add(typeof(T), writer);
            }
        }

        /// <summary>The writer registered for T's part, or null.</summary>
        internal PackagePartWriter<T> GetPackagePartWriter<T>()
        {
            if (_writersDic.TryGetValue(typeof(T), out PackagePartWriterBase writer))
            {
                return (PackagePartWriter<T>)writer;
            }
            return null;
        }

        /// <summary>The first registration of a writer type wins.</summary>
        private void RegisterExplicitPackagePartWriter<T>(T writer) where T : PackagePartWriterBase
        {
            Type type = writer.GetType();
            if (!_writersDic.ContainsKey(type))
            {
                _writersDic.Add(type, writer);
            }
        }

        /// <summary>The writer registered under typeof(T), or null.</summary>
        internal T GetExplicitPackagePartWriter<T>() where T : PackagePartWriterBase
        {
            if (_writersDic.TryGetValue(typeof(T), out PackagePartWriterBase writer))
            {
                return (T)writer;
            }
            return null;
        }
    }
}
