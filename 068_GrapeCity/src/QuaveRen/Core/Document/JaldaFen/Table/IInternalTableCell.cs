/*
 * Internal table cell contract covering grid position, measured sizes, layout calculation against
 * a DeviceInfo, versioned binary save and load, XML read and write, and shallow cloning.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table {
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IInternalTableCell : IComparable {
        ICellSite Site { get; set; }
        int StartingColumn { get; set; }
        int StartingRow { get; set; }
        float ActualWidth { get; set; }
        float ActualHeight { get; set; }
        float MinWidth { get; set; }
        float MaxWidth { get; set; }
        float Height { get; }
        SizeF CellSpacing { get; set; }
        RectangleF Bounds { get; set; }
        void ResetLayoutData();
        float CalculateMinWidth(DeviceInfo deviceInfo, bool noWrap);
        float CalculateMaxWidth(DeviceInfo deviceInfo, bool noWrap);
        float CalculateHeight(DeviceInfo deviceInfo, float width);
        /// <summary>
        /// Save and Load both take the short fileVersion, and Load also receives an
        /// IImagePersistenceService for images.
        /// </summary>
        void Save(BinaryWriter writer, short fileVersion);
        void Load(BinaryReader reader, short fileVersion, IImagePersistenceService imageService);
        bool ReadXml(XmlNode controlNode);
        bool WriteXml(XmlElement controlNode);
        IInternalTableCell ShallowClone();
    }
}
