using System;
using System.IO;
using System.Runtime.CompilerServices;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.IO.Biff12
{
    internal struct SupportingLink
    {
        /// <summary>
        /// Gets or sets a value that specifies the type of the supporting link, which defines which fields in this structure are valid.
        /// </summary>
        public SupportLinkType Type;

        /// <summary>
        /// Gets or sets the index of the external link.
        /// </summary>
        /// <remarks>
        /// Index of the external link record in the workbook external links.
        /// </remarks>
        public int ExternalLinkIndex;

        /// <summary>
        /// Gets or sets the index of the first referenced sheet.
        /// </summary>
        /// <remarks>
        /// -1 marks an invalid reference, -2 a reference to the whole workbook.
        /// </remarks>
        public int FirstSheetIndex;

        public int LastSheetIndex;

        public bool IsSingleSheet => this.FirstSheetIndex == this.LastSheetIndex;
    }

    //结构体 FTRAFHeader 可能不止在公式中用到，其它地方用到可参考其所属的记录类型
    //定义：检查记录 FRT (Future Record Type)用于存储记录的特征
    internal struct FRTHeader
    {
        internal uint _flags;
        internal FRTRef[]? _refs;
        internal FRTSqref[]? _sqRefs;
        internal Expression[]? _formulas;//最后才決定 _sqRefs 确定最左上角作为相对位置的参考
        internal string? _relId;

        /// <summary>
        /// Gets a value indicating whether the frtRef record is stored in this FRTHeader structure.
        /// </summary>
        public bool ContainsRefs => (this._flags & 1) != 0;

        /// <summary>
        /// Gets a value indicating whether Cell reference is stored in this FRTHeader structure.
        /// </summary>
        public bool ContainsSqrefs => (this._flags & 2) != 0;

        /// <summary>
        /// Gets a value indicating whether formulas are stored in this FRTHeader structure.
        /// </summary>
        public bool ContainsFormulas => (this._flags & 4) != 0;

        /// <summary>
        /// Gets a value indicating whether the guid that points to a relationship part is stored in this FRTHeader structure.
        /// </summary>
        public bool ContainsRelID => (this._flags & 8) != 0;

        /// <summary>
        /// 引用位置相对的单元格需要按初始化时的相对位置来设置。(参见FRTSqref的处理逻辑)
        /// 因此，FRT标题需要先读模型(Model)，再在设置
        /// </summary>
        public void ImportBiff12(
            Biff12RecordVisitor record,
            ref ParsedFormula parsedFormula)
        {
            this._flags = record.ReadUInt32();
            if (this.ContainsRefs)
            {
                var count = record.ReadUInt32();
                if (count > (uint)Math.Max(0, record.DataSize - record.Offset))
                    throw new EndOfStreamException();
                var array = new FRTRef[count];
                for (uint i = 0; i < count; i++)
                    array[i].ImportBiff12(record);
                this._refs = array;
            }

            if (this.ContainsSqrefs)
            {
                var count = record.ReadUInt32();
                if (count > (uint)Math.Max(0, record.DataSize - record.Offset))
                    throw new EndOfStreamException();
                var array = new FRTSqref[count];
                for (uint i = 0; i < count; i++)
                    array[i].ImportBiff12(record);
                this._sqRefs = array;
            }

            if (this.ContainsFormulas)
            {
                //UInt32: the reference offset is the top left coordinate of the
                //first cell reference range that is assigned to the rule
                int rowOffset = 0, colOffset = 0;
                if (this._sqRefs != null)
                {
                    ArrayHelper.FindTopLeft(this._sqRefs[0]._sqrfx, out rowOffset, out colOffset);
                }

                var count = record.ReadUInt32();
                if (count > (uint)Math.Max(0, record.DataSize - record.Offset))
                    throw new EndOfStreamException();
                var array = new Expression[count];
                for (uint i = 0; i < count; i++)
                {
                    record.Skip(4);
                    record.ReadFRTParsedFormula(rowOffset, colOffset, ref parsedFormula);
                    array[i] = parsedFormula.Expression;
                }
                        
                this._formulas = array;
            }

            if (this.ContainsRelID)
            {
                this._relId = record.ReadLPWideString();
            }
        }
    }

    internal struct FRTRef
    {
        internal uint _flags;
        internal Reference _rfx;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void ImportBiff12(Biff12RecordVisitor record)
        {
            this._flags = record.ReadUInt32();
            this._rfx.ImportBiff12(record);
        }
    }

    internal struct FRTSqref
    {
        internal uint _flags;
        internal Reference[] _sqrfx;//if(flags & 1) 须校正为绝对坐标

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public void ImportBiff12(Biff12RecordVisitor record)
        {
            this._flags = record.ReadUInt32();
            this._sqrfx = record.ReadUncheckedSqRfX();
        }
    }
}
