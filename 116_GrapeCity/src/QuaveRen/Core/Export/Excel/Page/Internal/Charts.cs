/*
 * Reads and writes the chart sub-stream of a workbook page. ChartStreamReader walks records until
 * it reads id 10. A few ids go to the static chart format, values and window readers, other known
 * ids go to serializers registered with the SerializationManager, and unknown records are parked
 * in the context's storage. ContextIndexRecord is the context handed to those serializers, and
 * nested contexts built from it share one index counter. ChartReaderBase handles single records
 * one at a time, and ChartStreamWriter emits the chart records in one fixed sequence.
 */
using System;
using System.IO;
using GrapeCity.SharpCells.Implementation.Biff;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
    internal class ContextIndexRecord : PageContext
    {
        /// <summary>
        /// Either holds the index itself or forwards every get and set to the context this one was
        /// built from.
        /// </summary>
        IndexAccessor Impl;

        public ContextIndexRecord ( Context context )
            : base( context )
        {
            // When the parent is itself a ContextIndexRecord, the index is read and written
            // through to it, so a counter advanced by a nested serializer stays visible to the
            // outer one; otherwise this record keeps its own index, starting at -1.
            ContextIndexRecord actx = context as ContextIndexRecord;
            if ( actx != null )
                Impl = new ContextIndexAccessor( actx );
            else
                Impl = new OwnIndexAccessor();
        }

        public int Index
        {
            get
            {
                return Impl.Index;
            }
            set
            {
                Impl.Index = value;
            }
        }

        abstract class IndexAccessor
        {
            public abstract int Index
            {
                get;
                set;
            }
        }

        class OwnIndexAccessor : IndexAccessor
        {
            int index = -1;

            public override int Index
            {
                get
                {
                    return index;
                }
                set
                {
                    index = value;
                }
            }
        }

        class ContextIndexAccessor : IndexAccessor
        {
            ContextIndexRecord ctx;

            public ContextIndexAccessor ( ContextIndexRecord ctx )
            {
                this.ctx = ctx;
            }

            public override int Index
            {
                get
                {
                    return ctx.Index;
                }
                set
                {
                    ctx.Index = value;
                }
            }
        }
    }

    internal class ChartStreamReader
    {
        ChartReaderBase reader;

        public ChartStreamReader ( ChartReaderBase reader )
        {
            this.reader = reader;
        }

        public virtual void Read ( SerializationManager manager, PageContext context )
        {
            BinaryReader br = manager.BinaryReader;
            short id;
            short length;
            byte[] data;
            // lastId holds the id of the last record handled by a registered serializer, or -1
            // before the first one; the ids handled by the static readers do not change it.
            short lastId = -1;
            BiffRecord serializer;
            // One index context is created per call and passed to every serializer in the loop, so
            // they all advance the same counter.
            ContextIndexRecord indexContext = new ContextIndexRecord( context );

            // Each pass consumes only the 2-byte record id; the loop ends as soon as id 10 is
            // read, leaving whatever follows that id in the stream.
            while ( ( id = br.ReadInt16() ) != 10 )
            {
                if ( id == 4098 )
                    ChartFormatRecord.Read( br, context.Chart );
                else if ( id == 4197 )
                    ChartValuesRecords.Read( context.Chart, br );
                else if ( id == 574 )
                    WindowInfoRecord.Read( context.Chart.Windows, br );
                else if ( ( serializer = manager.GetSerializer( id ) ) != null )
                {
                    // The serializer continues from just after the id, so it consumes the length
                    // field and the body itself.
                    serializer.Read( manager, indexContext );
                    lastId = id;
                }
                else
                {
                    // Records with no serializer are skipped by their length; unless the id is
                    // denied, the bytes are stored together with lastId.
                    length = br.ReadInt16();
                    data = br.ReadBytes( length );
                    if ( !manager.DeniedRecords.Contains( id ) )
                        context.Storage.Store( id, length, lastId, data );
                }
            }
        }
    }

    internal class ChartReaderBase
    {
        public virtual void ReadBof ( SerializationManager manager, PageContext context )
        {
            manager.ReadRecord( RecordId.BofBiff8, context );
        }

        public virtual void ReadHeader ( SerializationManager manager, PageContext context )
        {
            // Reads one id and lets its serializer consume the record; if the id is 4098 or has no
            // serializer, the stream moves back 2 bytes so the next reader sees the same id again.
            short id = manager.BinaryReader.ReadInt16();
            BiffRecord serializer = manager.GetSerializer( id );
            if ( id != 4098 && serializer != null )
                serializer.Read( manager, context );
            else
                manager.BinaryReader.BaseStream.Seek( -2, SeekOrigin.Current );
        }

        public virtual void ReadChart ( SerializationManager manager, PageContext context )
        {
        }
    }

    internal class ChartStreamWriter
    {
        public virtual void Compose ( SerializationManager manager, PageContext context )
        {
            // Records are written in this fixed order, with the chart format, values and window
            // data written by their own static writers between the manager-written records.
            manager.WriteRecord( RecordId.BofBiff8, context );
            manager.WriteRecord( RecordId.Header, context );
            manager.WriteRecord( RecordId.Footer, context );
            manager.WriteRecord( RecordId.HCenter, context );
            manager.WriteRecord( RecordId.VCenter, context );
            manager.WriteRecord( RecordId.Setup, context );
            manager.WriteRecord( RecordId.Unknown51, context );
            manager.WriteRecord( RecordId.Units, context );
            ChartFormatRecord.Write( manager.BinaryWriter, context.Chart );
            manager.WriteRecord( RecordId.Dimensions, context );
            ChartValuesRecords.Write( context.Chart, manager.BinaryWriter );
            WindowInfoRecord.Write( context.Chart.Windows, manager.BinaryWriter );
            manager.WriteRecord( RecordId.Eof, context );
        }
    }
}
