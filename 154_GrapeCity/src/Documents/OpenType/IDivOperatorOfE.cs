using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.OpenType
{
  /// <summary>
  /// Number tree with int keys written under /Nums.
  /// </summary>
  internal abstract class IDivOperator<E> : IndexOperator<int, E> where E : class, IPdfObject
  {
    private protected IDivOperator()
    {
    }

    protected override bool TryReadKey(IPdfArray arr, int arrIndex, out int key)
    {
      if (arr.TryGet(arrIndex, out IPdfNumber pnSimpleTable, true))
      {
        // Keys are cut to int through long, so a fraction is dropped: 3.9 becomes 3.
        key = pnSimpleTable.AsInt();
        return true;
      }
      else
      {
        // When the entry is not a number, key is set to 0 and false is returned, so the caller
        // must check the result before using the key.
        key = 0;
        return false;
      }
    }

    protected override void WriteKey(PdfStreamWriterBase wr, int key)
    {
      wr.WriteInt(key);
    }

    protected override PdfName GetEntryName() => PdfName.Std.Nums;
  }
}
