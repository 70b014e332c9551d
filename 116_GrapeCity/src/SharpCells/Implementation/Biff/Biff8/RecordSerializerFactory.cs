/*
 * Sets up the BIFF8 record serializers. The constructor builds one instance per record kind and
 * registers each through the base factory's Assign. Dedicated classes such as
 * PaletteRecordSerializer pass their RecordId to the base constructor. Xl9File and the last three
 * get generic serializers built from the id alone, or from the id and a fixed value.
 */
namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    internal sealed class RecordSerializerFactory : Biff.RecordSerializerFactory
    {
        public RecordSerializerFactory()
        {
            this.Assign(new BofRecordSerializer());
            this.Assign(new WriteAccessRecordSerializer());
            // Xl9File has no class of its own and uses the id-only SimpleRecordSerializer.
            this.Assign(new SimpleRecordSerializer(RecordId.Xl9File));
            this.Assign(new TabIdRecordSerializer());
            this.Assign(new XfRecordSerializer());
            this.Assign(new BoundSheetRecordSerializer());
            this.Assign(new DbCellRecordSerializer());
            this.Assign(new DimensionsRecordSerializer());
            this.Assign(new Window2RecordSerializer());
            this.Assign(new SstRecordSerializer());
            this.Assign(new ExtSstRecordSerializer());
            this.Assign(new IndexRecordSerializer());
            this.Assign(new SupBookRecordSerializer());
            this.Assign(new LabelSstRecordSerializer());
            this.Assign(new FontRecordSerializer());
            this.Assign(new FormatRecordSerializer());
            this.Assign(new PaletteRecordSerializer());
            this.Assign(new HPageBreakRecordSerializer());
            this.Assign(new VPageBreakRecordSerializer());
            this.Assign(new HyperlinkRecordSerializer());
            this.Assign(new DimensionsRecordSerializer());
            this.Assign(new ObjRecordSerializer());
            this.Assign(new ExternSheetRecordSerializer());
            this.Assign(new MergeAreasRecordSerializer());
            this.Assign(new MsoDrawingGroupRecordSerializer());
            // MsoDrawingRecordSerializer writes its own Obj record after each drawing record,
            // alongside the ObjRecordSerializer registered above.
            this.Assign(new MsoDrawingRecordSerializer());
            this.Assign(new CondFmtRecordSerializer());
            this.Assign(new CfRecordSerializer());
            this.Assign(new QuicktipRecordSerializer());
            this.Assign(new SheetProtectionRecordSerializer());
            this.Assign(new HideObjRecordSerializer());
            this.Assign(new NameRecordSerializer());
            this.Assign(new ExternNameRecordSerializer());
            this.Assign(new CodeNameRecordSerializer());
            this.Assign(new WriteProtectionRecordSerializer());
            this.Assign(new FileSharingRecordSerializer());
            // Workbook options the globals always write: no double stream, no natural language
            // formulas, no revision protection.
            this.Assign(new ShortRecordSerializer(RecordId.Dsf, 0));
            this.Assign(new BooleanRecordSerializer(RecordId.UsesElfs, false));
            this.Assign(new BooleanRecordSerializer(RecordId.Prot4Rev, false));
        }
    }
}
