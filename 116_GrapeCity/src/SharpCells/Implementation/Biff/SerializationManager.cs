namespace GrapeCity.SharpCells.Implementation.Biff
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;
    using GrapeCity.SharpCells.Implementation.Formulas;
    using GrapeCity.SharpCells.Implementation.Biff.Formulas;

    /// <summary>
    /// Abstract base class for Biff record serialization managers.
    /// Use <see cref="SerializationManager.GetManager(Int32,Stream)"/>  method to create a proper serialization manager.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public abstract class SerializationManager
    {
        /// <summary>
        /// Built once on first use and shared by every manager, since all BIFF versions use the
        /// same formula token rules. The lazy check is not locked, so two threads may each build a
        /// table; both are equivalent.
        /// </summary>
        private static FormulaTokenSerializer[] formulaTokenSerializers;
        private RecordSerializerFactory recordSerializerFactory;

        private BinaryReader binaryReader;
        private Stream stream;
        private BinaryWriter binaryWriter;
        private FormulaFormatter formulaFormatter;
        
        internal abstract BiffExternalData CreateBiffExternalData();

        /// <summary>Obtiene un administrador de serialización para el formato de archivo especificado.</summary>
        /// <returns>
        /// <see cref="T:GrapeCity.SharpCells.Implementation.Biff.SerializationManager"/> for the specified file format.
        /// </returns>
        /// <param name="fileFormat">
        /// Specifies the required file format (<see cref="P:GrapeCity.SharpCells.FileFormat.Excel7"/> or 
        /// <see cref="P:GrapeCity.SharpCells.FileFormat.WorkbookNormal"/>).
        /// </param>
        /// <param name="stream">Stream for the serialization operations.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">The file format is not compatible.</exception>
        public static SerializationManager GetManager(FileFormat fileFormat, Stream stream)
        {
            // Both accepted formats map to the same BIFF8 manager. Any other format throws rather
            // than returning null.
            if (fileFormat == FileFormat.Excel7 || fileFormat == FileFormat.WorkbookNormal)
            {
                return new Biff8.WorkbookSerializationManager(stream);
            }

            throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("UnsupportedBiff"), "serialization manager"));
        }

        /// <summary>Obtiene un administrador de serialización BIFF8.</summary>
        /// <returns>Gestiona la serialización de datos BIFF8.<see cref="T:GrapeCity.SharpCells.Implementation.Biff.SerializationManager"/> object.</returns>
        /// <param name="biffVersion">Must equal 8.</param>
        /// <param name="stream">Stream for the serialization operations.</param>
        /// <exception cref="T:System.ArgumentOutOfRangeException">The BIFF version <paramref name="biffVersion"/> is not supported.</exception>
        public static SerializationManager GetManager(int biffVersion, Stream stream)
        {
            if (biffVersion == 8)
            {
                return new Biff8.WorkbookSerializationManager(stream);
            }

            throw new ArgumentOutOfRangeException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("UnsupportedBiff"), "serialization manager"));
        }

        private ArrayList deniedRecords = new ArrayList();

        /// <summary>
        /// Both arguments are required. A null factory or stream is rejected here, so later lazy
        /// readers and writers always have a stream to wrap.
        /// </summary>
        internal SerializationManager(RecordSerializerFactory recordSerializerFactory, Stream stream)
        {
            if (recordSerializerFactory == null || stream == null)
            {
                throw new ArgumentNullException(string.Format(CultureInfo.InvariantCulture, ErrorMessages.GetString("InternalError"), 112, "Invalid data in serialization manager constructor"));
            }

            this.recordSerializerFactory = recordSerializerFactory;
            this.stream = stream;
            // Ids placed in this list at construction are present for every manager. Callers can
            // add or remove ids through DeniedRecords before writing.
            deniedRecords.Add((short)0xED);
            deniedRecords.Add((short)0x1066);
            deniedRecords.Add((short)0x852);
            deniedRecords.Add((short)0x850);
            deniedRecords.Add((short)0x853);
            deniedRecords.Add((short)0x86B);
        }

        private static FormulaTokenSerializer[] FormulaTokenSerializers
        {
            get
            {
                if (formulaTokenSerializers == null)
                {
                    formulaTokenSerializers = CreateSerializationManagers();
                }

                return formulaTokenSerializers;
            }
        }

        /// <summary>
        /// Builds a 64-entry table indexed by the low six bits of a formula token id, after
        /// GetFormulaTokenSerializer folds the class variants together. Null entries are token ids
        /// with no serializer; a caller that gets null for such an id has nothing to write it with.
        /// </summary>
        private static FormulaTokenSerializer[] CreateSerializationManagers()
        {
            // The size must stay 64, because GetFormulaTokenSerializer masks every index with 0x3F
            // and never reaches past 0x3F.
            var result = new FormulaTokenSerializer[64];

            // One instance is shared across several ids, so these serializers must hold no
            // per-token state.
            SimpleFormulaTokenSerializer serializer4Token = new SimpleFormulaTokenSerializer();
            RefFormulaTokenSerializer serializer3Token = new RefFormulaTokenSerializer();
            AreaFormulaTokenSerializer serializer0Token = new AreaFormulaTokenSerializer();
            ExpTblFormulaTokenSerializer serializer1Token = new ExpTblFormulaTokenSerializer();
            ArrayFormulaTokenSerializer serializer2Token = new ArrayFormulaTokenSerializer();
            NameFormulaTokenSerializer serializer5Token = new NameFormulaTokenSerializer();
            Ref3dFormulaTokenSerializer serializer1RefToken = new Ref3dFormulaTokenSerializer();
            Area3dFormulaTokenSerializer serializer2RefToken = new Area3dFormulaTokenSerializer();
            MemFormulaTokenSerializer serializer6Token = new MemFormulaTokenSerializer();

            // Ids 0x01 and 0x02 (Exp, Tbl) share one serializer, and 0x03 through 0x16 (operators,
            // parentheses, missing argument) all go to the simple one.
            result[0x00] = null;
            result[0x01] = serializer1Token;
            result[0x02] = serializer1Token;
            result[0x03] = serializer4Token;
            result[0x04] = serializer4Token;
            result[0x05] = serializer4Token;
            result[0x06] = serializer4Token;
            result[0x07] = serializer4Token;
            result[0x08] = serializer4Token;
            result[0x09] = serializer4Token;
            result[0x0a] = serializer4Token;
            result[0x0b] = serializer4Token;
            result[0x0c] = serializer4Token;
            result[0x0d] = serializer4Token;
            result[0x0e] = serializer4Token;
            result[0x0f] = serializer4Token;
            result[0x10] = serializer4Token;
            result[0x11] = serializer4Token;
            result[0x12] = serializer4Token;
            result[0x13] = serializer4Token;
            result[0x14] = serializer4Token;
            result[0x15] = serializer4Token;
            result[0x16] = serializer4Token;
            result[0x17] = new StrFormulaTokenSerializer();
            result[0x18] = null;
            result[0x19] = new AttrFormulaTokenSerializer();
            result[0x1a] = null;
            result[0x1b] = null;
            result[0x1c] = new ErrFormulaTokenSerializer();
            result[0x1d] = new BoolFormulaTokenSerializer();
            result[0x1e] = new IntFormulaTokenSerializer();
            result[0x1f] = new NumFormulaTokenSerializer();
            // From 0x20 upward the table holds the base-class slot of each operand token. Ids with
            // bit 0x40 set are folded back onto these same slots.
            result[0x20] = serializer2Token;
            result[0x21] = new FuncFormulaTokenSerializer();
            result[0x22] = new FuncVarFormulaTokenSerializer();
            result[0x23] = serializer5Token;
            result[0x24] = serializer3Token;
            result[0x25] = serializer0Token;
            result[0x26] = serializer6Token;
            result[0x27] = null;
            result[0x28] = null;
            result[0x29] = serializer6Token;
            result[0x2a] = serializer3Token;
            result[0x2b] = serializer0Token;
            result[0x2c] = serializer3Token;
            result[0x2d] = serializer0Token;
            result[0x2e] = serializer6Token;
            result[0x2f] = null;
            result[0x30] = null;
            result[0x31] = null;
            result[0x32] = null;
            result[0x33] = null;
            result[0x34] = null;
            result[0x35] = null;
            result[0x36] = null;
            result[0x37] = null;
            result[0x38] = null;
            // 0x3a to 0x3d alternate between the 3D cell and 3D area serializers, and 0x3e and 0x3f
            // stay empty.
            result[0x39] = new NameXFormulaTokenSerializer();
            result[0x3a] = serializer1RefToken;
            result[0x3b] = serializer2RefToken;
            result[0x3c] = serializer1RefToken;
            result[0x3d] = serializer2RefToken;
            result[0x3e] = null;
            result[0x3f] = null;
            return result;
        }

        /// <summary>Gets the BIFF version.</summary>
        /// <value>BIFF version of the current serialization manager.</value>
        public virtual int BiffVersion
        {
            get
            {
                // The base class reports 0, meaning no particular version; a derived manager
                // overrides this with its own version.
                return 0;
            }
        }

        internal RecordSerializer GetSerializer(short id)
        {
            return recordSerializerFactory.GetSerializer(id);
        }

        internal RecordSerializer GetSerializer(RecordId id)
        {
            return GetSerializer((short)id);
        }

        /// <summary>Obtiene el lector binario del flujo asociado.</summary>
        /// <returns>
        /// <see cref="T:System.IO.BinaryReader"/> object used to read the serialized data from the stream.
        /// </returns>
        public BinaryReader BinaryReader
        {
            // The reader and writer are created lazily over the same stream and share its
            // position. Mixing reads and writes moves that one position for both.
            get
            {
                if (binaryReader == null)
                {
                    binaryReader = new BinaryReader(stream);
                }

                return binaryReader;
            }
        }

        /// <summary>Obtiene el escritor binario del flujo asociado.</summary>
        /// <returns>Escritor de <see cref="T:System.IO.BinaryWriter"/> object used to write the serialized data to the stream.</returns>
        public BinaryWriter BinaryWriter
        {
            get
            {
                if (binaryWriter == null)
                {
                    binaryWriter = new BinaryWriter(stream);
                }

                return binaryWriter;
            }
        }

        /// <summary>
        /// The known record is written first, then any unrecognized records stored after this id.
        /// This keeps unknown data in its original position after the record it followed.
        /// </summary>
        internal void WriteRecord(RecordId id, Context context)
        {
            GetSerializer((short)id).Write(this, context);
            WriteAllUnrecognizedRecords(id, context);
        }

        internal void WriteAllUnrecognizedRecords(RecordId lastKnown, Context context)
        {
            // A null result means nothing was stored after this id, and then nothing extra is
            // written.
            ArrayList allPrevRecs = context.Storage.Restore((short)lastKnown);

            if (allPrevRecs != null)
            {
                StorageOfUnrecognizedRecords.UnrecognizedRecord currRecord;
                for (int i = 0; i < allPrevRecs.Count; ++i)
                {
                    currRecord = (StorageOfUnrecognizedRecords.UnrecognizedRecord)allPrevRecs[i];
                    // Each stored record is written back as id, then size, then raw data, with no
                    // checks, so Size must already match the length of Data.
                    BinaryWriter.Write(currRecord.Id);
                    BinaryWriter.Write(currRecord.Size);
                    BinaryWriter.Write(currRecord.Data);
                }
            }
        }

        internal void ReadRecord(RecordId id, Context context)
        {
            // Read Data of 'context'
            GetSerializer((short)id).Read(this, context);            
        }

        // each manager adds its rules for serialization worksheet records.
        // specific for handling Worksheets for each BIFF version.
        internal virtual WorksheetWriteDirector GetWorksheetWriteDirector()
        {
            return new WorksheetWriteDirector();
        }

        internal virtual ChartWriteDirector GetChartWriteDirector()
        {
            return new ChartWriteDirector();
        }

        // all managers for all biff versions have same formula token rules
        internal virtual FormulaFormatter CreateFormulaFormatter()
        {
            return new FormulaFormatter();
        }

        internal FormulaFormatter FormulaFormatter
        {
            get
            {
                if (formulaFormatter == null)
                {
                    formulaFormatter = CreateFormulaFormatter();
                }

                return formulaFormatter;
            }
        }

        /// <summary>
        /// A list of record IDs that should not be exported to Excel files.
        /// If the list already contains an ID of the specific file format record, the record is not exported.
        /// </summary>
        public ArrayList DeniedRecords
        {
            get
            {
                return deniedRecords;
            }
        }

        internal virtual FormulaTokenSerializer GetFormulaTokenSerializer(FormulaTokenId id)
        {
            // The cast keeps only the low byte of the id, so any higher bits are dropped before
            // the index is mapped.
            int index = (byte)id;
            int arrayIndex;
            // When bit 0x40 is set, bit 0x20 is forced on before masking. For example, 0x44 gives
            // (0x44 | 0x20) & 0x3F = 0x24, and 0x64 also gives 0x24, so both reach the same
            // serializer as 0x24. Without bit 0x40, 0x44's low bits alone would give 0x04, the
            // operand serializer.
            if ((index & 0x40) != 0)
            {
                arrayIndex = (index | 0x20) & 0x3F;
            }
            else
            {
                // The plain mask maps 0x24 to itself and 0x84 to 0x04, so the result always lies
                // within the 64-entry table.
                arrayIndex = index & 0x3F;
            }
            return FormulaTokenSerializers[arrayIndex];
        }
    }
}
