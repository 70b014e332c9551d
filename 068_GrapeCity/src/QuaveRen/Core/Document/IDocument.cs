/*
 * Document contract with a covariant page type T, which must derive from Page and have a
 * parameterless constructor; CreatePage returns one such page.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document {
    public interface IDocument<out T> : IDisposable where T : Page, new() {
        string Name { get; set; }

        /// <summary>
        /// DataMember keeps PrinterSettings in data-contract serialization, while EditorBrowsable
        /// and Browsable hide it from IntelliSense and from property grids.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DataMember]
        byte[] PrinterSettings { get; set; }

        /// <summary>
        /// XmlIgnore drops this property and each other property marked with it from XmlSerializer
        /// output.
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        string CacheToDiskLocation { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        bool CacheToDiskEnabled { get; }

        [XmlIgnore]
        [Browsable(false)]
        string Password { get; set; }

        [Browsable(false)]
        [XmlIgnore]
        bool InProgress { get; set; }

        [XmlIgnore]
        UserPreferences UserPreferences { get; }

        [Browsable(false)]
        [XmlIgnore]
        IPagesCollection<T> Pages { get; }

        event StateChangedHandler StateChanged;

        /// <summary>
        /// The second Save overload adds SaveOptions to the same stream and RdfFormat arguments.
        /// </summary>
        void Save(Stream stream, RdfFormat fmt);
        void Save(Stream stream, RdfFormat fmt, SaveOptions options);

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        T CreatePage();

        short DocumentVersion { get; }
    }
}
