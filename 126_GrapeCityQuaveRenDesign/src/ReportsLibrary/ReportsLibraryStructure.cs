/*
 * Defines the library tree's node types: report nodes and the item nodes under them, which carry a
 * list of serialized dependencies plus an optional server URI. Page items keep their serialized
 * report item and type names, while section items keep their data as a string and a System.Type.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;

namespace GrapeCity.QuaveRen.Design.ReportsLibrary
{
    /// <summary>
    /// A top-level node that records whether its items came from a page or a section report.
    /// </summary>
    [DebuggerDisplay("Report {Name} of {Type} type.")]
    internal class ReportsLibraryReport : ReportsLibraryItem
    {
        public ReportsLibraryReport(string name, ReportsLibraryReportType type) : base(name)
        {
            Type = type;
        }

        public ReportsLibraryReportType Type { get; private set; }
    }

    /// <summary>
    /// The base class for item nodes. It owns the dependency list that the model fills with
    /// serialized data sets, sources, parameters, images and stylesheets.
    /// </summary>
    internal abstract class ReportsLibraryReportItem : ReportsLibraryItem
    {
        protected ReportsLibraryReportItem(string name, string serverUri) : base(name)
        {
            Dependencies = new List<ReportsLibraryItemDependency>();
            // IsRemote is derived once here, and a null or empty URI means a local item.
            IsRemote = !string.IsNullOrEmpty(serverUri);
            ServerUri = serverUri;
        }

        public ICollection<ReportsLibraryItemDependency> Dependencies
        {
            get;
            private set;
        }

        public bool IsRemote { get; }
        public string ServerUri { get; }

        /// <summary>
        /// Turns the stream's whole contents into UTF-8 text, the same form the model stores, and
        /// appends it as a dependency. No duplicate check is made.
        /// </summary>
        internal void AddDependency(ReportsLibraryItemDependencyType type, string name,
            System.IO.MemoryStream stream)
        {
            var serializedItem = System.Text.Encoding.UTF8.GetString(stream.ToArray());
            var dependency = new ReportsLibraryItemDependency(type, name, serializedItem);
            Dependencies.Add(dependency);
        }
    }

    /// <summary>
    /// Type is the display type, which is the custom type for custom items, while TypeFullName is
    /// always the CLR type's full name.
    /// </summary>
    [DebuggerDisplay("Report item {Name} of {Type} type.")]
    internal class PageReportItem : ReportsLibraryReportItem
    {
        public PageReportItem(string type, string fullType, bool isCustom, string name, SerializedReportItem data, string serverUri) : base(name, serverUri)
        {
            Type = type;
            TypeFullName = fullType;
            Data = data;
            IsCustomReportItem = isCustom;
        }

        public SerializedReportItem Data { get; private set; }

        public string Type { get; private set; }

        public string TypeFullName { get; }

        public bool IsCustomReportItem { get; }
    }

    /// <summary>
    /// Section items keep the CLR type itself rather than a type name.
    /// </summary>
    [DebuggerDisplay("Report item {Name} of {Type} type.")]
    internal class SectionReportItem : ReportsLibraryReportItem
    {
        public SectionReportItem(System.Type type, string name, string data, string serverUri) : base(name, serverUri)
        {
            Type = type;
            Data = data;
        }

        public string Data { get; private set; }

        public System.Type Type { get; private set; }
    }
}
