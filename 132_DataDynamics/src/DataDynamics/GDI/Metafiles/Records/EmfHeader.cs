using System;
using System.IO;
using System.Drawing;

namespace DataDynamics.GDI.Metafiles.Records
{
    // http://msdn2.microsoft.com/en-us/library/aa914847.aspx

    /// <summary>
    ///   EMR_HEADER
    /// </summary>
    /// 
    /// <remarks>
    ///   Header record (usually first record in the metafile)  Defines the storage type, the number of
    ///   records in the metafile and the source application that created the metafile. Can contain an optional picture description.
    /// </remarks>
    /*
typedef struct tagENHMETAHEADER {
        DWORD  iType;              // Record type EMR_HEADER
        DWORD  nSize;              // Record size in bytes, including extra data
        RECTL  rclBounds;          // Inclusive-inclusive bounds in device units
        RECTL  rclFrame;           // Inclusive-inclusive Picture Frame of metafile in .01 mm units
        DWORD  dSignature;         // Signature. Must be ENHMETA_SIGNATURE.
        DWORD  nVersion;           // Version number
        DWORD  nBytes;             // Size of the metafile in bytes
        DWORD  nRecords;           // Number of records in the metafile
        WORD   nHandles;           // Number of handles in the handle table
                                   // Handle index zero is reserved.
        WORD   sReserved;          // Reserved.  Must be zero.
        DWORD  nDescription;       // Number of chars in the unicode description string
                                       // This is 0 if there is no description string
        DWORD  offDescription;     // Offset to the metafile description record.
                                       // This is 0 if there is no description string
        DWORD  nPalEntries;        // Number of entries in the metafile palette.
        SIZEL  szlDevice;          // Size of the reference device in pels
        SIZEL  szlMillimeters;     // Size of the reference device in millimeters
        // The following 4 fields are defined only if nSize > 88.  These fields are not defined for Windows
        // NT 4.0 and Windows 95, but they are defined for Windows NT 5.0.
        DWORD  cbPixelFormat;      // Size of PIXELFORMATDESCRIPTOR information
                                       // This is 0 if no pixel format is set
        DWORD  offPixelFormat;     // Offset to PIXELFORMATDESCRIPTOR
                                       // This is 0 if no pixel format is set
        DWORD  bOpenGL;            // TRUE if OpenGL commands are present in
                                       // the metafile, otherwise FALSE
        // The following field is defined only if nSize > 100
        SIZEL  szlMicrometers;     // Size of the the reference device in micrometers
} ENHMETAHEADER, *LPENHMETAHEADER;
*/

    /// <summary>
    /// Header record (usually first record in the metafile)
    /// Defines the storage type, the number of records in the metafile and the source application
    /// that created the metafile. Can contain an optional picture description.
    /// </summary>
    internal class EmfHeader : MetaRecordBase
    {
        public RectL bounds = new RectL();
        public RectL frame = new RectL();
        public int signature;
        public int version;
        public int sizeBytes;
        public int records;
        public short handles;
        public short reserved;
        public int descriptionSize;
        public int descriptionOffset;
        public int palEntries;
        public Size sizeDevice;
        public Size sizeMillimeters;
        public int pixelFormatSize;
        public int pixelFormatOffset;
        public bool hasOpenGL;
        public Size sizeMicrometers;
        public byte[] extraData;

        public static readonly uint Key = 1; // from Enumerator
        public static readonly uint EnhMetaSignature = 541412678;// 0x20454D46 - ' EMF';
        public static readonly uint EnhMetaSignatureMac = 1179469088;// 0x464D4520 - '\0EMF';
        private const double MMPERINCH = 25.4;

        public EmfHeader(BinaryReader reader, EmfRecordType recordType, int recordSize)
            : base(recordType, recordSize, reader.BaseStream.Position)
        {

            if (recordType != EmfRecordType.EmfHeader)
            {
                throw new ArgumentException("recordType");
            }

            long mark = reader.BaseStream.Position;

            this.bounds = RectL.Read(reader);
            this.frame = RectL.Read(reader);
            this.signature = reader.ReadInt32();
            this.version = reader.ReadInt32();
            this.sizeBytes = reader.ReadInt32();
            this.records = reader.ReadInt32();
            this.handles = reader.ReadInt16();
            this.reserved = reader.ReadInt16();
            this.descriptionSize = reader.ReadInt32();
            this.descriptionOffset = reader.ReadInt32();
            this.palEntries = reader.ReadInt32();
            this.sizeDevice = StreamUtil.ReadSize(reader);
            this.sizeMillimeters = StreamUtil.ReadSize(reader);

            if (this.RecordSize >= 92)
            {
                this.pixelFormatSize = reader.ReadInt32();
                this.pixelFormatOffset = reader.ReadInt32();

                if (this.RecordSize >= 100) // windows 95 does not 
                {
                    this.hasOpenGL = reader.ReadInt32() != 0;

                    if (this.RecordSize >= 104)
                    {
                        this.sizeMicrometers = StreamUtil.ReadSize(reader);
                    }
                }
            }

            // Check for additional information after the sizeMicrometers
            long currPos = reader.BaseStream.Position;
            int extraBytes = (int)(RecordSize - (currPos - mark));

            extraBytes -= 8; // subtract the start marker
            if (extraBytes > 0)
            {
                this.extraData = reader.ReadBytes(extraBytes); // This is a fix for Win95 EMF
            }
        }

        public double CalcDeviceDpiX()
        {
            return ((double)sizeDevice.Width / (double)sizeMillimeters.Width) * MMPERINCH;
        }

        public double CalcDeviceDpiY()
        {
            return ((double)sizeDevice.Height / (double)sizeMillimeters.Height) * MMPERINCH;
        }

        public double CalcDeviceDpmX()
        {
            return ((double)sizeDevice.Width / (double)sizeMillimeters.Width);
        }

        public double CalcDeviceDpmY()
        {
            return ((double)sizeDevice.Height / (double)sizeMillimeters.Height);
        }

        public override void Render(IRenderDevice renderDevice)
        {
            // Clear handle table
            renderDevice.HandleTable.Clear();
            for (int i = 0; i < handles; i++)
            {
                renderDevice.HandleTable.Add(null);
            }
        }

        public override string ToString()
        {
            return base.CreateDebugString(
                String.Format("bounds.size({0},{1}) dpix={2}",
                (bounds.Right - bounds.Left),
                (bounds.Bottom - bounds.Top),
                CalcDeviceDpiX()));
        }
    }

}
