namespace GrapeCity.SharpCells.Implementation.Biff.Biff8
{
    using System.IO;

    internal class SerializationManager : Biff.SerializationManager
    {
        public SerializationManager(Stream stream) : base(new RecordSerializerFactory(), stream)
        {
        }

        internal override Biff.FormulaFormatter CreateFormulaFormatter() =>
            new FormulaFormatter();

        internal override Biff.ExternalData.BiffExternalData CreateBiffExternalData() =>
            new ExternalData.Biff8ExternalData();

        public override int BiffVersion =>
            8;
    }
}
