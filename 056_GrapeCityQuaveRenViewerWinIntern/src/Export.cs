/*
 * Describes one export format for the export dialog: its ExportType, the text it shows, whether it
 * is offered, the file-dialog filter and extension, and an options object for the property grid.
 * Subclasses supply these values and run the export in DoExport. ExportForm lists these objects,
 * reads IsOneFileExport to choose between a file dialog and a folder dialog, and then calls
 * DoExport with the chosen path. Two static helpers let subclasses load an assembly at run time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace GrapeCity.QuaveRen.Viewer.Win.Internal.Export
{
    abstract class Export
    {
        protected Export(ExportType exportType)
        {
            ExportType = exportType;
        }

        /// <summary>
        /// A ComboBox holding Export objects shows each item's ToString result, so DisplayName is
        /// the text the user sees in the format list.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        public ExportType ExportType { get; private set; }

        public string DisplayName { get; protected set; }

        /// <summary>
        /// ExportForm keeps only exports whose Enabled is true. The base class never sets it, so it
        /// stays false unless a subclass sets it.
        /// </summary>
        public bool Enabled { get; protected set; }

        /// <summary>
        /// When true, ExportForm shows a save-file dialog. When false, it shows a folder dialog and
        /// builds the file name itself.
        /// </summary>
        public abstract bool IsOneFileExport { get; }

        public abstract IList<string> FilteredProperties { get; }

        public abstract string Filter { get; }

        public abstract string Extension { get; }

        public abstract object ExportOptions { get; }

        public abstract void DoExport(IExportViewer viewer, string fileName);

        /// <summary>
        /// Tries the exact assembly identity first and then a partial-name load. Returns null if
        /// both throw, so callers must check for null.
        /// </summary>
        protected static Assembly LoadExcelMsAssembly()
        {
            try
            {
                return Assembly.Load("DocumentFormat.OpenXml, Version=2.5.5631.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35");
            }
            catch (Exception)
            {
                try
                {
                    return Assembly.LoadWithPartialName("DocumentFormat.OpenXml");
                }
                catch (Exception)
                {
                }
            }
            return null;
        }

        /// <summary>
        /// Works the same way as LoadExcelMsAssembly, but takes the full name from AssemblyNames.
        /// Returns null when neither load succeeds.
        /// </summary>
        protected static Assembly LoadAssembly(string name)
        {
            try
            {
                return Assembly.Load(AssemblyNames.GetAssemblyFullName(name));
            }
            catch (Exception)
            {
                try
                {
                    return Assembly.LoadWithPartialName(name);
                }
                catch (Exception)
                {
                }
            }
            return null;
        }
    }
}
