/*
 * Parses an EMF comment record and classifies it by its leading identifier. For EMF+ comments, it
 * also parses the embedded EMF+ records into a list. The constructor reads the comment bytes as
 * one buffer and works on them through a separate reader, so the outer reader moves only by the
 * data size plus padding. Render replays the parsed EMF+ records in order and ignores other
 * comment kinds.
 */
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace DataDynamics.GDI.Metafiles.Records
{
    internal sealed class GdiComment : MetaRecordBase
    {
        #region fields

        private readonly byte[] _buffer;
        private readonly string _comment;
        private EmrCommentIdentifier _commentIndentifier;
        /// <summary>
        /// This list is created only for EMF+ comments, and Render reads it only in that case.
        /// </summary>
        private List<EmfPlusRecordBase> _emfPlusRecords;

        #endregion fields

        #region ctor

        /// <summary>
        /// Reads and initializes the Emf record.
        /// </summary>
        /// <param name="reader">The reader to read from.</param>
        /// <param name="recordType">EmrRecordType for the record.</param>
        /// <param name="recordSize">Size of the record in bytes.</param>
        public GdiComment(BinaryReader reader, EmfRecordType recordType, int recordSize) : base(recordType, recordSize, reader.BaseStream.Position) {
            if (recordType != EmfRecordType.GDIComment)
                throw new System.ArgumentOutOfRangeException("recordType");

            _comment = string.Empty;
            int dataSize = reader.ReadInt32();
            _buffer = reader.ReadBytes(dataSize);
            // Inner parsing works on the copied buffer, so it stays confined to the comment's
            // bytes.
            BinaryReader commentReader = new BinaryReader(new MemoryStream(_buffer));
            int identifier = commentReader.ReadInt32();
            if (identifier == 0x2B464D45) {
                // EMF+ comment
                _commentIndentifier = EmrCommentIdentifier.EMR_COMMENT_EMFPLUS;
                _emfPlusRecords = new List<EmfPlusRecordBase>();
                // Each EMF+ record starts with a 2-byte type, 2-byte flags and a 4-byte size.
                // These are read here, before the record's own constructor consumes its body.
                EmfPlusRecordType emfPlusType = (EmfPlusRecordType)commentReader.ReadInt16();
                ushort emfPlusFlags = commentReader.ReadUInt16();
                uint emfplusSize = commentReader.ReadUInt32();
                while (true) {
                    long chloc = commentReader.BaseStream.Position;
                    EmfPlusRecordBase rawEmfPlusRecord;
                    // Clear, scale world transform and object records get dedicated parsers; every
                    // other type is kept as raw bytes.
                    switch (emfPlusType) {
                        case EmfPlusRecordType.EmfPlusClear:
                            rawEmfPlusRecord = new EmfPlusClear(commentReader, emfPlusType, emfPlusFlags, emfplusSize);
                            break;
                        case EmfPlusRecordType.EmfPlusScaleWorldTransform:
                            rawEmfPlusRecord = new EmfPlusScaleWordTransform(commentReader, emfPlusType, emfPlusFlags, emfplusSize);
                            break;
                        case EmfPlusRecordType.EmfPlusObject:
                            rawEmfPlusRecord = new EmfPlusObject(commentReader, emfPlusType, emfPlusFlags, emfplusSize);
                            break;
                        default:
                            rawEmfPlusRecord = new GeneralEmfPlusRecord(commentReader, emfPlusType, emfPlusFlags, emfplusSize);
                            break;
                    }
                    _emfPlusRecords.Add(rawEmfPlusRecord);

                    // Parsing stops once at most one unread byte remains in the buffer.
                    if (commentReader.BaseStream.Position >= commentReader.BaseStream.Length - 1)
                        break;

                    emfPlusType = (EmfPlusRecordType)commentReader.ReadInt16();
                    emfPlusFlags = commentReader.ReadUInt16();
                    emfplusSize = commentReader.ReadUInt32();
                }
            } else if (identifier == 0x00000000) {
                // EMF spool comment
                _commentIndentifier = EmrCommentIdentifier.EMR_COMMENT_EMFSPOOL;
            } else if (identifier == 0x43494447) {
                // Public comment
                _commentIndentifier = EmrCommentIdentifier.EMR_COMMENT_PUBLIC;
            } else {
                // private comment
                _commentIndentifier = EmrCommentIdentifier.EMR_COMMENT_PRIVATE;
                // The whole buffer, identifier bytes included, is decoded as ASCII text.
                _comment = Encoding.ASCII.GetString(_buffer);
            }

            // Adjust for padding.
            int required = recordSize - 12 - dataSize;
            // 12 covers the record type, size and data size fields; for example, recordSize 120
            // with dataSize 106 skips 2 padding bytes.
            if (required > 0)
                reader.ReadBytes(required);
        }

        #endregion ctor

        public override string ToString() {
            return string.Format("GDIComment: {0}", _commentIndentifier.ToString());
        }

        #region override method

        public override void Render(IRenderDevice renderDevice) {
            // Only EMF+ comments draw anything; spool, public and private comments are skipped.
            if (_commentIndentifier == EmrCommentIdentifier.EMR_COMMENT_EMFPLUS) {
                foreach (EmfPlusRecordBase emfPlusRecord in _emfPlusRecords) {
                    emfPlusRecord.Render(renderDevice);
                }
            }
        }

        #endregion override method
    }
}
