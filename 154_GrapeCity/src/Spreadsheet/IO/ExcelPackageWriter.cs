using System;
using System.Collections.Generic;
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
