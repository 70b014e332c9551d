using System.IO;

namespace GrapeCity.SharpCells.Implementation.Biff.Templates
{
	/// <summary>
	/// Represents a processor of EXTERNSHEET records.
	/// </summary>
	internal class ExternSheetRecordProcessor : RecordProcessor
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ExternSheetRecordProcessor"/> class.
		/// </summary>
		public ExternSheetRecordProcessor() : base(RecordId.ExternSheet)
		{

		}

		/// <summary>
		/// Processes the record.
		/// </summary>
		/// <param name="context">The processing context.</param>
		public override void Process(TemplateProcessingContext context)
		{
			BinaryReader br= context.Input;
			// size tracks the bytes still unread in the body; each reference is 6 bytes, so
			// trailing bytes beyond cRef*6+2 are skipped below.
			short size= br.ReadInt16();
			short cRef= br.ReadInt16();
			size= (short)(size - 2);
			for(int i= 0; i < cRef; i++)
			{
				br.ReadInt16();
				// Only the middle word of each reference is kept; the first and last are
				// discarded.
				short index= br.ReadInt16();
				br.ReadInt16();
				size= (short)(size - 6);
				context.ExternSheetTable.Add((int)index);
			}
			br.ReadBytes(size);
		}
	}
}
