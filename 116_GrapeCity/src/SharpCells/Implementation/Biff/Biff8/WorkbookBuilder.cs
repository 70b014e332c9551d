/*
 * Writes the BIFF8-specific parts of a workbook: the BOF record, a security block and the
 * external-reference block. Most records go through manager.WriteRecord by record id with the
 * given context. The password record is written inline, because it generates a random salt that is
 * handed back to the caller. The external block is written only when the workbook has external
 * data that yields at least one SupBook.
 */
using System;
using System.IO;
using GrapeCity.SharpCells.Implementation.Biff.Biff8.ExternalData;
using GrapeCity.SpreadBuilder;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
	internal class WorkbookBuilder : Biff.WorkbookBuilder
	{
		public override void WriteBOF(SerializationManager manager, WorkbookContext context)
		{
			manager.WriteRecord(RecordId.BofBiff8, context);
		}

		/// <summary>
		/// When no password is set, salt comes back null and no password record is written; the
		/// write-access and file-sharing records follow in either case.
		/// </summary>
		public override void WriteSecurity(SerializationManager manager, WorkbookContext context, out byte[] salt)
		{
			WriteFilePass(manager, context, out salt);
			WriteWriteAccess(manager, context);
			WriteFileSharing(manager, context);
		}

		private void WriteFilePass(SerializationManager manager, WorkbookContext context, out byte[] salt)
		{
			salt = null;
			string pass = context.Workbook.Password;
			if (string.IsNullOrEmpty(pass))
				return;
			BinaryWriter writer = manager.BinaryWriter;
			writer.Write((ushort)RecordId.FilePass);
			// 54 bytes: encryption type, two version words, then a 16-byte salt, a 16-byte
			// verifier and a 16-byte verifier hash, written in that order below.
			ushort len = 2 + 2 + 2 + 16 + 16 + 16;
			writer.Write(len);// Length of remaining data = 54 if RC4 encryption is used
			ushort encType = 1;
			writer.Write(encType); // 1
			ushort streamVersion = 1;
			ushort hashAlgorithm = 1;
			writer.Write(streamVersion);
			writer.Write(hashAlgorithm);
			// A new random salt is made on each save and returned through the out parameter.
			salt = StandardEncryption.GenerateRandomBytes(16);
			writer.Write(salt);
			byte[] encVerifier, encVerifierHash;
			// The RC4 key comes from the salt, the password and block number 0; the verifier and
			// its hash are derived from that key.
			EncryptionTools.GenerateVerifier(EncryptionTools.GetRC4Key(salt, pass, 0u), out encVerifier, out encVerifierHash);
			writer.Write(encVerifier);
			writer.Write(encVerifierHash);
		}

		private void WriteWriteAccess(SerializationManager manager, WorkbookContext context)
		{
			manager.WriteRecord(RecordId.WriteAccess, context);
		}

		private void WriteFileSharing(SerializationManager manager, WorkbookContext context)
		{
			manager.WriteRecord(RecordId.FileSharing, context);
		}

		public override void WriteExternalData(SerializationManager manager, WorkbookContext context)
		{
			if (context.Workbook.ExternalData != null)
			{
				Biff8ExternalData externalData = Biff8ExternalData.FromExternalDataBlock(context.Workbook.ExternalData);
				// A workbook without links to sheets (no names, no 3D references) writes none.
				if (externalData.SupBooks.Count == 0)
					return;
				// Stored on the context before any of the records below are written, so they are
				// written with it set.
				context.BiffExternalData = externalData;
				// One context is reused: Index selects the SupBook, and Index2 the extern name
				// within it.
				WorkbookIndexedItemContext contx = new WorkbookIndexedItemContext(context);
				for(int i = 0; i < externalData.SupBooks.Count; i++)
				{
					contx.Index = i;
					// Each SupBook record is followed directly by its own ExternName records.
					manager.WriteRecord(RecordId.SupBook, contx);
					Biff8ExternalData.SupBook supBook = (Biff8ExternalData.SupBook)externalData.SupBooks[i];
					for(int j = 0; j < supBook.ExternNames.Count; j++)
					{
						contx.Index2 = j;
						manager.WriteRecord(RecordId.ExternName, contx);
					}
				}
				//now write all externsheets in one go
				manager.WriteRecord(RecordId.ExternSheet, contx);
			}
		}
	}
}
