/*
 * Reads a chart substream record by record until the Eof id. The block, index and window tables
 * are parsed directly. Known ids go to the manager's serializers with a shared indexed context,
 * and unrecognized records are kept as raw bytes in the context's storage.
 */
using System;
using System.IO;
using GrapeCity.SharpCells.Implementation.Biff.ChartBlocks;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	class ChartReadDirector
	{
		private ChartReader reader;

		public ChartReadDirector(ChartReader reader)
		{
            this.reader=reader;
		}

		public virtual void Read(SerializationManager manager, ChartContext context)
		{
			short recordId;
			short recordSize;
			byte[] data;
			short workingOnRecord = -1;
			RecordSerializer recordSerializer;

			// One indexed context is created for the whole loop, so every serializer sees and
			// updates the same Index.
			ChartIndexedItemContext contextProxy  = new ChartIndexedItemContext(context);

			// The loop exits right after reading the Eof id, and the Eof record's length field is
			// left unread.
			while((recordId = manager.BinaryReader.ReadInt16()) != (short)RecordId.Eof)
			{
				// handle special data types
				if (recordId == (short)RecordId.Fbi)
				{
					// Each table reader is called with the stream positioned just after the record
					// id.
					ChartBlock.Read(manager.BinaryReader, context.Chart);
					continue;
				}

				if (recordId == (short)RecordId.SiIndex)
				{
					SiIndexTable.Read(context.Chart, manager.BinaryReader);
					continue;
				}

				if (recordId == (short)RecordId.Window2)
				{
					Window2Table.Read(context.Chart.Windows, manager.BinaryReader);
					continue;
				}

				// check/get a serializer
				recordSerializer = manager.GetSerializer(recordId);
				if (recordSerializer != null)
				{
					recordSerializer.Read(manager, contextProxy);
					// Remembers the last recognized record id, which tags the unknown records that
					// follow it.
					workingOnRecord = recordId;
				}
				else
				{
					// store the unknown record in the storage
					recordSize = manager.BinaryReader.ReadInt16();
					// Unknown records are consumed even when denied, so the stream stays aligned
					// with the next record.
					data = manager.BinaryReader.ReadBytes(recordSize);
					if (!manager.DeniedRecords.Contains(recordId))
					{
		                // Stored records keep their id, size and the preceding known id (-1 if
		                // none yet), so their position can be reconstructed.
		                context.Storage.Store((short)recordId, recordSize, workingOnRecord, data); 
					}
				}
			}
		}
	}
}
