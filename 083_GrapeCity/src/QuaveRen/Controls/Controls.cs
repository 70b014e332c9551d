/*
 * Declares internal contracts for section-report controls and their design-time host. A state enum
 * tracks drawing progress. An internal interface lets each control take a style sheet, resize
 * itself, report and adjust cut positions, draw to a design surface, render a span of a page, and
 * save or load itself as binary. The design namespace adds the host site, which converts sizes and
 * rectangles to device units and loads assemblies by identity, XML persistence, and a rich-text
 * editing target.
 */
using System.Drawing;
using System.IO;
using System.Xml;
using MivoVia;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Controls
{
    /// <summary>
    /// NotInitialized is 0, so a field of this type that was never assigned reads as
    /// NotInitialized.
    /// </summary>
    internal enum DrawInstanceState
    {
        NotInitialized,
        Started,
        Complete,
        UnFinished,
        JustFinished,
        Continued
    }

    internal interface IControlInternal
    {
        void SetStyleSheet(StyleSheet styleSheet);
        bool SupportsFlexSize();
        /// <summary>
        /// size is passed by ref, so an implementation can write an adjusted size back into the
        /// caller's variable; the bool result is returned separately from that value.
        /// </summary>
        bool FlexSize(GraphicsCache gRef, ref SizeF size);
        /// <summary>
        /// pos is passed by ref, so the caller's position may come back changed; CanCut only tests
        /// a position and cannot move it.
        /// </summary>
        bool CalcCut(ref float pos);
        bool CanCut(float pos);
        void Draw(IARControlSite surface, GraphicsCache cache, PointF offset);
        /// <summary>
        /// startPos and endPos are floats that bound the part of the control rendered onto the
        /// given page at pageOffset.
        /// </summary>
        void Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos);
        /// <summary>
        /// A binary stream carries no field names, so QuickLoad has to read the same values, in the
        /// same order and types, that QuickSave wrote.
        /// </summary>
        void QuickSave(BinaryWriter binWriter);
        void QuickLoad(BinaryReader binReader);
        void NewIdentity(int cookie);
        void DisposeIdentity(int cookie);
        void SetDefaultBoundValue(object val);
        void SetSecondaryBoundValue(object val);
        void CompensateForBorder();
    }
}
namespace GrapeCity.QuaveRen.Controls.Design
{
    public interface IARControlSite
    {
        /// <summary>
        /// The ToDevice overloads return integer Size and Rectangle, while the ToDeviceF forms keep
        /// float precision.
        /// </summary>
        System.Drawing.Size ToDevice(SizeF size);
        SizeF ToDeviceF(SizeF size);
        System.Drawing.Rectangle ToDevice(RectangleF r);
        RectangleF ToDeviceF(RectangleF r);
        /// <summary>
        /// Modifiers are read and written by name as short values.
        /// </summary>
        short GetModifier(string name);
        void SetModifier(string name, short val);
        int Width { get; }
        /// <summary>
        /// Takes an assembly's identity as four separate strings and returns an untyped object,
        /// which the caller must cast.
        /// </summary>
        object LoadDTAssembly(string fullName, string assemblyName, string version, string publicKey);
    }

    public interface IPersistControl
    {
        /// <summary>
        /// Both methods return bool, so success is reported to the caller and not by an exception
        /// alone.
        /// </summary>
        bool WriteXml(XmlElement controlNode);
        bool ReadXml(XmlNode controlNode);
    }

    public interface IRichEditDesignTarget
    {
        System.Drawing.Color BackColor
        {
            get;
            set;
        }
        System.Drawing.Color ForeColor
        {
            get;
            set;
        }
        System.Drawing.Font SelectionFont
        {
            get;
            set;
        }
        string RTF
        {
            get;
            set;
        }
        string SelectedText
        {
            get;
            set;
        }
        TextAlignment SelectionAlignment
        {
            get;
            set;
        }
        bool SelectionBullet
        {
            get;
            set;
        }
        float SelectionCharOffset
        {
            get;
            set;
        }
        float SelectionHangingIndent
        {
            get;
            set;
        }
        float SelectionIndent
        {
            get;
            set;
        }
        float SelectionRightIndent
        {
            get;
            set;
        }
        int SelectionLength
        {
            get;
            set;
        }
        bool SelectionProtected
        {
            get;
            set;
        }
        int SelectionStart
        {
            get;
            set;
        }
        System.Drawing.Color SelectionBackColor
        {
            get;
            set;
        }

        string Text
        {
            get;
            set;
        }
        void Clear();
        void LoadFile(string file);
        /// <summary>
        /// LoadFile accepts either a file path or an already open Stream.
        /// </summary>
        void LoadFile(Stream stream);
    }
}
